/*
 * Moves this object from its world position toward a target over transitionTime seconds. Along the
 * way it adds offsets from three animation curves along its own axes, and these fade out over the
 * last part of the path. Set starts a run, BackToPosition cancels it by snapping to the local
 * origin, and OnRenderObject advances it, also in the editor because of ExecuteInEditMode.
 */
using UnityEngine;

namespace Cult
{
    [ExecuteInEditMode]
    public class CurveMovement : MonoBehaviour
    {
        public GameObject targetObj;
        private static Vector3 startedPosition;

        public AnimationCurve curveX;
        public AnimationCurve curveY;
        public AnimationCurve curveZ;

        public float transitionTime = 5;
        public float percentageOfPathToDecay = 50;
        public bool move = false;
        private bool setAlready = false;
        private Vector3 startingPos;
        private float time = 0;
        private int lastFrame = -1;

        public bool backToPosition = false;

        private void OnDisable()
        {
            BackToPosition();
        }

        /// <summary>
        /// startingObject only aims the forward axis used by the curve offsets; because setAlready
        /// is cleared, the first render replaces startingPos with this object's own world position.
        /// </summary>
        public void Set(GameObject target, GameObject startingObject)
        {
            BackToPosition(); //Back In case it was during action
            time = 0;
            setAlready = false;

            targetObj = target;
            startingPos = startingObject.transform.position;

            transform.forward = (target.transform.position - startingPos).normalized;

            move = true;
        }

        public void BackToPosition()
        {
            transform.localPosition = Vector3.zero;
            move = false;
            backToPosition = false;
        }

        private void OnRenderObject()
        {
            // A missing or destroyed target, or the backToPosition flag, cancels the run before
            // any movement this render.
            if (backToPosition || !targetObj)
            {
                BackToPosition();
            }

            if (move)
            {
                if (!setAlready)
                {
                    setAlready = true;
                    startingPos = transform.position;
                }

                // OnRenderObject can run once per rendering camera, so deltaTime is added once per frame.
                if (Time.frameCount != lastFrame)
                {
                    lastFrame = Time.frameCount;
                    time += Time.deltaTime;
                }

                transform.position = Vector3.Lerp(startingPos, targetObj.transform.position, time / transitionTime);

                if (time < transitionTime)
                {
                    // Example with transitionTime 5 and percentageOfPathToDecay 50: at time 3 the
                    // fraction 0.6 passes 0.5 and decay = (1 - 0.6) / (1 - 0.5) = 0.8, falling to
                    // 0 at time 5. Curves are sampled at elapsed seconds, not at the fraction.
                    if (time / transitionTime >= percentageOfPathToDecay / 100)
                    {
                        float decay = (1 - (time / transitionTime)) / (1 - percentageOfPathToDecay / 100);
                        transform.position += decay * curveX.Evaluate(time) * transform.right;
                        transform.position += decay * curveY.Evaluate(time) * transform.up;
                        transform.position += decay * curveZ.Evaluate(time) * transform.forward;
                    }
                    else
                    {
                        transform.position += curveX.Evaluate(time) * transform.right;
                        transform.position += curveY.Evaluate(time) * transform.up;
                        transform.position += curveZ.Evaluate(time) * transform.forward;
                    }
                }

                // Lerp clamps its fraction, so once time reaches transitionTime no offsets are
                // added and the position equals the target, which ends the run.
                if (transform.position == targetObj.transform.position)
                {
                    move = false;
                }
            }
            else
            {
                // Clearing time and setAlready lets the next run start fresh from the current
                // position.
                if (time != 0)
                {
                    setAlready = false;
                    time = 0;
                }
            }
        }
    }
}
