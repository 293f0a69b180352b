/*
 * Serves as an exit point for the player's non-circle collider. It records its index and progress
 * value in GameGlobal and sets the hero's post-move state. It then either arms a move button on
 * the hero (type 1) or starts a scene change through UIMove (type 0). When the player leaves a
 * type 1 point, it resets those GameGlobal values and the hero's button.
 */
using UnityEngine;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using System.Globalization;

public class MoveScene : MonoBehaviour
{

    public int m_iIndex;
    public float m_fSchedule;
    public Vector3 m_Pos;
    public string m_strSceneName;
    public int m_iFace;
    public int m_iType = 0;                             //0為換場景用 , 1為移動按鈕
    public bool m_bBoss;
    public bool m_bOnTerrace = false;                  //是否站在平台上
    public bool m_bDown;              //是否是被壓著下去的結束點
    public bool m_bCanControl;

    // Use this for initialization
    void Start()
    {
        // Index 0 and test mode keep the inspector value of m_fSchedule. Otherwise the value comes
        // from the stage's m_strComplete, where index 1 maps to element 0, parsed with the
        // invariant culture so "0.5" reads the same under any locale.
        if (m_iIndex != 0 && !PlayerStatus.m_Instance.m_bTest)
        {
            StageDataNode node = Game.StageData.GetStageDataNode(GameGlobal.m_iStageID);
            if (node != null)
            {
                m_fSchedule = float.Parse(node.m_strComplete[m_iIndex - 1], CultureInfo.InvariantCulture);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other is CircleCollider2D)
        {
            return;     //非人物碰撞碰到，為BT抓怪
        }

        if (other.CompareTag("Player"))
        {
            GameGlobal.m_iMovePointIndex = m_iIndex;
            GameGlobal.m_fAddSchedule = m_fSchedule;

            // The Player-tagged object must carry a HeroControl, since it is used without a null
            // check.
            HeroControl player = other.gameObject.GetComponent<HeroControl>();

            player.SetAfterMoveStatus(m_bOnTerrace, m_iFace);


            if (m_iType == 1)
            {
                player.SetInUotSideMovePoint(true, m_Pos, m_strSceneName, m_bBoss);
            }
            else if (m_iType == 0)
            {
                //如果目標為神獸關，不出現這個圖示
                if (GameGlobal.m_bChangeBigSkill)
                {
                    // While GameGlobal.m_bChangeBigSkill is set, no scene change starts, and the
                    // index and progress just recorded are cleared.
                    GameGlobal.m_iMovePointIndex = 0;
                    GameGlobal.m_fAddSchedule = 0;
                    return;
                }

                GameGlobal.m_bMoveScene = true;
                GameGlobal.m_bBoss = m_bBoss;
                if (Game.UI.Get<UIMove>() != null)
                {
                    if (m_bDown)
                    {
                        // Only raised here; the type 1 exit path is what resets it.
                        GameGlobal.m_bChangeSceneDown = true;
                    }
                    Game.UI.Get<UIMove>().Show(m_Pos, m_strSceneName, m_bCanControl);
                }
                player.StopAllAnimation();
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (m_iType == 1)
            {
                GameGlobal.m_bChangeSceneDown = false;
                GameGlobal.m_iMovePointIndex = 0;
                GameGlobal.m_fAddSchedule = 0;
                other.gameObject.GetComponent<HeroControl>().SetInUotSideMovePoint(false, Vector3.zero, string.Empty, false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
