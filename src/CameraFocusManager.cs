/*
 * Queues camera focus tasks and plays them one at a time. The first task added while idle saves
 * the camera, hero, active scene part and control lock, locks control and calls playNextTask.
 * focusTarget moves the camera inside the active scene part or fades to the target's own part. It
 * then runs the task's callback and reports through onEnd, which starts the next task, and Update
 * cuts off a task that passes its deadline. With the queue empty, endFocus returns to the hero and
 * restores what was saved, and OnChangeFocusing fires at the start and at the full end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBRERIX.CW;
using OBRERIX.CW.UI;

public class CameraFocusManager : MonoSingletonA<CameraFocusManager>
{
    /// <summary>
    /// Seconds a task may run before Update stops all coroutines and skips ahead; the return trip
    /// is not timed because playNextTask sets the deadline to -1.
    /// </summary>
    private const float _TimeOutSec = 6f;
    public static event Action OnChangeFocusing;

    private UIMove __uimove;
    private UIControl _uiCtrl;
    private GameObject _beforeFocusScene;
    private Vector3 _beforeCameraPos;
    private bool _beforeCameraIsFollowTarget;
    private GameObject _beforeHeroGo;
    private bool _beforeUncontrollable;

    /// <summary>
    /// Taken from the front; _nowTask stays set after the last task until endFocus sees an empty
    /// queue, so tasks added during the return trip only queue.
    /// </summary>
    private List<CameraFocusTask> _waitFocusTasks = new List<CameraFocusTask>();
    private CameraFocusTask _nowTask;
    private GameObject _nowScene;
    /// <summary>
    /// Deadline in Time.time seconds, or -1 while nothing is timed, which Update's
    /// greater-than-zero check skips.
    /// </summary>
    private float _timeOutTime;

    //For debug
    private static readonly bool _EnableCameraFocus = true;
    protected override bool dontDestroyOnLoad { get { return false; } }

    private UIMove _uimove
    {
        get
        {
            if (__uimove == null)
                __uimove = UIManager.Singleton.Get<UIMove>();
            return __uimove;
        }
    }

    public bool nowFocusing
    {
        get;
        private set;
    }

    public void AddCameraFocusTask(Transform target, Action<Transform, Action> onFocusFunc = null)
    {
        this.AddCameraFocusTask(target, false, onFocusFunc);
    }

    public void AddCameraFocusTask(Transform target, bool followTarget, Action<Transform, Action> onFocusFunc = null)
    {
        // Disabled or null target: nothing is queued and the callback runs at once with a no-op
        // finish action, so code waiting on the callback still goes on.
        if (!_EnableCameraFocus || target == null)
        {
            if (onFocusFunc != null)
                onFocusFunc(target, () => { });
            return;
        }

        this._waitFocusTasks.Add(new CameraFocusTask() { target = target, followTarget = followTarget, onFocusFunc = onFocusFunc });
        // A session starts only when this is the sole queued task and no task or return trip is
        // running; otherwise the task waits for playNextTask.
        if (this._waitFocusTasks.Count == 1 && this._nowTask == null)
        {
            this._beforeUncontrollable = GameGlobal.m_bUncontrollable;
            GameGlobal.m_bUncontrollable = true;
            if (this._uiCtrl == null)
                this._uiCtrl = UIManager.Singleton.Get<UIControl>();
            this._beforeFocusScene = null;
            
            //取得目前場景
            if(this._uimove != null)
            {
                // The active part is found by matching the UIMove scene name, or "Scene_01" when
                // it is empty, against object names in m_gos.
                string sceneName = string.IsNullOrEmpty(this._uimove.m_strSceneName) ? "Scene_01" : this._uimove.m_strSceneName;
                for(int i = 0; i < this._uimove.m_gos.Length; ++i)
                {
                    if (_uimove.m_gos[i].name == sceneName)
                    {
                        this._beforeFocusScene = this._uimove.m_gos[i];
                        break;
                    }
                }
            }
            // With no starting part the camera could not return, so the session is dropped: the
            // callback runs, the queue (holding only this task) is cleared and the lock is put
            // back.
            if (this._beforeFocusScene == null)
            {
                Debug.LogError("無法紀錄運鏡前場景，將取消運鏡任務");
                if (onFocusFunc != null)
                    onFocusFunc(target, () => { });
                this._waitFocusTasks.Clear();
                GameGlobal.m_bUncontrollable = this._beforeUncontrollable;
                return;
            }

            this.nowFocusing = true;
            GameGlobal.m_bCameraMove = true;

            if (OnChangeFocusing != null)
                OnChangeFocusing();

            this._nowScene = this._beforeFocusScene;
            this._beforeCameraPos = GameCameraFollow.Inst.CacheTransform.position;
            this._beforeCameraIsFollowTarget = GameCameraFollow.Inst.isFollowTarget;
            this._beforeHeroGo = MapUtility.HeroCtrl != null ? MapUtility.HeroCtrl.CacheGameObject : null;
            if (MapUtility.HeroCtrl != null)
            {
                Animator anim = MapUtility.HeroCtrl.CacheGameObject.GetComponent<Animator>();
                if (!anim.GetBool("JumpIng"))
                    MapUtility.HeroCtrl.StopAllAnimation();
            }

            this.playNextTask();
        }
    }

    private void playNextTask()
    {
        if (this._waitFocusTasks.Count == 0)
        {
            this._timeOutTime = -1f;
            this.StartCoroutine(endFocus());
        }
        else
        {
            // The deadline is set before the coroutine starts, so a callback that never calls its
            // finish action still gets cut off.
            this._timeOutTime = Time.time + _TimeOutSec;
            this._nowTask = this._waitFocusTasks[0];
            this._waitFocusTasks.RemoveAt(0);
            Action<CameraFocusTask> onEnd = (endTask) =>
            {
                // Reports from a task that is no longer current, or that come at or after the
                // deadline, are ignored because Update advances the queue then; this stops one
                // task from advancing it twice.
                if (endTask != this._nowTask || Time.time >= this._timeOutTime)
                    return;
                this.playNextTask();
            };
            this.StartCoroutine(focusTarget(this._nowTask, onEnd));
        }
    }

    private IEnumerator focusTarget(CameraFocusTask task, Action<CameraFocusTask> endFunc)
    {
        Transform targetOwnerScene = MapUtility.GetSceneOwner(task.target);
        GameObject targetOwnerSceneGo = null;
        if (targetOwnerScene == null)
            targetOwnerSceneGo = MapUtility.GetNowScenePartGo();
        else
            targetOwnerSceneGo = targetOwnerScene.gameObject;

        // Same part: the camera tweens for 0.3 seconds, is checked every 0.3 seconds, and is
        // snapped onto the target if it has not arrived within about one second.
        if (targetOwnerSceneGo == this._nowScene)
        {
            //用scene內的移動鏡頭
            if (this._uiCtrl != null)
                this._uiCtrl.Hide();
            GameCameraFollow.Inst.isFollowTarget = false;
            GameCameraFollow.Inst.StartFollowTarget(task.target);

            //經過約1秒後未走到對應位置的話就直接將其設定到那上面
            float timeOut = Time.time + 1f;
            Vector3 targetPos = task.target.position;
            // The aim point is raised by FocusCenterOffsetY and keeps the camera's Z, so the tween
            // moves only in X and Y.
            targetPos.y += GameCameraFollow.FocusCenterOffsetY;
            targetPos.z = GameCameraFollow.Inst.cameraPosZ;
            TweenPosition tween = TweenPosition.Begin(GameCameraFollow.Inst.CacheGameObject, 0.3f, targetPos);
            while (GameCameraFollow.Inst.CacheTransform.position != targetPos)
            {
                if (Time.time >= timeOut)
                {
                    tween.enabled = false;
                    GameCameraFollow.Inst.CacheTransform.position = targetPos;
                    break;
                }
                yield return new WaitForSeconds(0.3f);
            }
        }
        else
        {
            //需要切換場景的移動鏡頭
            Action onBlackScreen = () =>
                {
                    GameCameraFollow.Inst.StartFollowTarget(task.target);
                    GameCameraFollow.Inst.setPosToFocusTarget(true, false);
                    GameCameraFollow.Inst.isFollowTarget = false;
                    if (this._uiCtrl != null)
                        this._uiCtrl.Hide();
                };
            yield return this.StartCoroutine(this.switchScene(targetOwnerSceneGo, false, true, onBlackScreen));
        }

        //執行運鏡任務
        if (task.onFocusFunc == null)      //沒有處理函式，直接結束運鏡
        {
            endFunc(task);
        }
        else
        {
            if (task.followTarget == false)    //有處理函式，但不會追隨物件，視為和鏡頭無關的內容，所以會直接往下走
            {
                Action onFocusFuncEnd = () =>
                {
                    endFunc(task);
                };
                task.onFocusFunc(task.target, onFocusFuncEnd);
            }
            else    //有處理函式，且會隨著物件移動，視為運鏡行為，所以會等待執行結束
            {
                bool waiting = true;
                Action onEndFocusFunc = () =>
                {
                    waiting = false;
                };
                task.onFocusFunc(task.target, onEndFocusFunc);
                while (waiting)
                {
                    // The camera is placed on the target every frame until the callback calls its
                    // finish action, so a moving target stays in view.
                    GameCameraFollow.Inst.setPosToFocusTarget(true, false);
                    yield return new WaitForEndOfFrame();
                }
                endFunc(task);
            }
        }
    }

    void Update()
    {
        // StopAllCoroutines ends focusTarget and any fade it waits on; playNextTask then goes to
        // the next task or to endFocus, and a late report is dropped by onEnd.
        if (this._timeOutTime > 0 && Time.time >= this._timeOutTime)
        {
            if (this._nowTask != null && this._nowTask.target != null)
            {
                Debug.LogWarning("運鏡逾時！目標：" + this._nowTask.target, this._nowTask.target);
            }
            else
            {
                Debug.LogWarning("運鏡逾時！");
            }
            this.StopAllCoroutines();
            this.playNextTask();
        }
    }

    private IEnumerator endFocus()
    {
        Action setBackSetting = () =>
        {
            //運鏡回主角
            GameCameraFollow.Inst.StartFollowHero();

            //設定回運鏡前的狀態
            Vector3 heroPos = this._beforeHeroGo != null ? GameCameraFollow.Inst.getTargetFocusPos(this._beforeHeroGo.transform.position, false, true) : this._beforeCameraPos;
            GameCameraFollow.Inst.CacheTransform.position = heroPos;

            GameCameraFollow.Inst.isFollowTarget = this._beforeCameraIsFollowTarget;
            GameCameraFollow.Inst.setHardLimitDisAtNowState();

            if (this._uiCtrl != null)
                this._uiCtrl.Show();
            GameGlobal.m_bUncontrollable = this._beforeUncontrollable;

            // Only an empty queue ends the session; tasks queued meanwhile start 0.3 seconds
            // later, so nowFocusing stays true and no event is raised.
            if (this._waitFocusTasks.Count == 0)
            {
                this._nowTask = null;
                this.nowFocusing = false;
                GameGlobal.m_bCameraMove = false;
                if (OnChangeFocusing != null)
                    OnChangeFocusing();
            }
            else
            {
                ExtendMethod.Invoke(this, this.playNextTask, 0.3f);
            }
        };
        // In the starting part the camera tweens home with the same one-second snap as
        // focusTarget; from another part it fades back with no scene name message.
        if (this._nowScene == this._beforeFocusScene)
        {
            //運鏡回主角
            float timeOut = Time.time + 1f;
            Vector3 heroPos = this._beforeHeroGo != null ? GameCameraFollow.Inst.getTargetFocusPos(this._beforeHeroGo.transform.position, false, true) : this._beforeCameraPos;
            TweenPosition tween = TweenPosition.Begin(GameCameraFollow.Inst.CacheGameObject, 0.3f, heroPos);
            while (GameCameraFollow.Inst.CacheTransform.position != heroPos)
            {
                if (Time.time >= timeOut)
                {
                    tween.enabled = false;
                    GameCameraFollow.Inst.CacheTransform.position = heroPos;
                    break;
                }
                yield return new WaitForSeconds(0.3f);
            }
            setBackSetting();
        }
        else
        {
            //運鏡回主角
            this.StartCoroutine(
                this.switchScene(this._beforeFocusScene, true, false, setBackSetting)
            );
        }
    }

    private IEnumerator switchScene(GameObject targetScene, bool forceBlackScene, bool showSceneNameMes, Action onBlackScreen = null, Action endFunc = null)
    {
        // The fade runs only when forced or when the target differs from the active part;
        // otherwise only endFunc runs.
        if (forceBlackScene || (targetScene != null && this._nowScene != targetScene))
        {
            //需要切換場景才做
            Action onFadeIn = () =>
            {
                // At full black the old part is hidden before the new one is shown, walls are
                // rechecked for it, and the saved hero is shown only in the starting part.
                this._nowScene.SetActive(false);
                this._nowScene = targetScene;
                this._nowScene.SetActive(true);

                GameCameraFollow.Inst.checkSceneWall(this._nowScene.transform);

                if (showSceneNameMes)
                    CenterMesFx.ShowSceneNameMes(targetScene.name);
                if (this._beforeHeroGo != null)
                {
                    if (targetScene == this._beforeFocusScene)
                    {
                        this._beforeHeroGo.SetActive(true);
                    }
                    else
                    {
                        this._beforeHeroGo.SetActive(false);
                    }
                }
                if (onBlackScreen != null)
                    onBlackScreen();
            };

            //淡入淡出切換場景
            BlackScreenFx.PlayFx(true, onFadeIn);
            // Waits out the fade to black and then the fade back, each BlackScreenFx.FadeSec long;
            // onFadeIn fires during the first.
            yield return new WaitForSeconds(BlackScreenFx.FadeSec);

            BlackScreenFx.PlayFx(false, null);
            yield return new WaitForSeconds(BlackScreenFx.FadeSec);
            
        }

        if (endFunc != null)
            endFunc();
    }



    /// <summary>
    /// One queued request: the target, whether the camera tracks it during the callback, and a
    /// callback given the target and a finish action.
    /// </summary>
    private class CameraFocusTask
    {
        public Transform target;
        public bool followTarget;
        public Action<Transform, Action> onFocusFunc;
    }
}
