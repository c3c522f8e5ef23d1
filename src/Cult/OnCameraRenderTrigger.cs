/*
 * Every timeInterval seconds of CGC.time, checks whether any listed renderer's transform position
 * falls inside the main camera's view. When one does, it runs the selected trigger actions on each
 * object in whatToTrigger. The check repeats after that, so the actions are applied again on each
 * later check.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Cult{
    public class OnCameraRenderTrigger : MonoBehaviour
    {
        public List<Renderer> renderers;
        public float timeInterval = 0.5f;
        public List<GameObject> whatToTrigger;

        public List<TriggerTarget> triggerTargets;
        private float lastTimeCheckin;
        public enum TriggerTarget { Animation , Rigidbody , GameObject}
        void Update()
        {
            // lastTimeCheckin starts at 0, so the first check waits until CGC.time reaches
            // timeInterval.
            if (CGC.time - lastTimeCheckin < timeInterval)
                return;
            lastTimeCheckin = CGC.time;
            activationCheck();

        }

        public void activationCheck()
        {
             // Tests only each renderer's pivot position: viewport x and y strictly between 0 and
             // 1 and z > 0 (in front of the camera). An empty list never fires, and an object
             // whose pivot is off screen does not count even if part of it shows.
             if(renderers.Count > 0 && renderers.Exists(x => CGC.i.mainCamera.WorldToViewportPoint(x.transform.position).x > 0 &
                    CGC.i.mainCamera.WorldToViewportPoint(x.transform.position).x < 1
             && CGC.i.mainCamera.WorldToViewportPoint(x.transform.position).y > 0 &
                      CGC.i.mainCamera.WorldToViewportPoint(x.transform.position).y < 1
             && CGC.i.mainCamera.WorldToViewportPoint(x.transform.position).z > 0 )) {
                OnBeingRendered();
                }
        }


        /// <summary>
        /// Virtual so subclasses can change what is triggered. Animation enables a disabled
        /// Animator, Rigidbody sets isKinematic to false, and GameObject activates an inactive
        /// object. Repeated calls change nothing further.
        /// </summary>
        internal virtual void OnBeingRendered() {
            // The triggerTargets list is searched again for each object, and several targets can
            // apply to the same object.
            foreach(GameObject obj in whatToTrigger) {
                if(triggerTargets.Exists(x=>x == TriggerTarget.Animation)) {
                    if(obj.GetComponent<Animator>()) {
                        {
                            if(!obj.GetComponent<Animator>().enabled) {
                                obj.GetComponent<Animator>().enabled = true;

                            }
                        }
                    }

                }
                if(triggerTargets.Exists(x=>x == TriggerTarget.Rigidbody)) {
                    if(obj.GetComponent<Rigidbody>()) {
                        {
                            if(obj.GetComponent<Rigidbody>().isKinematic) {
                                obj.GetComponent<Rigidbody>().isKinematic = false;

                            }
                        }
                    }

                }
                if(triggerTargets.Exists(x=>x == TriggerTarget.GameObject)) {

                    {
                        if(!obj.gameObject.activeSelf) {
                            obj.gameObject.SetActive(true);

                        }
                    }


                }


            }
        }
    }
}
