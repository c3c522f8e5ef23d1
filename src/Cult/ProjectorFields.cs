/*
 * Runs a conversion area around a building that grows or shrinks. ChangeSizeOverTime sets the
 * target cult, the direction and the duration, and rescales the timer so that a run continues from
 * the current size. Update then moves the timer forward and turns it into actualSize, which lies
 * between 0 and magnitude; magnitude is measured in Awake, so Awake must run first. Update passes
 * a lerped size to the projector and the scaled objects. ChangeObjects hands each color-adjustable
 * object of myBuilding to the run once the edge reaches it. The effect hides when the size hits
 * its end or the building's converted value has not changed recently.
 */
namespace Cult
{
    using System.Collections.Generic;
    using UnityEngine;

    public class ProjectorFields : MonoBehaviour
    {
        [HideInInspector] public GameObject ScalableObject;
        public GameObject sphereParticle;
        public GameObject sparksParticle;
        public GameObject endingObject;
        /// <summary>
        /// Looked up with GetComponent on first access and cached after that.
        /// </summary>
        internal Projector projector
        {
            get {
                if (_mainProjector == null) {
                    _mainProjector = GetComponent<Projector>();
                    }

                return _mainProjector;
            }
        }
        public float projectorSizeDoTestowania;
        /// <summary>
        /// The setter clamps to [0, magnitude]; with magnitude 10, a value of 12 becomes 10 and -1
        /// becomes 0. CanChange relies on the size reaching these exact bounds.
        /// </summary>
        private float actualSize
        {
            get => _actualSize;
            set
            {
                if (value < 0)
                {
                    _actualSize = 0;
                }
                else if (value > magnitude)
                {
                    _actualSize = magnitude;
                }
                else
                {
                    _actualSize = value;
                }
            }
        }

        internal float projectorSize
        {
            get
            {
                return _projectorSize;
            }

            // Sets increasing by comparing the new value to the previous one, even when the value
            // is NaN. A NaN value changes no scale or projector size.
            set
            {
                if (value - _projectorSize > 0) {
                    increasing = true;
                }
                else {
                    increasing = false;
                }
                if (!float.IsNaN(value))
                {
                    // ScalableObject must be assigned, because it is used here without a null
                    // check.
                    ScalableObject.transform.localScale = value * Vector3.one;
                    if (sparksParticle != null)
                    {
                        sparksParticle.transform.localScale = value * Vector3.one;
                    }

                    if (sphereParticle)
                    {
                        sphereParticle.transform.localScale = value * Vector3.one;
                    }

                    projector.orthographicSize = value;
                    _projectorSize = value;
                }

            }

        }

        public float remainingTime
        {
            get
            {
                return _remainingTime;
            }
        }

        /// <summary>
        /// The direction of the current run. The projectorSize setter also writes it, so Update
        /// restores it after setting the size.
        /// </summary>
        internal bool increasing = false;
        /// <summary>
        /// The full radius, which is the distance to endingObject.
        /// </summary>
        private float magnitude;
        private float timer;
        /// <summary>
        /// The length of a whole run from 0 to magnitude, scaled so that the part still left takes
        /// the requested time.
        /// </summary>
        private float timeToEnd;

        internal Cult actualTargetCult;

        internal Building myBuilding;
        private PersonObject converter;
        private Projector _mainProjector;
        internal bool executingInPlayMode = false;
        private bool initialized;

        private float _actualSize;
        private float _projectorSize;
        private float _remainingTime;
        public float interpolationStep = 0.05f;

        /// <summary>
        /// Measures magnitude and hides the effect until a conversion starts. endingObject must be
        /// assigned.
        /// </summary>
        private void Awake()
        {
            executingInPlayMode = true;
            magnitude = (gameObject.transform.position - endingObject.gameObject.transform.position).magnitude;
            initialized = true;
            SetObjectsEnabled(false);
        }

        public void ChangeSizeOverTime(float time, Cult targetCult, PersonObject converter, bool decrease)
        {
            // A repeat request for the same cult in the running direction returns early so the
            // timer is not reset.
            if (targetCult == actualTargetCult && decrease != increasing && shouldChange)
            { return; }

            actualTargetCult = targetCult;
            increasing = decrease == false;
            timeToEnd = time;
            this.converter = converter;

            if (increasing)
            {
                // A full-size area starts again from 0 when asked to grow.
                if (actualSize >= magnitude)
                {
                    actualSize = 0;
                }

                // With magnitude 10, actualSize 4 and time 3: timeToEnd = 3 / 0.6 = 5 and timer =
                // 0.4 × 5 = 2, so 3 seconds remain.
                timeToEnd /= (1 - actualSize / magnitude);
                timer = actualSize / magnitude * timeToEnd;
            }
            else
            {
                // A size or magnitude of zero would divide by zero below, so a length of 1 is used
                // instead.
                if (actualSize == 0 || magnitude == 0)
                {
                    timeToEnd = 1;
                }
                else
                {
                    timeToEnd /= actualSize / magnitude;
                }

                if (magnitude == 0)
                {
                    timer = 0;
                }
                else
                {
                    // With magnitude 10, actualSize 4 and time 2: timeToEnd = 2 / 0.4 = 5 and
                    // timer = 0.6 × 5 = 3, so 2 seconds remain. At size 0 the timer equals
                    // timeToEnd, and CanChange stops the run on the next frame.
                    timer = (magnitude - actualSize) / magnitude * timeToEnd;
                }
            }

            // A copy, so that ChangeObjects can remove finished entries without changing the
            // building's list.
            leftToChange = new List<AdjustToPlayerColorHandler>(myBuilding.colorAdjustableObjects);
            SetObjectsEnabled(true);
            shouldChange = true;
        }

        private List<AdjustToPlayerColorHandler> leftToChange = new List<AdjustToPlayerColorHandler>();
        private bool shouldChange;
        public void Update()
        {
            if (shouldChange)
            {
                if (CanChange())
                {
                    timer += Time.deltaTime;
                    _remainingTime = timeToEnd - timer;
                    // Stops when the building's converted value has not changed within 1.5 times
                    // the converter's AttackTime, or within 2 in any case. For AttackTime 1 that
                    // window is 1.5. The rest of this frame still runs.
                    if ((converter != null && CGC.time - myBuilding.lastTimeChangedConvertedValue > converter.personStats.AttackTime * 1.5f) || CGC.time - myBuilding.lastTimeChangedConvertedValue > 2)
                    {
                        SetObjectsEnabled(false);
                        shouldChange = false;
                        actualTargetCult = null;
                    }

                    if (increasing)
                    {
                        // Example: timer 2, timeToEnd 5, magnitude 10 gives a size of 4.
                        actualSize = timer / timeToEnd * magnitude;
                    }
                    else
                    {
                        actualSize = magnitude - timer / timeToEnd * magnitude;
                    }

                    bool wasIncreasing = increasing;
                    // The 0.01 floor keeps the projector from reaching zero size. For magnitude 10
                    // and size 4, the result is 0.01 + 0.4 × 9.99 ≈ 4.006.
                    projectorSize = Mathf.Lerp(0.01f, magnitude, actualSize / magnitude);
                    increasing = wasIncreasing;
                    
                    ChangeObjects();
                }
                else
                {
                    shouldChange = false;
                    SetObjectsEnabled(false);
                }
            }
        }


        /// <summary>
        /// Switches ScalableObject, the projector component and every direct child together.
        /// </summary>
        internal void SetObjectsEnabled(bool enable)
        {
            if (ScalableObject != null)
            {
                ScalableObject.SetActive(enable);
            }

            if(projector != null)
            {
                projector.enabled = enable;
            }

            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(enable);
            }
        }


        /// <summary>
        /// Shrinking needs a size in (0, magnitude] and growing needs one in [0, magnitude). When
        /// the clamped size reaches the far bound, this returns false and Update hides the effect.
        /// </summary>
        private bool CanChange()
        {
            return (actualSize > 0 && actualSize <= magnitude && increasing == false) || (actualSize >= 0 && actualSize < magnitude && increasing == true);
        }

        private void ChangeObjects()
        {
            for (int i = 0; i < leftToChange.Count; i++)
            {
                if (leftToChange[i] != null)
                {
                    // Sets the object's height to 0, then compares that point against the
                    // building's position.
                    Vector3 reducedHeightObject = new Vector3(leftToChange[i].transform.position.x, 0, leftToChange[i].transform.position.z);

                    // A growing area takes objects within the radius. A shrinking area takes
                    // objects at or beyond it. Each object is handled at most once per run.
                    if ( (increasing == true && (reducedHeightObject - myBuilding.transform.position).magnitude <= actualSize)
                        ||
                        (increasing == false && (reducedHeightObject - myBuilding.transform.position).magnitude >= actualSize) )
                    {
                        leftToChange[i].remainingTime = remainingTime;
                        leftToChange[i].increasing = increasing;
                        leftToChange[i].ChangeObjectDuringConvert(actualTargetCult, increasing, false);
                        // Removing inside the forward loop shifts the next entry into index i,
                        // so i is stepped back to visit it in this pass.
                        leftToChange.Remove(leftToChange[i]);
                        i--;
                        
                    }
                }
            }
        }
	}
}
