/*
 * Drives the Animator on the same GameObject through the float parameter "snSpeed": play methods
 * set it to 1 for forward, -1 for backward or 0 for stopped, then call Animator.Play. The state
 * name comes either from the argument or from the inspector field manimationName. animaStatue
 * reads the parameter back to report the direction. The public callback methods forward to
 * assigned UnityActions, so they can be bound as animation events. Awake must have run before any
 * other member is used, because it caches the Animator.
 */
using UnityEngine;
using UnityEngine.Events;
//剧情动画播放辅助脚本

namespace CommonWorkFlow
{
    public class AnimatorHelper : MonoBehaviour
    {
        /// <summary>
        /// 设置需要播放的animator的动画名称
        /// </summary>
        public string manimationName;

        /// <summary>
        /// Derived on each read from the sign of snSpeed, so it reflects the last call that set
        /// that parameter rather than whether a clip is actually advancing.
        /// </summary>
        public mAnimationStatue animaStatue
        {
            get
            {
                return PlayingMode();
            }
        }

        /// <summary>
        /// 事件变量声明
        /// </summary>
        AnimationEvent aEvent = new AnimationEvent();

        /// <summary>
        /// 动画播放完成回调声明
        /// </summary>
        public UnityAction OnAnimationFinish;
        /// <summary>
        /// 动画播放中-》打点回调声明_1
        /// </summary>
        public UnityAction AnimationFunc_1;

        private Animator mAnimator;
        private AnimatorOverrideController overrideController;
        private AnimationClip currentClip;

        public Animator CurentAnimator
        {
            get
            {
                return mAnimator;
            }
        }

        public AnimationClip CurrentClip
        {
            get
            {
                return currentClip;
            }
        }

        /// <summary>
        /// GetComponent gives null when no Animator is attached, and every later call would then
        /// throw. snSpeed starts at 0, so animaStatue reads Stop until a play method runs.
        /// </summary>
        void Awake()
        {
            mAnimator = GetComponent<Animator>();
            overrideController = new AnimatorOverrideController();

            overrideController.runtimeAnimatorController = mAnimator.runtimeAnimatorController;

            mAnimator.SetFloat("snSpeed", 0);
        }

        /// <summary>
        /// 当动画完成的时候,需要完成的委派方法
        /// </summary>
        public void OnAnimationClipFinish()
        {
            // The null check lets the event fire with no listener. Assigning the field with =
            // replaces any earlier listener.
            if (OnAnimationFinish != null)
            {
                OnAnimationFinish();
            }
        }
        
        public void AnimationFunc1()
        {
            if (AnimationFunc_1 != null)
            {
                AnimationFunc_1();
            }
        }

        /// <summary>
        ///  控制动画 Animator的动画播放
        /// </summary>
        public void AnimationPlay(string animationName)
        {
            mAnimator.SetFloat("snSpeed", 1);
            mAnimator.Play(animationName);
        }

        /// <summary>
        ///  控制动画 Animator的动画播放
        /// </summary>
        public void AnimationPlay()
        {
            mAnimator.SetFloat("snSpeed", 1);
            // Plays whatever manimationName names, so that field must match a state in the
            // controller.
            mAnimator.Play(manimationName);
        }

        /// <summary>
        ///  控制动画 Animator的动画反向播放
        /// </summary>
        public void AnimationPlayBack()
        {
            mAnimator.SetFloat("snSpeed", -1);
            mAnimator.Play(manimationName);
        }

        /// <summary>
        /// 播放反向动画,播放完回退到开始状态 绑定函数-》动画事件
        /// </summary>
        public void AnimsToBeginStart(string animationName)
        {
            mAnimator.SetFloat("snSpeed", -1);
            mAnimator.Play(animationName);
            mAnimator.Update(0);//强制刷新一次动画到开始状态
        }

        /// <summary>
        /// 播放反向动画,播放完回退到开始状态 绑定函数-》动画事件
        /// </summary>
        public void AnimsToBeginStart()
        {
            mAnimator.SetFloat("snSpeed", -1);
            // Layer 0 and normalized time 0 jump to the state's first frame. Update(0) then
            // applies that pose without advancing time.
            mAnimator.Play(manimationName, 0, 0);
            mAnimator.Update(0);//强制刷新一次动画到开始状态
        }

        public void AnimatorStopALL()
        {
            // Only zeroes snSpeed; the current state is kept, and animaStatue then reads Stop.
            mAnimator.SetFloat("snSpeed", 0);
        }

        public void AnimatorStop(string animationName)
        {

            // Switches to the given state but leaves snSpeed at 0.
            mAnimator.SetFloat("snSpeed", 0);
            mAnimator.Play(animationName);
        }

        public void AnimatorHiddle()
        {
            // snSpeed keeps its value, so animaStatue may still report a direction after the
            // Animator is disabled.
            mAnimator.enabled = false;
        }

        public mAnimationStatue PlayingMode()
        {
            // Exactly 0 gives Stop; any negative value, including one set elsewhere, gives
            // PlayBack.
            if (mAnimator.GetFloat("snSpeed") > 0)
            {
                return mAnimationStatue.PlayForward;
            }
            else if (mAnimator.GetFloat("snSpeed") == 0)
            {
                return mAnimationStatue.Stop;
            }
            else
            {
                return mAnimationStatue.PlayBack;
            }
        }

    }


}
