/*
 * Restarts its Animator each time the object is enabled, and deactivates the object when
 * OnAnimatonFinish is called, such as from an animation event.
 */
using UnityEngine;

namespace CommonWorkFlow
{
    public class Animator_Effect_hide : MonoBehaviour
    {
        private Animator mAnim;
        void Awake()
        {
            mAnim = GetComponent<Animator>();
            mAnim.StopRecording();
        }

        void OnEnable()
        {
            mAnim.Play(0);
        }


        void OnDisable()
        {
            gameObject.SetActive(false);
        }

        public void OnAnimatonFinish()
        {
            gameObject.SetActive(false);
        }

    }
}
