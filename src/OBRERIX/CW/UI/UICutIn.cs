/*
 * Plays a character cut-in over the battle. Show locks player control, turns on the portrait that
 * matches the player's current illusion ID, plays the matching cut-in sound and slows enemy
 * skeleton animations almost to a stop. PlayEnd undoes this: it restores those animation speeds,
 * hides and resets every portrait, closes the group and then calls BigSkill on the hidden player's
 * HeroControl. Both methods reuse m_MonsterGroup, which Awake looks up once. If that group has no
 * skeleton children, they fall back to the object tagged "Boss". Show is meant to run before
 * PlayEnd, since PlayEnd only sets speeds back to normal.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW.UI
{
    public class UICutIn : UILayer
    {
        /// <summary>
        /// Each field is filled by AssignControl when a child's name matches exactly, through an
        /// implicit conversion from Transform. Group also carries the AudioSource that plays the
        /// cut-in sound.
        /// </summary>
        private Control m_Group = null;
        private Control m_Character1 = null;
        private Control m_Character2 = null;
        private Control m_Character3 = null;
        private Control m_Character4 = null;

        private GameObject m_MonsterGroup = null;
        /// <summary>
        /// Overwritten by a new tag lookup on every Show and ReSetMonsterTimeScale, and only when
        /// the monster group has no skeletons.
        /// </summary>
        private GameObject m_goBoss = null;

        protected override void Awake()
        {
            // Cached once, so each later Show and PlayEnd searches children of the same group
            // object.
            m_MonsterGroup = GameObject.FindGameObjectWithTag("MonsterGroup");

            base.Awake();
        }

        void Start()
        {
        }

        protected override void AssignControl(Transform sender)
        {
            // Names not listed here are ignored, so each portrait must be named exactly SC001 to
            // SC004.
            switch (sender.name)
            {
                case "Group":
                    m_Group = sender;
                    break;
                case "SC001":
                    m_Character1 = sender;
                    break;
                case "SC002":
                    m_Character2 = sender;
                    break;
                case "SC003":
                    m_Character3 = sender;
                    break;
                case "SC004":
                    m_Character4 = sender;
                    break;
            }
        }

        public void Show()
        {
            //開啟不能控制
            GameGlobal.m_bUncontrollable = true;
            m_Group.GameObject.SetActive(true);

            //顯示對應角色
            string _strSound = string.Empty;
            if (PlayerStatus.m_Instance.m_strUseCharIllusionID.Equals("SC001"))
            {
                _strSound = "FX_CUTIN01";
                m_Character1.GameObject.SetActive(true);
            }
            else if (PlayerStatus.m_Instance.m_strUseCharIllusionID.Equals("SC002"))
            {
                _strSound = "FX_CUTIN02";
                m_Character2.GameObject.SetActive(true);
            }
            else if (PlayerStatus.m_Instance.m_strUseCharIllusionID.Equals("SC003"))
            {
                _strSound = "FX_CUTIN03";
                m_Character3.GameObject.SetActive(true);
            }
            else if (PlayerStatus.m_Instance.m_strUseCharIllusionID.Equals("SC004"))
            {
                _strSound = "FX_CUTIN04";
                m_Character4.GameObject.SetActive(true);
            }

            // The as cast yields null when the asset is missing or is not an AudioClip, and the
            // check below then skips playback.
            AudioClip _AdClip = Game.AssetBundle.Load("SoundPack", _strSound) as AudioClip;
            if (_AdClip != null)
            {
                AudioSource _Audio = m_Group.GetComponent<AudioSource>();
                _Audio.clip = _AdClip;
                _Audio.Play();
            }

            // A time scale of 0.00001 makes animations advance at one hundred-thousandth speed, so
            // enemies look frozen while their components stay live.
            SkeletonAnimation[] _monsterSkeletonAnimation = m_MonsterGroup.GetComponentsInChildren<SkeletonAnimation>();
            if (_monsterSkeletonAnimation.Length == 0)
            {
                m_goBoss = GameObject.FindGameObjectWithTag("Boss");
                if (m_goBoss != null)
                {
                    m_goBoss.GetComponent<SkeletonAnimation>().timeScale = 0.00001f;
                }
            }
            else
            {
                for (int index = 0; index < _monsterSkeletonAnimation.Length; index++)
                {
                    _monsterSkeletonAnimation[index].timeScale = 0.00001f;
                }
            }
        }

        public void PlayEnd()
        {
            // StartCoroutine runs the coroutine body up to its first yield right away, so speeds
            // are back to 1 before the portraits are hidden.
            StartCoroutine(ReSetMonsterTimeScale());

            //隱藏對應角色
            m_Character1.GameObject.SetActive(false);
            m_Character2.GameObject.SetActive(false);
            m_Character3.GameObject.SetActive(false);
            m_Character4.GameObject.SetActive(false);

            m_Group.GameObject.SetActive(false);

            //Fix Bug
            m_Character1.GetComponent<Animator>().Rebind();
            m_Character2.GetComponent<Animator>().Rebind();
            m_Character3.GetComponent<Animator>().Rebind();
            m_Character4.GetComponent<Animator>().Rebind();

            // BigSkill runs only when the hidden player object has a HeroControl.
            HeroControl _heroControl = PlayerStatus.m_Instance.m_goHidePlayer.GetComponent<HeroControl>();
            if (_heroControl != null)
            {
                _heroControl.BigSkill();
            }
        }

        private System.Collections.IEnumerator ReSetMonsterTimeScale()
        {
            // Children are queried again rather than reused from Show, so any skeleton under the
            // group at this moment is set back to speed 1.
            SkeletonAnimation[] _SkeletonAnimation = m_MonsterGroup.GetComponentsInChildren<SkeletonAnimation>();
            if (_SkeletonAnimation.Length == 0)
            {
                m_goBoss = GameObject.FindGameObjectWithTag("Boss");
                if (m_goBoss == null)
                {
                    // Logged when the group has no skeletons and no Boss-tagged object exists;
                    // nothing is restored in that case.
                    Debug.LogError("沒有王 也抓不到小怪");
                }
                else
                {
                    m_goBoss.GetComponent<SkeletonAnimation>().timeScale = 1f;
                }
            }
            else
            {
                for (int index = 0; index < _SkeletonAnimation.Length; index++)
                {
                    _SkeletonAnimation[index].timeScale = 1f;
                }
            }

            // The work is already done before this yield, and the coroutine ends on the next
            // frame.
            yield return null;
        }

        private void Update()
        {
        }
    }
}
