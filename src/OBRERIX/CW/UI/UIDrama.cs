/*
 * Runs a short drama overlay. PlayBase opens the group, starts the base fade and notes the start
 * time. Half a second later, Update ends the drama state once: it clears GameGlobal.m_bDrama, sets
 * the main camera's orthographic size to 5, and untags and deactivates every active Monster-tagged
 * object. PlayAniEnd closes the overlay. It has the player's HeroControl run CheckInOutCity, then
 * shows the control and system UIs, found by the cForm tag and their object names.
 */
using UnityEngine;

namespace OBRERIX.CW.UI
{
    public class UIDrama : UILayer
    {
        private Control m_Group = null;
        private Control m_Base = null;
        private float m_fTime = 0f;
        /// <summary>
        /// Gates Update so its work runs once per PlayBase; m_fTime holds the start time.
        /// </summary>
        private bool m_bStart = false;

        protected override void Awake()
        {
            base.Awake();
        }

        void Start()
        {
            m_bStart = false;
        }

        protected override void AssignControl(Transform sender)
        {
            switch (sender.name)
            {
                case "Group":
                    m_Group = sender;
                    break;
                case "Base":
                    m_Base = sender;
                    break;
            }
        }

        public void PlayBase()
        {
            m_Group.GameObject.SetActive(true);

            m_Base.GetComponent<TweenAlpha>().Play();
            m_fTime = Time.time;
            // Set last, so Update measures the 0.5 second delay from this call.
            m_bStart = true;
        }

        public void PlayAniEnd()
        {
            GameObject _goPlayer = GameObject.FindWithTag("Player");
            _goPlayer.GetComponent<HeroControl>().CheckInOutCity();

            m_Group.GameObject.SetActive(false);

            // Of the cForm-tagged objects, only cFormControl and cFormSystem are shown; the rest
            // are left untouched.
            GameObject[] _goUIValue = GameObject.FindGameObjectsWithTag("cForm");
            for (int index = 0; index < _goUIValue.Length; index++)
            {
                if (_goUIValue[index].name.Equals("cFormControl"))
                {
                    _goUIValue[index].GetComponent<UIControl>().Show();
                }

                if (_goUIValue[index].name.Equals("cFormSystem"))
                {
                    _goUIValue[index].GetComponent<UISystem>().Show();
                }
            }
        }

        private void Update()
        {
            if (m_bStart)
            {
                if (Time.time - m_fTime >= 0.5f)
                {
                    // Cleared first, so later frames skip this block until the next PlayBase.
                    m_bStart = false;
                    GameGlobal.m_bDrama = false;

                    Camera.main.orthographicSize = 5f;

                    GameObject[] _GameObject = GameObject.FindGameObjectsWithTag("Monster");
                    for (int index = 0; index < _GameObject.Length; index++)
                    {
                        // Each object loses its Monster tag and is then deactivated.
                        _GameObject[index].tag = "Untagged";
                        _GameObject[index].SetActive(false);
                    }
                }
            }
        }
    }
}
