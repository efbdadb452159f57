/*
 * Wraps the object's Animator so callers can play a state forwards, backwards or paused by setting
 * the float parameter snSpeed to 1, -1 or 0 before Play, and can read that direction back with
 * PlayingMode. It also forwards two clip animation events to assignable callbacks. Awake sets
 * snSpeed to 0, so PlayingMode reports Stop until a play method runs.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class AnimatorHelper : MonoBehaviour
{

    private Animator mAnimator;

    private AnimatorOverrideController overrideController;
    private AnimationClip currentClip;
    public string manimationName;
    private mAnimationStatue Statue;

    AnimationEvent aEvent = new AnimationEvent();
    public mAnimationStatue animaStatue
    {
        get
        {
            return Statue;
        }
    }
    public Animator CurentAnimator
    {
        get { return mAnimator; }
    }
    public AnimationClip CurrentClip
    {
        get { return currentClip; }
    }
    public UnityAction OnAnimationFinish;//动画播放完回调
    public UnityAction AnimationFunc_1;//第一动画事件回调
    void Awake()
    {
        mAnimator = GetComponent<Animator>();
        overrideController = new AnimatorOverrideController();
        overrideController.runtimeAnimatorController = mAnimator.runtimeAnimatorController;
        mAnimator.SetFloat("snSpeed",0);

    }
    //动画事件
   
    public void OnAnimationClipFinish()
    {
        // Called from an animation event on a clip; when no callback is assigned, the event does
        // nothing.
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
    /// 播放某个动画
    /// </summary>
    /// <param name="animationName"></param>
    public void AnimationPlay(string animationName)
    {
       
        mAnimator.SetFloat("snSpeed", 1);
        mAnimator.Play(animationName);
        
       
    }
    /// <summary>
    /// 播放默认动画
    /// </summary>
    public void AnimationPlay()
    {
      
        mAnimator.SetFloat("snSpeed", 1);
        mAnimator.Play(manimationName);


    }
    /// <summary>
    /// 反向播放
    /// </summary>
    public void AnimationPlayBack()
    {
      

        mAnimator.SetFloat("snSpeed", -1);
        mAnimator.Play(manimationName);
    }
    /// <summary>
    /// 动画立即从尾巴开始
    /// </summary>
    /// <param name="animationName"></param>
    public void AnimsToBeginStart(string animationName)
    {
       
        mAnimator.SetFloat("snSpeed", -1);
        mAnimator.Play(animationName);
        // Update(0) evaluates the requested state at once without advancing time, so the pose
        // applies in this frame instead of the next.
        mAnimator.Update(0);
    }
    public void AnimsToBeginStart()
    {
        

        mAnimator.SetFloat("snSpeed", -1);
        // Layer 0 and normalized time 0 restart the default state from the start of its clip, even
        // if it is already playing.
        mAnimator.Play(manimationName,0, 0);
        mAnimator.Update(0);
    }
    /// <summary>
    /// 停止播放动画
    /// </summary>
    public void AnimatorStopALL()
    {
    
        mAnimator.SetFloat("snSpeed", 0);
    }
    /// <summary>
    /// 播放动画到精确点
    /// </summary>
    public void AnimatorStop(string animationName)
    {
      
        mAnimator.SetFloat("snSpeed", 0);
        mAnimator.Play(animationName);
    }
    /// <summary>
    /// 隐藏游戏体动画失效
    /// </summary>
    public void AnimatorHiddle()
    {
        // This disables the Animator itself, and no method here enables it again.
        mAnimator.enabled = false;
    }

    public mAnimationStatue PlayingMode()
    {
        // Only the sign counts: after AnimationPlayBack, snSpeed is -1, which gives PlayBack.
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
