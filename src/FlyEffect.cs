/*
 * Moves a hero projectile along its local right axis at m_fMoveSpeed every frame; SetDir sets the
 * Z rotation. When the projectile touches ground or a terrace and the matching flag is on, it
 * schedules its own destruction after m_fDelayTime. It then spawns the named ground effect either
 * at once (zero delay with a name) or from Update shortly before destruction.
 */
using UnityEngine;
using OBRERIX;
using OBRERIX.CW;

public class FlyEffect : MonoBehaviour 
{
	public float m_fMoveSpeed = 0.0f;

	public bool m_bHitOnTerrace = false;
	public bool m_bHitOnGround = false;

	public string m_strOnGroundFxName = string.Empty;
	public float  m_fDelayTime = 0.0f;

	float m_fDir = 0.0f;

	float m_fSurviveTime = 0.0f;

	float m_fStartTime = 0.0f;

	bool m_bDestroy = false;

	// Use this for initialization
	void Start ()
	{
        ColliderData tmpCollider = null;

        tmpCollider = this.GetComponent<ColliderData>();

        // Needs ColliderData and HitCollider on the same object, and registers the projectile as a
        // hero attack facing GameGlobal.m_bFace.
        this.GetComponent<HitCollider>().SetData(null, tmpCollider, tmpCollider.SkillID, HitCollider.AttackerEnum.Hero, GameGlobal.m_bFace);
	}

	public void SetDir(float fDir)
	{
		m_fDir = fDir;
		this.transform.rotation = Quaternion.Euler(0, 0, m_fDir);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
        if (other.CompareTag("ground"))
        {
            if (m_bHitOnGround)
            {
                m_bDestroy = true;
            }
            
        }
        else if(other.CompareTag("Terrace") || other.CompareTag("MoveTerrace"))
        {
            if (m_bHitOnTerrace)
            {
                m_bDestroy = true;
            }
        }

        if(m_bDestroy)
        {
            // The immediate path clears m_bDestroy so Update does not spawn the effect a second
            // time. The other path records the start time that Update measures the delay from.
            if(m_fDelayTime == 0 && !m_strOnGroundFxName.Equals(string.Empty))
            {
                GroundFX();
                m_bDestroy = false;
            }
            else
            {
                m_fStartTime = Time.time;
            }

            // Each qualifying hit calls Destroy again with the same delay.
            Destroy(this.gameObject, m_fDelayTime);
        }
    }

    /// <summary>
    /// Loads the effect prefab from the "Fx" bundle and places it at the projectile's position. Its
    /// lifetime comes from its EffectData.m_fLifeSpan; without EffectData, m_fSurviveTime keeps its
    /// earlier value, which starts at 0.
    /// </summary>
    void GroundFX()
    {
        GameObject golFxGO = null;
        GameObject golEffect = OBRERIX.CW.Game.AssetBundle.Load("Fx", m_strOnGroundFxName + ".prefab") as GameObject;
        if (golEffect == null)
        {
            UnityEngine.Debug.LogError("抓不到特效");
            return;
        }
        // The effect is placed at the projectile's position.
        golFxGO = GameObject.Instantiate(golEffect, Vector3.zero, Quaternion.identity) as GameObject;
        golFxGO.name = golEffect.name;
        golFxGO.transform.parent = null;
        golFxGO.transform.localPosition = this.transform.position;

        // Deactivating and reactivating runs the effect's OnDisable/OnEnable again now that its
        // position is set.
        golFxGO.SetActive(false);
        golFxGO.SetActive(true);

        EffectData data = golFxGO.GetComponent<EffectData>();
        if (data != null)
        {
            if (!data.m_bRemain)
            {             
                golFxGO.transform.parent = null;
            }
            m_fSurviveTime = data.m_fLifeSpan;
        }

        // Sound status 1 turns off every AudioSource in the spawned effect.
        if (PlayerStatus.m_Instance.m_iSoundStatus == 1)
        {          
            AudioSource[] m_Audios = golFxGO.GetComponentsInChildren<AudioSource>();
            for (int i = 0; i < m_Audios.Length; i++)
            {
                m_Audios[i].enabled = false;
            }
        }
        //設定朝向
        golFxGO.transform.localRotation = Quaternion.Euler(0, 180, m_fDir);
        Destroy(golFxGO, m_fSurviveTime);
    }

	// Update is called once per frame
	void Update ()
    {
        if(m_bDestroy)
        {
            // Fires 0.1 s before the delayed destroy, so the effect spawns while the projectile
            // still exists. With a 1 s delay, this happens at 0.9 s.
            if (Time.time - m_fStartTime >= m_fDelayTime - 0.1)
            {
                m_bDestroy = false;
                GroundFX();
            }
        }

		this.transform.Translate(Vector3.right * Time.deltaTime * m_fMoveSpeed);
	}
}
