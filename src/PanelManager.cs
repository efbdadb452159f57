/*
 * Single access point for UI panels, forwarding each open and close call to a WindowSwitch on the
 * same object, which Awake adds if it is missing. The instance getter builds the canvas from a
 * Resources prefab on first use, and Awake registers whichever instance wakes, so a canvas already
 * in the scene is used instead.
 */
using UnityEngine;

public class PanelManager : MonoBehaviour
{
	private WindowSwitch windowswitch;
	private static PanelManager mInstance;

	public static PanelManager instance
	{
        get 
        {
            if (mInstance == null)
            {
                GameObject UI_Canvas = Instantiate(Resources.Load<GameObject>("Prefab/UI/Common/UI_Canvas"));
                UI_Canvas.transform.SetAsLastSibling();
                UI_Canvas.name = "UI_Canvas";
                Canvas canvas = UI_Canvas.GetComponent<Canvas>();
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                canvas.worldCamera = Camera.main;
                // Instantiate runs the Awake of an active prefab's PanelManager, which sets
                // mInstance; if the prefab lacks the component, adding it here runs Awake the same
                // way.
                mInstance = UI_Canvas.GetComponent<PanelManager>();

                if (mInstance == null)
                    mInstance = UI_Canvas.AddComponent<PanelManager>();
            }

            return mInstance;
        }
	}

	private Transform mUITransform;
	public Transform UITransform
	{
		get
		{
			if (mUITransform == null)
			{
				// Finds a direct child named UI and caches it; while no such child exists, the
				// search repeats on every read.
				mUITransform = transform.Find("UI");
			}
			return mUITransform;
		}
	}

	void Awake()
	{
		mInstance = this;

		windowswitch = gameObject.GetComponent<WindowSwitch>();
		if (windowswitch == null)
		{
			windowswitch = gameObject.AddComponent<WindowSwitch>();
		}
	}

	public T OpenPanel<T>(string name, string path, OpenPanelType openType = OpenPanelType.Open_Mul, bool isNeedOcclusion = true, Transform parent = null, bool isdestory = false) where T : BaseView
	{
		return windowswitch.OpenWindow<T>(name, path, openType, isNeedOcclusion, parent, isdestory);
	}

	//关闭栈顶
	public void CloseCurrentPanel()
	{
		windowswitch.CloseCurrentWindow();
	}

    //关闭所有
    public void CloseAllPanel()
    {
        windowswitch.CloseAllWindow();
    }
    //关闭缓存
    public void CloseSomePanel()
    {
        windowswitch.CloseSomePanel(2);
    }
}
