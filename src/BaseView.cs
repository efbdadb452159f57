/*
 * Base class for panels: OnEnter and OnExit only toggle the object's active state, the pause,
 * resume and re-init hooks are empty until overridden, and DestroySelf destroys the whole object.
 */
using UnityEngine;

public abstract class BaseView : MonoBehaviour
{
    //进入场景的时候打开
    public virtual void OnEnter()
    {
        gameObject.SetActive(true);
    }

    //场景退出的时候关闭
    public virtual void OnExit()
    {
        gameObject.SetActive(false);
    }

    //Window失去焦点的时候
    public virtual void OnPause()
    {
        
    }

    //Window重获焦点的时候 过场
    public virtual void OnResume()
    {

    }

	//窗口失去焦点又重获焦点的时候启用重启 栈类的Open类型会失去焦点
	public virtual void OnReInit()
	{
		
	}

    //销毁界面
    public void DestroySelf()
    {
        GameObject.Destroy(this.gameObject);
    }
}
