using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using OBRERIX.CW;

public class BubbleBox : MonoBehaviour {

	public int m_iMinCount = 1; // 怪物數量最小值
	public int m_iMaxCount = 4; // 怪物數量最大值
	public float m_fCreatTime = 15.0F; // 幾秒後產生新的怪物

	public string m_strEcffectName = "FX_Bubble"; // 泡泡特效
	private BoxCollider2D m_BoxCollider2D; // 碰撞箱
	private float m_fStartTime; // 開始時間
	private bool m_bCreat; // 是否可以生怪
	private GameObject m_goBubble; // 泡泡物件

	// Use this for initialization
	void Start () 
	{
		m_BoxCollider2D = GetComponent<BoxCollider2D>(); 
		// 泡泡初始化
		if (m_BoxCollider2D != null)
		{
			m_BoxCollider2D.offset = Vector2.zero;
			// 讓泡泡欄位正常
			this.gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		}

		// 泡泡產生器
		m_goBubble = OBRERIX.CW.Game.AssetBundle.Load ("Fx", m_strEcffectName + ".prefab") as GameObject;
	}

	void OnTriggerEnter2D(Collider2D other){
		// Each time the player enters, a random batch spawns immediately and the respawn timer
		// restarts.
		if(other.CompareTag("Player")){ 
			// 召喚怪物
			RandomCount();
			m_bCreat = true;
			m_fStartTime = Time.time;
		}
	}
	
	void OnTriggerExit2D(Collider2D other){
		if(other.CompareTag("Player")){ 
			// 讓怪物不繁殖
			m_bCreat = false;
			// 刪除產生的提示
			BubbleData[] _BubbleData_array = this.gameObject.GetComponentsInChildren<BubbleData>();
			// On exit, every bubble under this object fades out after 0.5 seconds, including
			// bubbles still spawning.
			for (int i = 0; i < _BubbleData_array.Length; ++i)
			{
				_BubbleData_array[i].DoDestroy(0.5F);
			}
		}
	}

	void RandomCount()
	{
		// 產生幾隻怪物
		int count = Random.Range(m_iMinCount, m_iMaxCount + 1); 
		for (int i=0; i<count; ++i)
		{
			CreatBubble();
		}
	}

	void CreatBubble()
	{
		if (m_goBubble != null)
		{
			// 召喚喚物件
			GameObject go = null;

			// lossyScale turns the collider size into world units; Abs keeps it positive when the
			// object is mirrored.
			float sizeY = Mathf.Abs(m_BoxCollider2D.size.y * m_BoxCollider2D.transform.lossyScale.y);
			float sizeX = Mathf.Abs(m_BoxCollider2D.size.x * m_BoxCollider2D.transform.lossyScale.x);
			Rect rect = new Rect();
			rect.size = new Vector2(sizeX, sizeY);
			// The rect is centered on the box's world position, and bubble positions are set before
			// parenting, so they are interpreted in world space.
			rect.center = new Vector2(m_BoxCollider2D.transform.position.x, m_BoxCollider2D.transform.position.y);

			go = Instantiate(m_goBubble, Vector3.zero, Quaternion.identity) as GameObject;
			go.name = m_goBubble.name;

			// 設定產生位置
			float iX = Random.Range(rect.xMin, rect.xMax);
			float iY = Random.Range(rect.yMin, rect.yMax);
			go.transform.localPosition = new Vector3(iX, iY, 0);
			go.transform.parent = this.gameObject.transform;
			// Toggling the object off and on re-runs OnEnable after it has been moved into place.
			go.SetActive(false);
			go.SetActive(true);
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// 要生怪
		if (m_bCreat)
		{
			// Spawns another batch every m_fCreatTime seconds while the player stays inside.
			if (Time.time - m_fStartTime >= m_fCreatTime)
			{
				// 幾秒自動產生怪物
				m_fStartTime = Time.time;
				RandomCount();
			}
		}
	}
}
