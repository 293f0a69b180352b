/*
 * Drives a GameObject through a queue of timed moves. Each MoveStep waits out its delay, starts
 * its optional Spine animation, fixes a speed from the remaining distance and move time, then
 * steps toward its target every frame. Update only ever works on the first step in m_MoveStepList
 * and removes it on arrival, so steps run strictly in order. When the queue runs dry, movement
 * stops and the object is either destroyed or given m_AnimStepAfterStop. Nothing moves until
 * startMove sets m_IsMove.
 */
using System.Collections.Generic;
using UnityEngine;

//外部給予的移動
public class MoveElement : MonoBehaviour
{
    public bool m_IsMove;
    public bool m_DestroyAtLast;

    public AnimStep m_AnimStepAfterStop;
    public List<MoveStep> m_MoveStepList = new List<MoveStep>();
    public class MoveStep
    {
        public GameObject m_TargetGo;
        public Vector3 m_TargetPos = Vector3.zero;
        //移动速度
        public float m_StepSpeed = 1f;
        //误差距离
        public float m_StopingDistance = 0.05f;
        //移动时间
        public float m_MoveTime = 1;
        //延迟一下才移动
        public float m_BeforeDelayTime;

        /// <summary>
        /// Set on first activation, so the delay countdown, setup and speed calculation happen only
        /// once per step.
        /// </summary>
        public bool m_IsSetup;

        public AnimStep m_AnimStep;

        public MoveStep(Vector3 targetPos, float moveTime, float beforeDelayTime)
        {
            this.m_TargetPos = targetPos;
            this.m_MoveTime = moveTime;
            this.m_BeforeDelayTime = beforeDelayTime;
        }
        public MoveStep(GameObject tarGo, float moveTime, float beforeDelayTime)
        {
            this.setTargetGo(tarGo);
            this.m_MoveTime = moveTime;
            this.m_BeforeDelayTime = beforeDelayTime;
        }
        public MoveStep(Vector3 targetPos, float moveTime, float beforeDelayTime, AnimStep animStep)
        {
            this.m_TargetPos = targetPos;
            this.m_MoveTime = moveTime;
            this.m_BeforeDelayTime = beforeDelayTime;
            this.m_AnimStep = animStep;
        }
        /// <summary>
        /// Copies the object's position once; later movement of go does not change where the step
        /// heads, since only m_TargetPos is read while moving.
        /// </summary>
        public void setTargetGo(GameObject go)
        {
            this.m_TargetGo = go;
            this.m_TargetPos = go.transform.position;
        }
        public void setTargetPos(Vector3 pos)
        {
            this.m_TargetPos = pos;
        }
        public void setStepSpeed(float value)
        {
            this.m_StepSpeed = value;
        }
        public void setDelayTime(float value)
        {
            this.m_BeforeDelayTime = value;
        }
        public void setStopingDistance(float value)
        {
            this.m_StopingDistance = value;
        }
        public void setup(GameObject go)
        {
            this.m_IsSetup = true;
            if (this.m_AnimStep != null)
            {
                this.m_AnimStep.doAnimStep(go);
            }
        }
        //计算每步的移动速度
        public float calcStepSpeed(GameObject go)
        {
            if (go == null)
            {
                return this.m_StepSpeed;
            }

            var nowPos = go.transform.position;

            var fDis = Vector3.Distance(nowPos, this.m_TargetPos);
            // Speed is distance over move time: 4 units in 2 s gives 2 units/s. With a zero move
            // time the speed equals the distance, so the trip takes one second.
            if (this.m_MoveTime != 0)
            {
                this.m_StepSpeed = fDis / this.m_MoveTime;
            }
            else
            {
                this.m_StepSpeed = fDis;
            }
            return this.m_StepSpeed;
        }

        public bool doMoveStep(GameObject go)
        {
            // A missing object counts as finished, so the step is dropped from the queue.
            if (go == null)
            {
                return false;
            }

            // MoveTowards does not overshoot, so the final frame lands exactly on the target.
            go.transform.position = Vector3.MoveTowards(go.transform.position, this.m_TargetPos, this.m_StepSpeed * Time.deltaTime);
            // Returning false tells MoveElement the step is finished; arrival is judged with
            // m_StopingDistance, which is 0.05 by default.
            if (Vector3.Distance(go.transform.position, this.m_TargetPos) <= this.m_StopingDistance)
            {
                if (this.m_AnimStep != null)
                {
                    this.m_AnimStep.StopAnimStep(go);
                    this.m_IsSetup = false;
                }
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Spine animation settings applied to every SkeletonAnimation under the moving object, either
    /// when a step starts or when the queue ends.
    /// </summary>
    public class AnimStep
    {
        public string m_sAnimName = string.Empty;
        public float m_fTimeScale = 1f;
        public int m_iDir;
        public bool m_bLoop;
        public AnimStep(string sAnimName, float fTimeScale, int iDir, bool bLoop)
        {
            this.m_sAnimName = sAnimName;
            this.m_fTimeScale = fTimeScale;
            this.m_iDir = iDir;
            this.m_bLoop = bLoop;
        }
        public void doAnimStep(GameObject go)
        {
            var skels = go.GetComponentsInChildren<SkeletonAnimation>();
            foreach (SkeletonAnimation v in skels)
            {
                if (null != v)
                {
                    if (this.m_fTimeScale > 0)
                    {
                        v.timeScale = this.m_fTimeScale;
                    }
                    // Direction 0 faces unflipped; any other value mirrors the skeleton on X.
                    if (this.m_iDir == 0)
                    {
                        v.skeleton.FlipX = false;
                    }
                    else
                    {
                        v.skeleton.FlipX = true;
                    }
                    // An empty name or '0' falls back to the AP101_attidle animation. In both
                    // cases track 0 is cleared first, so only the new animation plays.
                    if (!string.IsNullOrEmpty(this.m_sAnimName) && this.m_sAnimName != "0")
                    {
                        v.state.ClearTracks();
                        v.state.AddAnimation(0, this.m_sAnimName, this.m_bLoop, 0);
                    }
                    else
                    {
                        v.state.ClearTracks();
                        v.state.AddAnimation(0, "AP101_attidle", this.m_bLoop, 0);
                    }
                }
            }
        }
        public void StopAnimStep(GameObject go)
        {
            var skels = go.GetComponentsInChildren<SkeletonAnimation>();
            foreach (SkeletonAnimation v in skels)
            {
                if (null != v)
                {
                     v.state.ClearTracks();
                }
            }
        }
    }

    public void setDestroyAtLast(bool flag)
    {
        this.m_DestroyAtLast = flag;
    }
    //开始移动
    public void startMove()
    {
        this.m_IsMove = true;
    }
    //停止移动
    public void stopMove()
    {
        this.m_IsMove = false;
    }

    /// <summary>
    /// Reuses an existing MoveElement on go, so the new steps are appended behind any still queued.
    /// Steps do not run until m_IsMove is set, which is why isStart exists.
    /// </summary>
    public static MoveElement addMoveToSomething(GameObject go, MoveStep[] arr, bool isDestroyAtLast, bool isStart)
    {
        MoveElement moveElement = (!go.GetComponent<MoveElement>()) ? go.AddComponent<MoveElement>() : go.GetComponent<MoveElement>();
        if (moveElement == null)
        {
            return null;
        }
        for (int i = 0; i < arr.Length; i++)
        {
            moveElement.add(arr[i]);
        }
        moveElement.setDestroyAtLast(isDestroyAtLast);
        if (isStart)
        {
            moveElement.startMove();
        }
        return moveElement;
    }

    // Update is called once per frame

    void Update()
    {
        if (!this.m_IsMove)
        {
            return;
        }
        MoveStep moveStep = this.getMoveStep(0);

        // An empty queue ends movement. stopMove clears m_IsMove, so this branch and the
        // after-stop animation run once per completed queue.
        if (moveStep == null)
        {
            this.stopMove();
            if (this.m_DestroyAtLast)
            {
                // Destroying returns early, so m_AnimStepAfterStop is not applied in that case.
                GameObject.Destroy(base.gameObject);
                return;
            }
            if (this.m_AnimStepAfterStop != null)
            {
                this.m_AnimStepAfterStop.doAnimStep(base.gameObject);
            }
            return;
        }
        // The finished step is the head of the queue, so the next step starts on the following
        // frame.
        if (!doMove(moveStep))
        {
            this.m_MoveStepList.Remove(moveStep);
        }
    }

    private bool doMove(MoveStep moveStep)
    {
        if (moveStep == null)
        {
            return false;
        }
        // Delay countdown example with 0.5 s and 0.2 s frames: 0.3, then 0.1, then -0.1, after
        // which setup runs and the first move happens in that same frame. The delay is consumed in
        // place, so a reused MoveStep has no delay left.
        if (!moveStep.m_IsSetup)
        {
            if (moveStep.m_BeforeDelayTime > 0)
            {
                moveStep.m_BeforeDelayTime -= Time.deltaTime;
                if (moveStep.m_BeforeDelayTime > 0)
                {
                    return true;
                }
            }
            moveStep.setup(base.gameObject);
            // Speed is computed after setup from the current position, so it covers the distance
            // left when the step actually starts.
            moveStep.calcStepSpeed(base.gameObject);
        }
        return moveStep.doMoveStep(base.gameObject);
    }


    public void clearMoveStepList()
    {
        this.m_IsMove = false;
        this.m_MoveStepList.Clear();
    }

    /// <summary>
    /// Returns null for any index past the end, which Update treats as an empty queue.
    /// </summary>
    public MoveStep getMoveStep(int idx)
    {
        if (this.m_MoveStepList.Count > idx)
        {
            return this.m_MoveStepList[idx];
        }
        return null;
    }

    public MoveStep add(MoveStep moveStep)
    {
        this.m_MoveStepList.Add(moveStep);
        return moveStep;
    }
}
