/*
 * Plays the effect's animation each time the object is enabled, and deactivates the object when a
 * clip event calls OnAnimatonFinish.
 */
using UnityEngine;

public class Animator_Effect_hide : MonoBehaviour {

  private  Animator mAnim;

	void Awake () {
        mAnim = this.GetComponent<Animator>();
        mAnim.StopRecording();			
	}
    //当显示时触发动画播放
    void OnEnable()
    {
        mAnim.Play(0);
    }
    //当动画播放结束或者动画条件控制关闭播放后隐藏
    void OnDisable()
    {
        this.gameObject.SetActive(false);
    }
	
	//动画事件隐藏自己
    public void OnAnimatonFinish()
    {
        this.gameObject.SetActive(false);
    }
}
