/*
 * Moves and turns a unit's transform for the steering system, smoothing both velocity and facing
 * with running weighted averages. Move turns the steering velocity into a direction at the
 * person's maximum speed and blends it into a compensated velocity. It commits a step only when
 * the target grid cell is walkable to all; otherwise it pushes the unit back past a cell edge,
 * toward its last walkable cell, or toward a nearby walkable neighbour, and kills the person if
 * none lies within four cells. Rotate reads orientations stored by the ForceLookAt,
 * ForceOrientationChange and Supreme methods, and supreme forcing wins over ordinary forcing.
 */
using System.Collections.Generic;
using Apex;
using Apex.Common;
using Apex.Steering.Components;
using Apex.WorldGeometry;
using UnityEngine;

namespace Cult
{
    public class CultDefaultMover : IMoveUnits
    {
        Transform _transform;
        PersonObject _pObj;
        int _speedId;
        private const int HowManyEnemiesToConsider = 10;

        SteerForPathComponent _steerForPathComponent;
        CultSteerForSeparation _separationComponent;
        SteerForUnitAvoidanceComponent _avoidanceComponent;
        public SteeringScanner steerScanner;

        int _enemyUnits;

        public bool forceDynamicObstacle;

		/// <summary>
		/// Running average of the requested velocity, which also drives the GUI movement vector and
		/// the IsMoving flag.
		/// </summary>
		private Vector3 _compensatedVelocity;
		/// <summary>
		/// Decaying blockage score. It is halved on every Move that has a PersonObject, raised by
		/// 128 when the next cell is blocked, and raised by a further 300 when the current cell is
		/// blocked too.
		/// </summary>
		private float _getingOnBlocedSum;
		/// <summary>
		/// Most recent cell under the unit that was walkable to all. It is the first fallback for
		/// pulling the unit out when its own cell is not walkable.
		/// </summary>
		private Cell _lastPropperCell;

		/// <summary>
		/// Scratch vector used to zero the height of the final position.
		/// </summary>
		private Vector3 _finalMovementHelper;

		public float animatorSpeed = 1f;
		/// <summary>
		/// Time of the last Move with noticeable velocity; IsMoving stays true for 0.1 s after
		/// that.
		/// </summary>
		private float lastTimeHadVelocity;
		
		/// <summary>
		/// Checked before isRotationForced in Rotate, so a supreme orientation overrides an
		/// ordinary forced one.
		/// </summary>
		internal bool isSupremeRotationForced;
        internal bool isRotationForced;
        private Vector3 _supremeForcedOrientation;
        private Vector3 _forcedOrientation;
		
        internal bool isRotationEnabled = true;
        
        /// <summary>
        /// Weight of the previous velocity in the blend. For example, previous (4,0,0) and new
        /// (0,0,5) give (16,0,5)/5 = (3.2,0,1).
        /// </summary>
        private const int VelocityCompensationModifier = 4;
        /// <summary>
        /// Not constant: Rotate overwrites it every call.
        /// </summary>
        private int RotationCompensationModifier = 10;

        private Vector3 _forcedPositionToLookAt;
        private Transform _forcedTransformToLookAt;
        
        
        /// <summary>
        /// Overshoot factor for pushing the unit out of a blocked cell, so it lands past the cell
        /// edge instead of exactly on it.
        /// </summary>
        private const float _correctorModifier = 1.3f;
        /// <summary>
        /// Caches the person and steering components from the transform. Without a PersonObject,
        /// Move only integrates the blended velocity, and Rotate and Stop do nothing to the person.
        /// </summary>
        public CultDefaultMover(Transform transform)
        {
            _transform = transform;
            _pObj = _transform.GetComponent<PersonObject>();
            if (_pObj != null)
            {
                if (_pObj.MainAnimator != null)
                {
                    _pObj.SetAnimatorSpeed(animatorSpeed);
                }
            
                _speedId = Animator.StringToHash("SpeedMod");
            }
            

            _steerForPathComponent = transform.GetComponent<SteerForPathComponent>();
            _separationComponent = transform.GetComponent<CultSteerForSeparation>();
            _avoidanceComponent = transform.GetComponent<SteerForUnitAvoidanceComponent>();
            steerScanner = transform.GetComponent<SteeringScanner>();

            
        }

        private GameMechanicsParameters.PersonStatistics _personStatistics;
        /// <summary>
        /// Fetches the person statistics once from the game flow controller, then reuses them.
        /// </summary>
        private float AngularSpeedOnForcedMovement
        {
            get
            {
                if (_personStatistics == null)
                {
                    _personStatistics = GameFlowController.i.GameMechanicsParameters.personStatistics;
                }
                return _personStatistics.angularSpeedOnForcedMovement;
            }
        }
        /// <summary>
        /// Stored as an int and cast back to the mask on each read.
        /// </summary>
        public AttributeMask EnemyUnits { get { return (AttributeMask)_enemyUnits; } set { _enemyUnits = (int)value; } }

        /// <summary>
        /// Called only from inside Move's PersonObject check, so _pObj is not null here.
        /// </summary>
        bool shouldMove()
        {
            return !_pObj.MovementCommander.IsMovementDisabled;
        }

        public void Move(Vector3 velocity, float deltaTime)
        {
			if (_pObj != null)
			{
				if (_pObj.IsDead())
				{
					return;
				}

				// Disabled movement becomes a zero request; the normalize-and-scale step below
				// keeps zero as zero.
				if (!shouldMove()) velocity = Vector3.zero;
                // Only the direction of the steering velocity is kept; any non-zero request moves
                // at full MaxSpeed.
                velocity = velocity.normalized * (float) _pObj.personStats.MaxSpeed;
                //set temporary movement vector for gui
                _pObj.MovementCommander.currentMovementVector = _compensatedVelocity.normalized *
                                                               (float) _pObj.personStats.MaxSpeed;
                //add smooth starting
                if (_compensatedVelocity.sqrMagnitude < 1f && velocity.sqrMagnitude > 1f)
                {
                    // With the average seeded this way, the blend on the next line leaves it
                    // unchanged, since (4v + v) / 5 = v. The unit therefore starts at full speed
                    // instead of ramping up.
                    _compensatedVelocity = velocity;
                }

                _compensatedVelocity = (VelocityCompensationModifier * _compensatedVelocity + velocity) /
                                      (VelocityCompensationModifier + 1);
                    // Candidate position for this frame. It is committed, corrected or discarded
                    // depending on cell walkability.
                    var nextPos = _transform.position + _compensatedVelocity * deltaTime;
                    var grid = Apex.WorldGeometry.GridManager.instance.GetGrid(nextPos);
                    bool isActIsGoodToStep = false;
                    var issueCellPosition = Vector3.zero;
                    _getingOnBlocedSum = _getingOnBlocedSum / 2f;
                    // With no grid at the candidate point, the position is left as it was this
                    // frame. Velocity and IsMoving are still updated below.
                    if (grid != null)
                    {
                        // Half a cell's width: the distance from a cell's centre to its edge along
                        // an axis.
                        var cellSize = grid.cellSize/2f;

                        var cell = grid.GetCell(nextPos);
                        var cellOfActualPosition = grid.GetCell(_transform.position);
                        if (cellOfActualPosition.IsWalkableToAll())
                        {
							_lastPropperCell = cellOfActualPosition;
                        }
                        if (cell.IsWalkableToAll())
                        {
                            isActIsGoodToStep = true;
                            //move
                        }
                        else
                        {
                            // Centre of the blocked cell, used to work out which edge to push out
                            // from.
                            issueCellPosition = cell.position;
                        }


                        if (isActIsGoodToStep)
                        {
                            _transform.position = nextPos;
                            //jest spoko
                        }
                        else
                        {
                            // Records when the unit last ran into a blocked cell.
                            _pObj.MovementCommander.onBlockedCellTime = CGC.time;
                            _getingOnBlocedSum += 128;
                            // Standing on a walkable cell: push the candidate out along its
                            // dominant horizontal offset from the blocked centre. With cell size 2
                            // (half 1) and an x offset of 0.4, it moves 1.3 × (1 − 0.4) = 0.78
                            // further, ending 1.18 from the centre and past the edge at 1.
                            if (cellOfActualPosition.IsWalkableToAll())
                            {
                                var difference = nextPos - issueCellPosition;
                                if (Mathf.Abs(difference.x) > Mathf.Abs(difference.z))
                                {
                                    _transform.position = nextPos +
                                                         new Vector3((_correctorModifier * (cellSize - Mathf.Abs(difference.x))) *
                                                             Mathf.Sign(difference.x), 0, 0);
                                }
                                else
                                {
                                    _transform.position = nextPos +
                                                         new Vector3(0, 0,
                                                             (_correctorModifier * (cellSize - Mathf.Abs(difference.z))) *
                                                             Mathf.Sign(difference.z));
                                }
                            }
                            else
                            {
	                            // Both the current and the next cell are blocked, so the unit must
	                            // be relocated rather than just nudged.
	                            _getingOnBlocedSum += 300;
	                            if (_lastPropperCell != null && _lastPropperCell.IsWalkableToAll())
	                            {
		                            // Places the unit half a cell from the last walkable cell's
		                            // centre, on the side facing its current position.
		                            _transform.position = _lastPropperCell.position + (_transform.position - _lastPropperCell.position).normalized * cellSize;
	                            }
	                            else
	                            {
		                            // Searches axis neighbours in rings 1 to 4. Each ring tries
		                            // the dominant movement direction first, then the two sideways
		                            // cells, then the cell behind; the first walkable cell wins.
		                            var difference = nextPos - _transform.position;
		                            bool success = false;
		                            for (int i = 1; i < 5; i++)
		                            {
			                            List<Cell> cellsToTestList = new List<Cell>();
			                            if (Mathf.Abs(difference.x) > Mathf.Abs(difference.z))
			                            {
				                            cellsToTestList.Add(cellOfActualPosition.GetNeighbour((int) Mathf.Sign(difference.x) * i, 0));
				                            cellsToTestList.Add(cellOfActualPosition.GetNeighbour(0, (int) Mathf.Sign(difference.z) * i));
				                            cellsToTestList.Add(cellOfActualPosition.GetNeighbour(0, -(int) Mathf.Sign(difference.z) * i));
				                            cellsToTestList.Add(cellOfActualPosition.GetNeighbour(-(int) Mathf.Sign(difference.x) * i, 0));
			                            }
			                            else
			                            {
				                            cellsToTestList.Add(cellOfActualPosition.GetNeighbour(0, (int) Mathf.Sign(difference.z) * i));
				                            cellsToTestList.Add(cellOfActualPosition.GetNeighbour((int) Mathf.Sign(difference.x) * i, 0));
				                            cellsToTestList.Add(cellOfActualPosition.GetNeighbour(-(int) Mathf.Sign(difference.x) * i, 0));
				                            cellsToTestList.Add(cellOfActualPosition.GetNeighbour(0, -(int) Mathf.Sign(difference.z) * i));
			                            }

			                            for (int j = 0; j < cellsToTestList.Count; j++)
			                            {
				                            var cellToTest = cellsToTestList[j];
				                            if (cellToTest != null && cellToTest.IsWalkableToAll())
				                            {
					                            success = true;
					                            // Lands half a cell from the chosen neighbour's
					                            // centre, toward where the unit currently is.
					                            _transform.position = cellToTest.position + (_transform.position - cellToTest.position).normalized * cellSize;
					                            break;
				                            }
			                            }

			                            if (success)
			                            {
				                            break;
			                            }
		                            }

		                            // No walkable cell along the axes within four cells: the
		                            // person is logged and killed.
		                            if (!success)
		                            {
			                            Debug.LogError($"jednostka {_pObj.name} nie może znaleźć miejsca na navmeshu. Path to initializer: {_pObj.mySpawnerName}");
			                            _pObj.Die();
		                            }
	                            }
                            }

                        }
                    }

                    // A speed above 0.1 (squared 0.01) counts as moving.
                    if (_compensatedVelocity.sqrMagnitude > 0.01f)
                    {
                        _pObj.IsMoving = true;
                        _pObj.ShowMovementPath();
                        lastTimeHadVelocity = CGC.time;
                    }
                    else
                    {
                        // The flag clears only after 0.1 s without velocity, so brief stops do not
                        // flicker the path display.
                        if (CGC.time - lastTimeHadVelocity > 0.1f)
                        {
                            _pObj.IsMoving = false;
                            _pObj.HideMovementPath();
                        }
                    
                    }
            }
			else
			{
				// Without a PersonObject there are no speed scaling, walkability checks or
				// movement flags; only the blend and the step.
				_compensatedVelocity = (VelocityCompensationModifier * _compensatedVelocity + velocity) / (VelocityCompensationModifier + 1);
				_transform.position = _transform.position + _compensatedVelocity * deltaTime;
			}
			// Every path except the dead-person return ends by pinning the unit to height zero.
			_finalMovementHelper = _transform.position;
            _finalMovementHelper.y = 0;
            _transform.position = _finalMovementHelper;
        }

        internal void EnableRotation()
        {
            isRotationEnabled = true;
        }

        internal void DisableRotation()
        {
            isRotationEnabled = false;
        }
        /// <summary>
        /// Only the target's position at the time of the call sets the direction; later motion of
        /// the target does not update it.
        /// </summary>
        public void ForceLookAt(bool forceIt, Transform toLookAt)
        {
            _forcedTransformToLookAt = toLookAt;
            ForceLookAt(forceIt, _forcedTransformToLookAt.position);
        }

        /// <summary>
        /// Each forcing call stamps the person's apexActivationTimer. Passing false clears forcing
        /// but still overwrites the stored direction.
        /// </summary>
        public void ForceLookAt(bool forceIt, Vector3 position)
        {
            _pObj.apexActivationTimer = CGC.time;
            isRotationForced = forceIt;
            _forcedOrientation = (position - _transform.position).normalized;
        }

        public void ForceOrientationChange(bool forceIt, Vector3 newRotation)
        {
            _pObj.apexActivationTimer = CGC.time;
            isRotationForced = forceIt;
            // Euler angles become a forward direction; for example, (0, 90, 0) gives +x.
            _forcedOrientation = Quaternion.Euler(newRotation)*Vector3.forward;
        }

        internal void SupremeForceLookAt(Vector3 position)
        {
            _pObj.apexActivationTimer = CGC.time;
            isSupremeRotationForced = true;
            _supremeForcedOrientation = (position - _transform.position).normalized;
        }
        internal void SupremeForceOrientationChange(Vector3 newRotation)
        {
            _pObj.apexActivationTimer = CGC.time;
            isSupremeRotationForced = true;
            _supremeForcedOrientation = Quaternion.Euler(newRotation)*Vector3.forward;
        }

        /// <summary>
        /// Clears only the flag; the stored supreme direction is kept but no longer read.
        /// </summary>
        internal void StopSupremeForcingRotation()
        {
            _pObj.apexActivationTimer = CGC.time;
            isSupremeRotationForced = false;
        }

        private Vector3 _compensatedOrientation;
        public void Rotate(Vector3 targetOrientation, float angularSpeed, float deltaTime)
        {
            
            if (_pObj != null && isRotationEnabled)
            {
                // Value at the start of the call, put back at the end when ordinary forcing is on.
                int modif = RotationCompensationModifier;
                // Either forcing mode replaces the requested orientation with its stored
                // direction.
                if (isSupremeRotationForced)
                {
                    targetOrientation = _supremeForcedOrientation;
                    angularSpeed = AngularSpeedOnForcedMovement;
                    RotationCompensationModifier = 5;

                }
                else if (isRotationForced)
                {
                    targetOrientation = _forcedOrientation;
                    angularSpeed = AngularSpeedOnForcedMovement;
                    RotationCompensationModifier = 5;

                }
                else
                {
                    RotationCompensationModifier = GameFlowController.i.GameMechanicsParameters.gameMechanics.rotationCompensationParameter;
                }
                // The blend weight used below is the game-wide rotation compensation parameter.
                RotationCompensationModifier = GameFlowController.i.GameMechanicsParameters.gameMechanics.rotationCompensationParameter;
                int corectionMod = 0;
                if (_pObj != null)
                {
                    // Near an enemy and without ordinary forcing, the old facing gets 20 more
                    // weight, so turns are slower. With a parameter of 10, the blend goes from
                    // 10:1 to 30:1.
                    if (_pObj.closeToTheEnemy && !isRotationForced)
                    {
                        corectionMod = 20;
                    }
                }
                // Weighted average of the previous facing and the target. With weight 10, a target
                // perpendicular to the old facing moves it by only 1/11 of the way each call.
                _compensatedOrientation = (_compensatedOrientation * (corectionMod + RotationCompensationModifier) + targetOrientation) / (corectionMod + RotationCompensationModifier + 1);
                // Flattened so the unit only yaws.
                _compensatedOrientation.y = 0;
                Quaternion toRotation = Quaternion.LookRotation(_compensatedOrientation);
                // The turn rate always comes from the game-wide angular speed, treated as radians
                // per second and converted to a per-frame degree step.
                angularSpeed = GameFlowController.i.GameMechanicsParameters.gameMechanics.angularSpeed;
                _pObj.ObjectToRotate.transform.rotation = Quaternion.RotateTowards(_pObj.ObjectToRotate.transform.rotation, toRotation, angularSpeed * Mathf.Rad2Deg * deltaTime);
                // When ordinary forcing is on, the field is put back to its value from the start
                // of the call.
                if (isRotationForced)
                {
                    RotationCompensationModifier = modif;
                }
                
            }
        }

        

        /// <summary>
        /// Zeroing the average lets the next Move from rest use the full-speed seeding path.
        /// </summary>
        public void Stop()
        {
			_compensatedVelocity = Vector3.zero;
            if (_pObj != null)
            {
                _pObj.MovementCommander.MarkAsStoped(true);
            }
        }
    }
}
