/*
 * Keeps a back stack of UI panels. Opening finds a panel by name or instantiates its prefab, then
 * hides or keeps the current panel according to the open type and pushes the current panel's name.
 * Closing pops a name and shows that panel again. Only names registered in the dictionary can be
 * restored. Views are shown and hidden through OnEnter/OnExit, and other panels through SetActive.
 * Awake must run before any open or close, because it creates the stack.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;

public class WindowSwitch:MonoBehaviour
{
    /// <summary>
    /// Maps a name to its panel record. A record is added on the name's first open and removed only
    /// when a destroy-flagged panel closes; reopening a name keeps the first record.
    /// </summary>
    private Dictionary<string, PanelInfo> mPanelDic = new Dictionary<string, PanelInfo>();
    public static WindowSwitch instance;
    private PanelInfo prePanel;
    private PanelInfo curPanel;
    public class PanelInfo
    {
        public string name;
        public GameObject obj;
        public OpenPanelType type;
        public bool isDestory;
        public BaseView t;
        public PanelInfo()
        {
            name = string.Empty;
            obj = null;
            type = OpenPanelType.Open_Mul;
            isDestory = false;
            t = null;
        }
    }

    /// <summary>
    /// Names of covered panels, most recent on top; each close pops one to restore.
    /// </summary>
    private Stack<string> preStack;

    void Awake()
    {
        instance = this;
        preStack = new Stack<string>();
    }

    /// <summary>
    /// Reuses a child named name under parent (PanelManager's UI transform by default) or
    /// instantiates the prefab at path. It then brings the panel to the front, makes it current and
    /// calls OnReInit. A reused child is only searched for T, while a new instance gets T added if
    /// its prefab lacks it.
    /// </summary>
    public T OpenWindow<T>(string name, string path, OpenPanelType openType = OpenPanelType.Open_Mul,
        bool isNeedOcclusion = true, Transform parent = null, bool isdestory = false) where T : BaseView
    {
        if (parent == null)
        {
            parent = PanelManager.instance.UITransform;
        }
        T t = null;
        Transform trans = parent.Find(name);
        if (trans != null)
        {
            if (t is BaseView)
            {
                UnityEngine.Debug.Log("T is BaseCtrl");
            }
            else
            {
                t = trans.GetComponent<T>();
            }
            trans.SetAsLastSibling();
           
            OpenWindow(trans.gameObject, openType, isdestory, t);
            if (t != null)
            {
                t.OnReInit();
            }
        }
        else
        {
            GameObject window = Instantiate(Resources.Load(path)) as GameObject;
            if (window != null)
            {
                window.transform.SetParent(parent, false);
                window.name = name;
                window.transform.SetAsLastSibling();
                if (t is BaseView)
                {
                    UnityEngine.Debug.Log("T is BaseCtrl");
                }
                else
                {
                    t = window.GetComponent<T>();
                    if (t == null)
                    {
                        t = window.AddComponent<T>();
                    }
                }
                OpenWindow(window, openType, isdestory, t);
                if (t != null)
                {
                    t.OnReInit();
                }
            }
        }
        return t;
    }

    /// <summary>
    /// A same-name open never pushes, so reopening the top panel cannot put itself on the stack and
    /// then be restored onto itself on close.
    /// </summary>
    private void OpenWindow(GameObject obj, OpenPanelType openType, bool isDestory, BaseView t)
    {
        switch (openType)
        {
            // Example: A is open, then B opens with Open_Mul; A is pushed and hidden, and closing
            // B pops A and shows it.
            case OpenPanelType.Open_Mul:
                if (curPanel != null)
                {
                    if (curPanel.name != obj.name)
                    {
                        prePanel = curPanel;
                        preStack.Push(prePanel.name);
                        ShowPanel(curPanel.t, false, curPanel.obj);
                    }
                }
                break;
            // The current panel is pushed and then ClearStack drops entries down to
            // BuildFuncPanel, so the covered panel is usually discarded and closing restores
            // BuildFuncPanel or nothing.
            case OpenPanelType.Open_Single:
                if (curPanel != null)
                {
                    if (curPanel.name != obj.name)
                    {
                        prePanel = curPanel;
                        preStack.Push(prePanel.name);
                        ShowPanel(curPanel.t, false, curPanel.obj);
                    }
                }
                ClearStack(true);
                break;
            // Neither hides nor pushes the current panel, so it stays visible and drops out of the
            // history when curPanel is replaced.
            case OpenPanelType.Open_Single_WithFunction:
                break;
            // Pushes without hiding, so the new panel overlays the current one and closing returns
            // to it.
            case OpenPanelType.Open_NotDisable:
                if (curPanel != null)
                {
                    if (curPanel.name != obj.name)
                    {
                        prePanel = curPanel;
                        preStack.Push(prePanel.name);
                    }
                }
                break;
        }
        ShowPanel(t, true, obj);
        curPanel = new PanelInfo();
        curPanel.name = obj.name;
        curPanel.obj = obj;
        curPanel.type = openType;
        curPanel.isDestory = isDestory;
        curPanel.t = t;
        if (!mPanelDic.ContainsKey(curPanel.name))
        {
            mPanelDic.Add(curPanel.name, curPanel);
        }
    }

    /// <summary>
    /// Opens obj and at once closes it. obj ends up registered and hidden, or destroyed if
    /// isDestory, and the panel that was on top is popped back and reshown.
    /// </summary>
    public void PreOpenWindow(GameObject obj, OpenPanelType openType, bool isDestory, BaseView t)
    {
        OpenWindow(obj, openType, isDestory, t);
        CloseCurrentWindow();
    }

    /// <summary>
    /// Does the same lookup and creation as OpenWindow&lt;T&gt;, but through PreOpenWindow, so the
    /// panel is not left on top; nothing is returned.
    /// </summary>
    public void PerOpenWindow<T>(string name, string path, OpenPanelType openType = OpenPanelType.Open_Mul, Transform parent = null,
        bool isDestory = false) where T : BaseView
    {
        if (parent == null)
        {
            parent = PanelManager.instance.UITransform;
        }
        T t = null;
        Transform trans = parent.Find(name);
        if (trans != null)
        {
            if (t is BaseView)
            {
                UnityEngine.Debug.Log("T is BaseCtrl");
            }
            else
            {
                t = trans.GetComponent<T>();
            }
            trans.SetAsLastSibling();
            PreOpenWindow(trans.gameObject, openType, isDestory, t);
            if (t != null)
            {
                t.OnReInit();
            }
        }
        else
        {
            GameObject window = Instantiate(Resources.Load(path)) as GameObject;
            if (window != null)
            {
                window.transform.SetParent(parent, false);
                window.name = name;
                window.transform.SetAsLastSibling();
                if (t is BaseView)
                {
                    UnityEngine.Debug.Log("T is BaseCtrl");
                }
                else
                {
                    t = window.GetComponent<T>();
                    if (t == null)
                    {
                        t = window.AddComponent<T>();
                    }
                }
                PreOpenWindow(window, openType, isDestory, t);
                if (t != null)
                {
                    t.OnReInit();
                }
            }
        }
    }

    /// <summary>
    /// Closes up to count panels and stops once none is current; with stack [A] and B on top, the
    /// default 2 closes B and then A.
    /// </summary>
    public void CloseSomePanel(int count = 2)
    {
        while (count > 0)
        {
            count--;
            if (curPanel == null)
            {
                break;
            }
            CloseCurrentWindow();
        }
    }

    /// <summary>
    /// Clearing the history first leaves CloseCurrentWindow nothing to restore, so curPanel ends
    /// null; covered panels stay hidden and registered.
    /// </summary>
    public void CloseAllWindow()
    {
        prePanel = null;
        preStack.Clear();
        CloseCurrentWindow();
    }

    /// <summary>
    /// Hides the top panel and, when it is flagged, destroys and unregisters it, then pops the
    /// stack. A registered name becomes current and is shown with OnReInit. An empty stack or an
    /// unregistered name, such as one whose panel was destroyed, leaves no current panel even if
    /// older entries remain.
    /// </summary>
    public void CloseCurrentWindow()
    {
        if (curPanel != null)
        {
            ShowPanel(curPanel.t, false, curPanel.obj);
            if (curPanel.isDestory)
            {
                if (mPanelDic.ContainsKey(curPanel.name))
                {
                    mPanelDic.Remove(curPanel.name);
                }
                Destroy(curPanel.obj);
                curPanel.obj = null;
                curPanel = null;
            }
            string preName = PopStack();
            prePanel = GetPreObj();
            if (!string.IsNullOrEmpty(preName)
             && mPanelDic.ContainsKey(preName))
            { 
                curPanel = mPanelDic[preName];
                ShowPanel(curPanel.t, true, curPanel.obj);
                var obj = curPanel.obj.GetComponent<BaseView>();
                if (obj != null)
                {
                    obj.OnReInit();
                }
            }
            else
            {
                curPanel = null;
            }
        }
    }

    void ShowPanel(BaseView t, bool isShow, GameObject obj)
    {
        if (t != null)
        {
            if (isShow)
            {
                t.OnEnter();
            }
            else
            {
                t.OnExit();
            }
        }
        else
        {
            obj.SetActive(isShow);
        }
    }

    /// <summary>
    /// With saveBuilding, pops names until BuildFuncPanel is on top, keeps it and points prePanel
    /// at its record; an empty name on the way clears everything.
    /// </summary>
    void ClearStack(bool saveBuilding)
    {
        if (saveBuilding)
        {
            string name = string.Empty;
            while ((preStack != null && preStack.Count > 0))
            {
                name = preStack.Peek();
                if (!string.IsNullOrEmpty(name))
                {
                    if ("BuildFuncPanel" != name)
                    {
                        preStack.Pop();
                    }
                    else
                    {
                        if (mPanelDic.ContainsKey(name))
                        {
                            prePanel = mPanelDic[name];
                        }
                        else
                        {
                            prePanel = null;
                        }
                        break;
                    }
                }
                else
                {
                    prePanel = null;
                    preStack.Clear();
                    break;
                }
            }
        }
        else
        {
            prePanel = null;
            preStack.Clear();
        }
    }

    /// <summary>
    /// Returns an empty string on an empty stack; callers treat that as no entry.
    /// </summary>
    string PopStack()
    {
        if (preStack != null && preStack.Count > 0)
        {
            return preStack.Pop();
        }
        return string.Empty;
    }

    /// <summary>
    /// Record of the new stack top, or null when it is absent or unregistered.
    /// </summary>
    PanelInfo GetPreObj()
    {
        string name = PeekStack();
        if (mPanelDic.ContainsKey(name))
        {
            return mPanelDic[name];
        }
        else
        {
            return null;
        }
    }

    string PeekStack()
    {
        if (preStack != null && preStack.Count > 0)
        {
            return preStack.Peek();
        }
        return string.Empty;
    }
}
