/*
 * Slides an army object in a straight line, over a set number of seconds, from where it stands at
 * activation to a target point. Its child animators switch to walking while it moves and to idle
 * when it arrives. activate captures both endpoints and the animators and sets the started flag.
 * Update then advances a timer every frame until the interpolation reaches the end.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Cult
{
    public class MoveArmyJob : Job
    {
        [SerializeField]
        private GameObject _armyObject;
        [SerializeField]
        private GameObject _targetPoint;

        /// <summary>
        /// Duration in seconds; the timer divided by this value gives the interpolation factor.
        /// </summary>
        [SerializeField]
        private float _inTime;
        
        private Vector3 _startingPosition;
        private Vector3 _endingPosition;

        private float _timer;

        private List<Animator> _animators;

        public override void activate()
        {
            base.activate();

            if (_armyObject != null && _targetPoint != null)
            {
                _startingPosition = _armyObject.transform.position;
                _endingPosition = _targetPoint.transform.position;

                // The move is armed only when both the army and the target point are set.
                _jobStarted = true;

                _animators = _armyObject.GetComponentsInChildren<Animator>().ToList();

                ActivateWalkingAnimation();
            }
        }

        private void Update()
        {
            if (_jobStarted)
            {
                _timer += Time.deltaTime;

                // Example: with _inTime 4, after 2 seconds lerp is 0.5 and the army is halfway.
                // Vector3.Lerp clamps values above 1 to the end point.
                float lerp = _timer / _inTime;
                _armyObject.transform.position = Vector3.Lerp(_startingPosition, _endingPosition, lerp);

                if(lerp >= 1)
                {
                    _jobStarted = false;
                    DeactivateWalkingAnimation();
                }
            }
        }

        private void ActivateWalkingAnimation()
        {
            foreach (var animator in _animators)
            {
                animator.SetBool("Move", true);
            }
        }
        
        private void DeactivateWalkingAnimation()
        {
            foreach (var animator in _animators)
            {
                animator.SetBool("Move", false);
                animator.SetBool("Idle", true);
            }
        }
    }
}
