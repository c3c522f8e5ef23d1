/*
 * Moves this object along a Catmull-Rom spline. While idle, it loops over the nodes of the
 * iTweenPath on pathObject, and Update starts a new TestMoving coroutine whenever a pass ends.
 * AttackTarget clones the object and sends the clone along a two-point curve to a target while
 * hiding this one's renderer. The clone fires the supplied callback and destroys itself on
 * arrival. The original stays in the attacking state until its PersonObject has no SmashHitAction
 * cooldown, then shows its renderer and resumes idle looping; _cor holds the running coroutine so
 * only one idle pass runs at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Cult
{
    public class FollowPath : MonoBehaviour
    {
        public GameObject pathObject;
        /// <summary>
        /// Higher values give fewer interpolation steps and therefore faster motion; see the step
        /// count in TestMoving.
        /// </summary>
        [Range(1,99)]
        public float velocityWhenIdle = 80;
        [Range(1, 99)]
        public float attackingVelocity = 1;
        private GameObject _trailParticle;

        private PersonObject _prophetObj;

        internal bool attacking;
        internal bool scalingUp;

        private List<Vector3> _suppliedPath = new List<Vector3>();
        private float _lastTime;
        private float _lastTimeAttacked;
        private GameObject _toReactivate;
        private Coroutine _cor;
        Vector3[] _vector3S;
        private OnMapObject toHighlight;
        private Action _onDroneHit;
        
        private void Start()
        {
            _prophetObj = GetComponentInParent<PersonObject>();
        }

        void Update ()
        {
            if (!attacking && _cor == null)
            {
                _cor = StartCoroutine(TestMoving());
            }
            else if (attacking)
            {
                
                if (_prophetObj != null)
                {
                    // The attack state lasts while any SmashHitAction cooldown remains on the
                    // owning person; an empty list counts as none.
                    if (_prophetObj.cooldownsList.Count == 0 || !_prophetObj.cooldownsList.Exists(x => x.forAction is SmashHitAction))
                    {
                        //we reached the drone, so reset the values for doing it again if needed 
                        GetComponentInChildren<Renderer>().enabled = true;
                        GetComponent<FollowPath>().attacking = false;
                        GetComponent<FollowPath>()._cor = null;
                    }
                }
            }
        }

        IEnumerator TestMoving(List<Vector3> ownCurve = null)
        {
            if (ownCurve == null)
                _vector3S = RecalculatePath();
            else
                _vector3S = RecalculatePath(ownCurve);

            int smoothAmount;

            // Steps per pass are nodes × |100 − velocity|, e.g. 4 nodes at 80 give 80 steps, about
            // 1.6 s at 0.02 s per step; an attack at velocity 1 takes 99 steps.
            if (ownCurve == null)
                smoothAmount = pathObject.GetComponent<iTweenPath>().nodes.Count * (Math.Abs(100-(int)velocityWhenIdle)); //velocity when idle
            else
                smoothAmount = (Math.Abs(100 - (int)attackingVelocity)); //attacking velocity

            for (int i = 1; i <= smoothAmount; i++)
            {
                _suppliedPath.Clear();

                if (ownCurve == null)
                {
                    foreach (var vec in pathObject.GetComponent<iTweenPath>().nodes)
                        _suppliedPath.Add(vec);
                }
                else
                {
                    foreach (var vec in ownCurve)
                        _suppliedPath.Add(vec);
                }
                int offset = 2;
                // Two extra slots hold phantom control points so the spline passes through the
                // first and last real nodes.
                _vector3S = new Vector3[_suppliedPath.Count + offset];
                Array.Copy(_suppliedPath.ToArray(), 0, _vector3S, 1, _suppliedPath.Count);

                // Mirrors the second node through the first: nodes (0,0,0) and (1,0,0) give
                // (-1,0,0); this needs at least two nodes.
                _vector3S[0] = _vector3S[1] + (_vector3S[1] - _vector3S[2]);
                _vector3S[_vector3S.Length - 1] = _vector3S[_vector3S.Length - 2] + (_vector3S[_vector3S.Length - 2] - _vector3S[_vector3S.Length - 3]);

                // When the first and last nodes coincide the path is a loop, so the phantom points
                // borrow the neighbours across the seam and the curve stays smooth where it joins.
                if (_vector3S[1] == _vector3S[_vector3S.Length - 2])
                {
                    Vector3[] tmpLoopSpline = new Vector3[_vector3S.Length];
                    Array.Copy(_vector3S, tmpLoopSpline, _vector3S.Length);
                    tmpLoopSpline[0] = tmpLoopSpline[tmpLoopSpline.Length - 3];
                    tmpLoopSpline[tmpLoopSpline.Length - 1] = tmpLoopSpline[2];
                    _vector3S = new Vector3[tmpLoopSpline.Length];
                    Array.Copy(tmpLoopSpline, _vector3S, tmpLoopSpline.Length);
                }


                // i runs from 1 to smoothAmount, so t reaches exactly 1 on the last step and the
                // object ends on the final node.
                float pm = (float)i / smoothAmount;
                Vector3 currPt = Interp(_vector3S, pm);

                transform.position = currPt; //Then set the position.
                // A realtime wait ignores Time.timeScale, so movement continues while game time is
                // slowed or paused.
                yield return new WaitForSecondsRealtime(0.02f);
            }

            // Only the attacking clone gets here with _toReactivate set; the callback is cleared
            // after one call before the clone destroys itself.
            if (attacking && ownCurve != null && _toReactivate != null)
            {
                if (_onDroneHit != null)
                {
                    _onDroneHit();
                    _onDroneHit = null;
                }
                Destroy(gameObject);
            }
            _cor = null;
        }

        

        internal void AttackTarget(Vector3 targetPosition, Action onDroneHit)
        {
            // Calls within half a second of the last accepted attack are ignored.
            if (Time.time - _lastTimeAttacked < 0.5f)
            {
                return;
            }
            _lastTimeAttacked = Time.time;
            if (_cor != null)
            {
                StopCoroutine(_cor);
            }
            //instantiate a new prophetcircuit
            GameObject circuitInstance = Instantiate(gameObject, transform.position, Quaternion.identity);
            // The clone is marked attacking so its own Update never starts an idle loop.
            circuitInstance.GetComponent<FollowPath>().attacking = true;
            circuitInstance.GetComponent<FollowPath>()._onDroneHit += onDroneHit;
            attacking = true;

            List<Vector3> tmpPath = new List<Vector3>();

            tmpPath.Add(transform.position);
            tmpPath.Add(targetPosition);

            // The coroutine runs on the clone, so it goes on independently of this object and ends
            // with the clone destroying itself.
            circuitInstance.GetComponent<FollowPath>().StartCoroutine(circuitInstance.GetComponent<FollowPath>().TestMoving(tmpPath));
            circuitInstance.GetComponent<FollowPath>()._toReactivate = gameObject; //the instantiated circuit must know the original circuit to make it usable again when he finish his curve

            // Hiding the renderer rather than deactivating the object keeps this Update running,
            // so it can notice when the cooldown ends.
            GetComponentInChildren<Renderer>().enabled = false;
        }

        /// <summary>
        /// Appends the path into _suppliedPath and pads it with mirrored or looped end points, the
        /// same way each step of TestMoving does.
        /// </summary>
        Vector3[] RecalculatePath(List<Vector3> ownCurve = null)
        {
            if (ownCurve == null)
            {
                foreach (var vec in pathObject.GetComponent<iTweenPath>().nodes)
                    _suppliedPath.Add(vec);
            }
            else
            {
                foreach (var vec in ownCurve)
                    _suppliedPath.Add(vec);
            }
            int offset = 2;
            Vector3[] ret = new Vector3[_suppliedPath.Count + offset];
            Array.Copy(_suppliedPath.ToArray(), 0, ret, 1, _suppliedPath.Count);

            ret[0] = ret[1]  +  (ret[1]-ret[2]);
            ret[ret.Length-1] = ret[ret.Length - 2] + (ret[ret.Length - 2] - ret[ret.Length - 3]);

            //If circuit0 makes a tight curve, this fucntion ensures the curve to be smoothly
            if (ret[1] == ret[ret.Length - 2])
            {
                Vector3[] tmpLoopSpline = new Vector3[ret.Length];
                Array.Copy(ret, tmpLoopSpline, ret.Length);
                tmpLoopSpline[0] = tmpLoopSpline[tmpLoopSpline.Length - 3];
                tmpLoopSpline[tmpLoopSpline.Length - 1] = tmpLoopSpline[2];
                ret = new Vector3[tmpLoopSpline.Length];
                Array.Copy(tmpLoopSpline, ret, tmpLoopSpline.Length);
            }

            return ret;
        }
        /// <summary>
        /// Evaluates a uniform Catmull-Rom spline over all sections at a global t from 0 to 1; with
        /// 6 points there are 3 sections, and t = 0.5 gives 1.5, so section 1 with u = 0.5.
        /// </summary>
        static Vector3 Interp(Vector3[] pts, float t)
        {
            int numSections = pts.Length - 3;
            // The Min clamp keeps t = 1 in the last section with u = 1 instead of indexing past
            // the array.
            int currPt = Mathf.Min(Mathf.FloorToInt(t * (float)numSections), numSections - 1);
            float u = t * (float)numSections - (float)currPt;

            Vector3 a = pts[currPt];
            Vector3 b = pts[currPt + 1];
            Vector3 c = pts[currPt + 2];
            Vector3 d = pts[currPt + 3];

            return .5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
        }
    }
}
