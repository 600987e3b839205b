using UnityEngine;
using UnityEngine.Events;

namespace CommonWorkFlow.UIBase
{
    public enum OpenPanelType
    {
        Open_Mul,
        Open_Single,
        Open_NotDisable
    }

    /// <summary>
    /// A panel that WindowSwitch shows and hides.
    /// </summary>
    public class BaseView : MonoBehaviour
    {
        /// <summary>
        /// Called once the panel has finished closing.
        /// </summary>
        public UnityAction OnAnimEnd;

        public virtual void OnEnter()
        {
            gameObject.SetActive(true);
        }

        public virtual void OnExit()
        {
            gameObject.SetActive(false);
            if (OnAnimEnd != null)
            {
                OnAnimEnd();
            }
        }

        /// <summary>
        /// Called each time the panel is opened again, for a view to refresh.
        /// </summary>
        public virtual void OnReInit()
        {
        }
    }
}
