/*
 * Keeps a navigation history of UI panels under one singleton. Opening a panel hides the current
 * one or keeps it visible, pushes its name on a stack and makes the new one current. Closing hides
 * or destroys the current panel and brings back the panel whose name is on top of the stack.
 * Panels come from a child already under the parent, then from a set-once pool, then from
 * Resources, and each opened panel is registered by name in a dictionary that back navigation
 * looks names up in. Panels with a BaseView are shown and hidden through its OnEnter and OnExit,
 * others through SetActive. The instance field and the stack are set in Awake, so calls must come
 * after it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CommonWorkFlow.UIBase
{
    public class WindowSwitch : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; null until then.
        /// </summary>
        public static WindowSwitch instance;
        /// <summary>
        /// 根据名字保存的所有的打开过的 界面集合
        /// </summary>
        private Dictionary<string, PanelInfo> mPanelDic = new Dictionary<string, PanelInfo>();

        /// <summary>
        /// The entry just under the current panel in the history; after a close it is read from the
        /// new stack top, and ClearStack may set it to the BuildFuncPanel entry or to null.
        /// </summary>
        private PanelInfo prePanel = null;
        //当前打开界面保存 
        private PanelInfo curPanel = null;
        public PanelInfo CurPanel { get => curPanel; }
        public PanelInfo PrePanel { get => prePanel; }


        /// <summary>
        /// 保存打开过的上一个界面的名字（用于上一个界面）
        /// </summary>
        private Stack<string> preStack;
        /// <summary>
        /// 闭上单个面板标识符，防止疯狂点击关闭界面引发动画异常
        /// </summary>
        bool isOpenPanelOnce = false;


        /// <summary>
        /// Names listed here keep their sibling position when opened; any other panel, and every
        /// panel while this is null, is moved to the last sibling so it draws above the other
        /// children of its parent.
        /// </summary>
        private string []_AutoHierarchyNameID= null;
        public string[] AutoHierarchyNameID
        {
            get
            {
                return _AutoHierarchyNameID;
            }

            set
            {
                _AutoHierarchyNameID = value;
            }
        }

           
        /// <summary>
        /// Ready views keyed by panel name, assigned only through the write-only property; an entry
        /// is removed when it is handed out, so each pooled view is used once and later opens find
        /// it under the parent instead.
        /// </summary>
        Dictionary<string, BaseView> _UIPerfabPool = null;
        public Dictionary<string, BaseView> UIPerfabPool
        {
            set
            {
                _UIPerfabPool = value;
            }
        }
        /// <summary>
        /// A pooled view is taken out of the pool and moved under PanelManager's UI root; otherwise
        /// the prefab at path is loaded from Resources and instantiated there, keeping its local
        /// layout. A missing prefab logs an error and yields null.
        /// </summary>
        public Transform GetUIFormPerfabPool(string UIName, string path = "")
        {
            if (_UIPerfabPool.ContainsKey(UIName))
            {
                var pooledPanel = _UIPerfabPool[UIName];
                _UIPerfabPool.Remove(UIName);
                pooledPanel.transform.SetParent(PanelManager.instance.UITransform);
                return pooledPanel.transform;
            }

            UnityEngine.Object prefab = Resources.Load(path);
            GameObject UIPrefabTmp = null;

            if (prefab != null)
            {
                UIPrefabTmp = Instantiate(prefab) as GameObject;
                UIPrefabTmp.transform.SetParent(PanelManager.instance.UITransform, false);
            }
            else
            {
                Debug.LogError(" ---------------------- ui面板路径不存在 ----------------");
            }
            return UIPrefabTmp != null ? UIPrefabTmp.transform : null;
        }

        //初始化单例
        void Awake()
        {
            instance = this;
            preStack = new Stack<string>();
        }
        /// <summary>
        /// Reuses the child named name under parent (the UI root by default), or else creates one
        /// through GetUIFormPerfabPool, then runs the history step and OnReInit. A reused panel
        /// without a T gives null and is shown by SetActive, while a new panel gets a T added.
        /// Example: with C current, opening D in Open_Mul mode pushes C, hides C and makes D
        /// current.
        /// </summary>
        public T OpenWindow<T>(string name, string path, OpenPanelType openType = OpenPanelType.Open_Mul, bool isNeedOcclusion = true, Transform parent = null, bool isdestory = false) where T : BaseView
        {
            if (parent == null)
            {
                parent = PanelManager.instance.UITransform;
            }
            T _t = null;

            // Find matches a direct child by name, so a reused panel must sit directly under
            // parent with this exact name.
            Transform uiPanelTrans = parent.Find(name);

            if (uiPanelTrans != null)
            {
                //获取脚本物体
                if (_t is BaseView)
                {
                    Debug.Log("T is BaseCtrl");
                }
                else
                {
                     _t = uiPanelTrans.GetComponent<T>();
                }
                if (seekNeedAutoHierarchy(name))
                {
                    uiPanelTrans.SetAsLastSibling();
                }
                //激活显示界面
                OpenWindow(uiPanelTrans.gameObject, openType, isdestory, _t);
                if (_t != null)
                {
                    _t.OnReInit(); //其他自由的初始化
                }
            }
            else
            {
                // A panel from the pool or from Resources goes under the given parent, where the
                // next Find reuses it.
                GameObject temp = GetUIFormPerfabPool(name, path)?.gameObject;
                if (temp != null)
                {
                    temp.transform.SetParent(parent, false);
                    // A clone would otherwise carry Unity's "(Clone)" suffix, and both the Find
                    // above and the dictionary key depend on the plain name.
                    temp.name = name;
                    if (seekNeedAutoHierarchy(name)) { 
                    temp.transform.SetAsLastSibling();
                    }
                    if (_t is BaseView)
                    {
                        Debug.Log("T is BaseCtrl");
                    }
                    else
                    {
                        _t = temp.GetComponent<T>();
                        if (_t == null)
                        {
                            // A prefab without the view gets a fresh T, so a created panel always
                            // returns a non-null view.
                            _t = temp.AddComponent<T>();
                        }
                    }

                    OpenWindow(temp, openType, isdestory, _t);
                    if (_t != null)
                    {
                        _t.OnReInit(); //其他自由的初始化
                    }
                }
            }
            // Null when no panel could be found or created.
            return _t;
        }

        /// <summary>
        /// Returns false only for a name that exactly matches an entry of AutoHierarchyNameID; an
        /// unlisted name or a null list gives true, and the caller then moves the panel to the last
        /// sibling.
        /// </summary>
        private bool seekNeedAutoHierarchy(string _name)
        {
            if (AutoHierarchyNameID != null)
            {
                for (int i = 0; i < AutoHierarchyNameID.Length; i++)
                {
                    if (_name.Equals(AutoHierarchyNameID[i]))
                    {
                        return false;
                    }

                }
            }
            return true;
        }
        /// <summary>
        /// 把当前界面设置为上一个界面，再设置当前界面。
        /// </summary>
        private void OpenWindow(GameObject obj, OpenPanelType openType, bool isDestory, BaseView t)
        {
            // In every mode, a different current panel has its name pushed and becomes prePanel.
            // Open_Mul and Open_Single also hide it, while Open_NotDisable leaves it visible
            // underneath. Reopening the current panel's name pushes nothing, so a later close does
            // not return to the same panel.
            if (openType == OpenPanelType.Open_Mul)
            {
                //防止同一个界面，打开两遍(当前界面不空，并且界面的名字和保存的名字相同，就不设置)
                if (curPanel != null && curPanel.name != obj.name)
                {
                    prePanel = curPanel;
                    //可以保存多个上一个界面（把上一个界面名字保存到栈）
                    preStack.Push(prePanel.name);
                    //隐藏当前界面
                    ShowPanel(curPanel.t, false, curPanel.obj);
                }
            }
            else if (openType == OpenPanelType.Open_Single)
            {
                // Open_Single trims the history right after pushing, so the name just pushed is
                // dropped again unless it is BuildFuncPanel.
                if (curPanel != null && curPanel.name != obj.name)
                {
                    prePanel = curPanel;
                    //可以保存多个上一个界面（把上一个界面名字保存到栈）
                    preStack.Push(prePanel.name);
                    //隐藏当前界面
                    ShowPanel(curPanel.t, false, curPanel.obj);
                }
                //清除上一个界面的所有皆面
                ClearStack(true);
            }
            else if (openType == OpenPanelType.Open_NotDisable)
            {
                if (curPanel != null && curPanel.name != obj.name)
                {
                    prePanel = curPanel;
                    //可以保存多个上一个界面（把上一个界面名字保存到栈）
                    preStack.Push(prePanel.name);
                }
            }
            //激活显示界面
            ShowPanel(t, true, obj);


            // A new PanelInfo is made on each open, so CurPanel is a different object even when
            // the same panel is reopened.
            curPanel = new PanelInfo();
            curPanel.name = obj.name;
            curPanel.obj = obj;
            curPanel.type = openType;
            curPanel.isDestory = isDestory;
            curPanel.t = t;
            //保存所有界面
            if (!mPanelDic.ContainsKey(curPanel.name))
            {
                // An existing entry is kept, so back navigation uses the PanelInfo from the first
                // time this name was registered, with the isDestory and view from that open.
                mPanelDic.Add(curPanel.name, curPanel);
            }
            
        }
        /// <summary>
        /// 提前打开界面
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="openType"></param>
        /// <param name="isDestory"></param>
        /// <param name="t"></param>
        public void PreOpenWindow(GameObject obj, OpenPanelType openType, bool isDestory, BaseView t)
        {
            // In Open_Mul mode the panel is created, registered and sent OnEnter and then OnExit,
            // after which the previous current panel is popped and shown again. If isDestory is
            // true, the close also destroys the panel and removes it from the dictionary.
            OpenWindow(obj, openType, isDestory, t);
            CloseCurrentWindow(false);
        }
        /// <summary>
        /// 提前打开界面
        /// </summary>
        /// <param name="name"></param>
        /// <param name="path"></param>
        /// <param name="openType"></param>
        /// <param name="parent"></param>
        /// <param name="isDestory"></param>
        public void PerOpenWindow<T>(string name, string path, OpenPanelType openType = OpenPanelType.Open_Mul, Transform parent = null, bool isDestory = false) where T : BaseView
        {
            // Uses the same lookup and creation as OpenWindow<T> but goes through PreOpenWindow,
            // so the panel ends hidden and nothing is returned; OnReInit still runs on its view
            // after the close.
            if (parent == null)
            {
                parent = PanelManager.instance.UITransform;
            }
            T _t = null;

            Transform uiPanelTrans = parent.Find(name);

            if (uiPanelTrans != null)
            {
                //获取脚本物体
                if (_t is BaseView)
                {
                    Debug.Log("T is BaseCtrl");
                }
                else
                {
                    _t = uiPanelTrans.GetComponent<T>();
                }
                if (seekNeedAutoHierarchy(name))
                {
                    uiPanelTrans.SetAsLastSibling();
                }
                //激活显示界面
                PreOpenWindow(uiPanelTrans.gameObject, openType, isDestory, _t);
                if (_t != null)
                {
                    _t.OnReInit(); //其他自由的初始化
                }
            }
            else
            {
                GameObject temp = GetUIFormPerfabPool(name, path)?.gameObject;
                if (temp != null)
                {
                    temp.transform.SetParent(parent, false);
                    temp.name = name;
                    if (seekNeedAutoHierarchy(name))
                    {
                        temp.transform.SetAsLastSibling();
                    }
                    if (_t is BaseView)
                    {
                        Debug.Log("T is BaseCtrl");
                    }
                    else
                    {
                        _t = temp.GetComponent<T>();
                        if (_t == null)
                        {
                            _t = temp.AddComponent<T>();
                        }
                    }

                    PreOpenWindow(temp, openType, isDestory, _t);
                    if (_t != null)
                    {
                        _t.OnReInit(); //其他自由的初始化
                    }
                }
            }
        }
        /// <summary>
        /// 关闭几个界面
        /// </summary>
        /// <param name="count"></param>
        public void CloseSomePanel(int count = 2)
        {
            // Each pass closes without animation and pops one history entry, and passes with no
            // current panel do nothing. Example: stack [A, B] with C current and count 2 leaves A
            // current and an empty stack.
            int i = count;
            while (i > 0)
            {
                i--;
                if (curPanel != null)
                {
                    CloseCurrentWindow(false);
                }
            }
        }
        /// <summary>
        /// 关闭所有界面
        /// </summary>
        public void CloseAllWindow()
        {
            // Emptying the history first means the close finds no name to return to, so curPanel
            // ends null; earlier panels are left as they are and stay in the dictionary.
            prePanel = null;
            preStack.Clear();
            CloseCurrentWindow(false);
        }

        /// <summary>
        /// 销毁当前界面并显示上一个界面
        /// </summary>
        public void CloseWindowAnim()
        {
            // The flag is cleared by the OnAnimEnd callback, or at once when there is no view to
            // call it or the panel is destroyed; with no current panel nothing is closed.
            if (isOpenPanelOnce == false && curPanel != null)
            {
                isOpenPanelOnce = true;
                CloseCurrentWindow(true);
            }
        }

        /// <summary>
        /// Hides the current panel, destroying it if it was opened with isDestory, then pops the
        /// top name; if that name is registered, it becomes current, is shown and gets OnReInit.
        /// Example: stack [A, B] with C current leaves B current, A as prePanel and a stack of [A].
        /// A popped name missing from the dictionary leaves no current panel.
        /// </summary>
        public void CloseCurrentWindow(bool isAnim = false)
        {
            if (curPanel != null)
            {
                if (isAnim)
                {
                    // A panel without a view is switched off at once, and a destroyed panel's
                    // animation never ends, so neither has a callback to wait for.
                    if (curPanel.t == null || curPanel.isDestory)
                    {
                        isOpenPanelOnce = false;
                    }
                    else
                    {
                        // Assigned before ShowPanel calls OnExit below, and it replaces any
                        // OnAnimEnd already set on that view.
                        curPanel.t.OnAnimEnd = () =>
                        {
                            isOpenPanelOnce = false; //关闭界面成功后开启，防止出现动画执行异常
                        };
                    }
                }
                //关闭当前界面
                ShowPanel(curPanel.t, false, curPanel.obj);
                // The dictionary entry is removed as well, so this name, if it is still on the
                // stack, is skipped by the lookup below.
                if (curPanel.isDestory)
                {
                    if (mPanelDic.ContainsKey(curPanel.name))
                    {
                        mPanelDic.Remove(curPanel.name);
                    }
                    GameObject.Destroy(curPanel.obj);
                    curPanel.obj = null;
                    curPanel = null; //销毁为空
                }
                //3.提取上一个界面字符串，显示上一个界面
                string peekName = PopStack();
                // Read after the pop, so it is the entry below the panel being restored.
                prePanel = GetPreObj();
                if (!String.IsNullOrEmpty(peekName) && mPanelDic.ContainsKey(peekName))
                {
                    //取得上一个界面
                    curPanel = mPanelDic[peekName];
                    //显示上一个界面
                    ShowPanel(curPanel.t, true, curPanel.obj);
                    //每次打开走OpenWindow 或 子类的OnEnter , 这里因为把当前面板回归到上一个打开面板 就不走 OnEnter了，所以补充刷新flag
                    BaseView baseView = curPanel.obj.GetComponent<BaseView>();
                    if (baseView != null)
                    {
                        baseView.OnReInit();
                    }
                }
                else
                {
                    curPanel = null;
                }
            }
        }

        /// <summary>
        /// With a view, only OnEnter or OnExit is called and the GameObject's active state is left
        /// to the view; without one, SetActive is used directly.
        /// </summary>
        private void ShowPanel(BaseView t, bool isShow, GameObject obj)
        {
            //设置界面是否在显示状态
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
        /// When saveBuilding is true, names are popped until BuildFuncPanel is on top; it stays
        /// there and becomes prePanel, or null if it is not registered. An empty name clears the
        /// stack and prePanel, and if no match is found prePanel keeps its value. Example: [A,
        /// BuildFuncPanel, B, C] from bottom to top becomes [A, BuildFuncPanel]. When false, the
        /// stack and prePanel are cleared.
        /// </summary>
        private void ClearStack(bool saveBuilding)
        {
            if (saveBuilding)
            {
                string peekName = "";
                if (preStack != null)
                {
                    while (preStack.Count > 0)
                    {
                        peekName = preStack.Peek();
                        if (!String.IsNullOrEmpty(peekName))
                        {
                            if ("BuildFuncPanel" == peekName)
                            {
                                if (mPanelDic.ContainsKey(peekName))
                                {
                                    prePanel = (mPanelDic[peekName]);
                                }
                                else
                                {
                                    prePanel = null;
                                }
                                return;
                            }
                            else
                            {
                                preStack.Pop();
                            }
                        }
                        else
                        {
                            prePanel = null;
                            preStack.Clear();
                            return;
                        }
                    }
                }
            }
            else
            {
                prePanel = null;
                preStack.Clear();
            }
        }

        private string PopStack()
        {
            // An empty stack yields an empty string instead of throwing, which CloseCurrentWindow
            // treats as having no panel to return to.
            if (preStack != null && preStack.Count > 0)
            {
                return preStack.Pop();
            }
            return "";
        }

        private PanelInfo GetPreObj()
        {
            // Reads the top name without removing it; returns null when that name is not
            // registered.
            string peekName = PeekStack();
            if (mPanelDic.ContainsKey(peekName))
            {
                return mPanelDic[peekName];
            }
            return null;
        }

        private string PeekStack()
        {
            if (preStack != null && preStack.Count > 0)
            {
                return preStack.Peek();
            }
            return "";
        }
        /// <summary>
        /// 保存界面名字，界面，已经界面以何种形式打开
        /// </summary>
        public class PanelInfo
        {
            /// <summary>
            /// name is both the GameObject name and the dictionary key, t is the view used by
            /// ShowPanel, isDestory makes CloseCurrentWindow destroy obj, and type is stored but
            /// not read by this class.
            /// </summary>
            public string name;
            public GameObject obj;
            public OpenPanelType type;
            public bool isDestory;
            public BaseView t;
            public PanelInfo()
            {
                name = "";
                obj = null;
                type = OpenPanelType.Open_Mul;
                isDestory = false;
                t = null;
            }
        }
    }
}
