/*
 * Lazily creates a single UI canvas from a Resources prefab, sets its camera and sorting layer,
 * and routes every panel open and close call to a WindowSwitch component on the same GameObject.
 * Awake stores the instance and makes sure that WindowSwitch exists.
 */
using UnityEngine;
using UnityEngine.UI;
namespace CommonWorkFlow.UIBase
{
    public class PanelManager : MonoBehaviour
    {
        public Transform UITransform
        {
            get
            {
                // Finds the direct child named "UI" and caches it. While no such child exists,
                // Find returns null, so the search repeats on every access.
                if (mUITransform == null)
                {
                    mUITransform = this.transform.Find("UI");
                }
                   
                return mUITransform;
            }
        }

        public static PanelManager instance
        {
            get
            {

                // The first access instantiates the canvas prefab. Later accesses return the
                // cached instance.
                if (mInstance == null)
                {
                    GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/Common/UI_Canvas"));
                    go.transform.SetAsLastSibling();
                    go.name = "UI_Canvas";
  
                    var canvas = go.GetComponent<Canvas>();

                    canvas.worldCamera = Camera.main;
                    canvas.sortingLayerID=SortingLayer.NameToID("UI");

                    // Reuses a PanelManager already on the prefab or adds one. Either way its
                    // Awake also assigns mInstance.
                    mInstance = go.GetComponent<PanelManager>();
                    if(mInstance==null)
                    {
                        mInstance = go.AddComponent<PanelManager>();
                    }
                }
                   

                return mInstance;
            }
        }


        private WindowSwitch windowswitch;
        private Transform mUITransform;

        private static PanelManager mInstance;


        private void Awake()
        {
            // Every PanelManager that wakes overwrites the static instance, so the last one to
            // wake is the one returned.
            mInstance = this;
            windowswitch = this.gameObject.GetComponent<WindowSwitch>();
            if(windowswitch==null)
            {
                windowswitch = this.gameObject.AddComponent<WindowSwitch>();
            }
        }

        /// <summary>
        /// 打开界面
        /// </summary>
        public T OpenPanel<T>(string name,string path, OpenPanelType openType=OpenPanelType.Open_Mul, bool isNeedOcclusion = true, Transform parent=null,bool isdestory=false) where T : BaseView
        {
            // Every argument is passed on unchanged. The defaults open with Open_Mul, occlusion
            // on, no parent and isdestory false.
            return windowswitch.OpenWindow<T>(name, path, openType, isNeedOcclusion, parent, isdestory);
        }


        /// <summary>
        /// 关闭界面
        /// </summary>
        public  void CloseCurrentPanel()
        {
            windowswitch.CloseCurrentWindow(false);
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        public  void CloseCurrentPanelWithAnim()
        {
            windowswitch.CloseWindowAnim();
        }

        public  void CloseAllPanel()
        {
            windowswitch.CloseAllWindow();
        }

        public  void CloseSomePanel()
        {
            windowswitch.CloseSomePanel(2);
        }
    }
}
