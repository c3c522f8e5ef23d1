/*
 * Drives a top-down strategy camera from an externally called CustomUpdate. First it forces a
 * zoom-out when blocking geometry is within 2 units, then it handles the speed hotkeys. After that
 * it runs edge, key and middle-drag panning, gliding zoom and right-drag rotation, but only when
 * the network scene is ready and the camera is active, unpaused and not squad-selecting. Start
 * waits for the network scene before it records the defaults that RevertCameraToDefault restores,
 * and panning is clamped only after SetCameraLimitings has run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using NodeCanvas.Framework;
using Sirenix.OdinInspector;
using UnityEngine;
using Component = UnityEngine.Component;
using Cult.LevelBuilding;

// ReSharper disable ArrangeObjectCreationWhenTypeNotEvident

#pragma warning disable 1591

namespace Cult {
	using I2.Loc;
	public class MouseCamera : MonoBehaviour, ISavable {
		public GameObject blackFogOfWarPlane;

		/// <summary>
		/// Seconds of CGC.time that the right button must be held before drag-rotation starts; with
		/// 0, rotation starts on the next update after the press.
		/// </summary>
		public float rightClickRotationInterval = 0f;
		public bool rotating;
		public bool test = false;
        public GameObject centerOfTrapez;

		/// <summary>
		/// These flags are cleared at the start of each active CustomUpdate and report what changed
		/// during that update.
		/// </summary>
		public bool positionChanged = false;
		public bool zoomChanged = false;
		public bool rotationChanged = false;
		/// <summary>
		/// Position at the end of the last CustomUpdate; a mismatch at the start of the next update
		/// means something else moved the camera.
		/// </summary>
		public Vector3 lastCameraPostion;
		public bool cameraDeactivated;

		public bool rotateMapImg = false;
		public bool rotatePointers = false;
		public float additionalRotation = 0f;
		public bool allowCameraRotation = true;

		Vector3 _defaultCameraPosition;
		Quaternion _defaultCameraRotation;
		Vector3 _defaultCameraScale;
		/// <summary>
		/// Right-drag state: the cursor point when rotation began, the time at which rotation may
		/// begin, and whether the button is held.
		/// </summary>
		Vector3 _rightClickPoint = Vector3.zero;
		float _rightClickRotationTimer = 0f;
		bool _holding = false;
		bool _clickPointWasSet = false;

		float _screenMoveSpeedMin = 0f;
		public float _screenMoveSpeedMax = 100f;
		public float _acceleration = 400f;
		float _zoomSpeed = 0.5f;
		float _zoomStep = 0.05f;
		float _screenMoveSpeed = 1;
		float _freeCameraSpeed = 8;
		/// <summary>
		/// Maps linearly to height, where 0 is cameraZoomClose and 1 is cameraZoomFar; it is
		/// clamped to [0,1] on every zoom.
		/// </summary>
		float _zoomPosition = 1f; //1 - totaly on top, 0 - totaly on bottom

		/// <summary>
		/// Extra height and pitch added near the closest zoom. They are removed before the next
		/// target is computed, so they do not stack.
		/// </summary>
		float _cameraZoomCurrentSittingOffset = 0f;
		float _cameraZoomCurrentSittingAngleOffset = 0f;
		/// <summary>
		/// Zoom motion still to apply, used up gradually at _zoomCameraSpeed units and
		/// _zoomAngleSpeed degrees per second.
		/// </summary>
		Vector3 _zoomPositionOffsetLeft = Vector3.zero;
		float _zoomAngleOffsetLeft = 0f;
		float _zoomCameraSpeed = 50f;
		float _zoomAngleSpeed = 30f;
		int _mouseMoveFullScreen = 0;
		bool _wasHeld = false;

		public float rotationSpeed = 90;


		bool _freeCameraRotatingByKeys = false;

		Vector2 _smoothV;

		public float cameraCollisionRadius = 5f;

		Vector2 _mouseLook;

		/// <summary>
		/// Floor point grabbed when a middle-drag begins, stored at the tracked camera height.
		/// </summary>
		public Vector3 referencePosition = new Vector3(0, 0, 0);
		Vector3 _oldPosition;
		Quaternion _oldRotation;
		bool _cursorDeactivated = false;

		/// <summary>
		/// Tracked camera position. Its height is used for drag reference points, and RotateAround
		/// casts its ray from it.
		/// </summary>
		Vector3 _newCameraPostion;
		Vector3 _velocity;
		float _mouseScrollModif = 6f;
		float _myTime;
		bool _shouldRecalculateReferencePoint = true;
		bool _zoomInitialized;
		Collider[] _buildingColliders = new Collider[1];

		GameMechanicsParameters.CameraParameters _cameraParameters;
		GameMechanicsParameters.CameraParameters CameraParameters {
			get {
				if (_cameraParameters == null) {
					_cameraParameters = GameFlowController.i.GameMechanicsParameters.cameraParameters;
				}

				return _cameraParameters;
			}
		}

		UserSettings.Shortcuts _shortcuts;
		public UserSettings.Shortcuts Shortcuts {
			get {
				if (_shortcuts == null) {
					_shortcuts = GameFlowController.i.userSettings.shortcuts;
				}
				return _shortcuts;
			}
		}

		/// <summary>
		/// Returns 10 pixels when edge scrolling is on. The value -1 makes every edge test fail;
		/// for example, y &lt;= -1 never holds for an on-screen cursor.
		/// </summary>
		float MouseMoveBorder {
			get {
				return UserSettings.cameraEdgeScroll ? 10 : -1;
			}
		}

		Camera _myCamera;

		UserSettings _userSettings;

		public UserSettings UserSettings {
			get {
				if (_userSettings == null) {
					_userSettings = GameFlowController.i.userSettings;
				}
				return _userSettings;
			}
		}
		internal bool squadSelecting = false;
		float _cameraLimitXMax;
		float _cameraLimitXMin;
		float _cameraLimitZMax;
		float _cameraLimitZMin;
		[ReadOnly]
		[SerializeField]
		float _deltaTimeRaw;
		/// <summary>
		/// The frame time is clamped to [0.001, _maxDeltaTime], so a 0.5 s hitch moves the camera
		/// as far as 0.1 s would.
		/// </summary>
		[ReadOnly]
		[SerializeField]
		float _deltaTime;
		[SerializeField]
		float _maxDeltaTime = 0.1f;
		/// <summary>
		/// Stays false until SetCameraLimitings runs; while false, ClampCameraPosition returns
		/// positions unchanged.
		/// </summary>
		[ReadOnly]
		[SerializeField]
		bool _cameraLimitationsDefined = false;


        internal void Awake() {
			transform.position = new Vector3(transform.position.x, CameraParameters.cameraZoomStart, transform.position.z);
			_newCameraPostion = transform.position;
			if (blackFogOfWarPlane) {
				blackFogOfWarPlane.SetActive(true);
			}
		}



		void OnEnable() {
			CGC.i.mouseCamera = this;
		}

		/// <summary>
		/// Unless test is set, places the camera cameraStartingDistance back along its own forward
		/// from the floor point at the main camera's view centre. Defaults are recorded only once
		/// NetworkSceneLauncher.AllReady is true; before that they hold default values.
		/// </summary>
		internal IEnumerator Start() {
			if (Screen.fullScreen) {
				Cursor.lockState = CursorLockMode.Confined;
			}

			var cam = CGC.i.PersonManager.MainCam.transform;
			if (!test && Physics.Raycast(cam.position, cam.forward, out var hit, 5000, GameFlowController.i.GameMechanicsParameters.layers.floor)) {
				transform.position = hit.point - transform.forward * GameFlowController.i.GameMechanicsParameters.distances.cameraStartingDistance;
				_newCameraPostion = transform.position;
			}

			while (!CGC.i.NetworkSceneLauncher.AllReady) {
				yield return new WaitForEndOfFrame();
			}

			_defaultCameraPosition = transform.position;
			_defaultCameraRotation = transform.rotation;
			_defaultCameraScale = transform.localScale;


			yield return null;
		}



		internal void CustomUpdate(float deltaTime) {

			// Outside cutscenes, anything on the blocking or special-building layers within 2
			// units triggers a fake scroll-out. This zoom's glide uses _deltaTime from the
			// previous update, because the clamp below comes later.
			var bdc = Physics.OverlapSphereNonAlloc(transform.position,2,_buildingColliders, GameFlowController.i.GameMechanicsParameters.layers.blockingLayers | GameFlowController.i.GameMechanicsParameters.layers.specialBuildings);

			if (!CutsceneController.instance.duringCutscene && bdc > 0)
			{
				ExecuteZoom(-1f);
			}
			AdjustCameraSpeed();

			if (CGC.i != null && CGC.i.NetworkSceneLauncher != null && CGC.i.NetworkSceneLauncher.AllReady && !cameraDeactivated) {

				// The target is rebased when the camera was moved outside this method since the
				// last update.
				if (lastCameraPostion != transform.position) {
					_newCameraPostion = transform.position;
				}
				if (!CGC.i.StoryControler.timePaused) {
					
					if (_cursorDeactivated) {
						transform.position = _oldPosition;
						ChangeMinimapRotation(_oldRotation, true);
						_cursorDeactivated = false;
					}
				


					if (!squadSelecting) {

						// recalculation of CameraMovement and MouseRotation
						positionChanged = false;
						rotationChanged = false;
						zoomChanged = false;
						_deltaTimeRaw = deltaTime;
						_deltaTime = Mathf.Clamp(deltaTime, 0.001f, _maxDeltaTime);
						
						_myTime = CGC.time;

						if (!GameFlowController.i.GameMechanicsParameters.NoMouseCamera) {
							var translation = CalculateMoveTranslation();
							transform.position = ClampCameraPosition(translation);
						}
						if (GameFlowController.i.GameMechanicsParameters.gameMechanics.allowCameraZoom) {
							ExecuteZoom();
						}

						if (GameFlowController.i.GameMechanicsParameters.gameMechanics.allowCameraRotations &&
						    GameFlowController.i.GameMechanicsParameters.gameMechanics.rightMouseButtonCameraRotation) {
							// Returns true only on the release frame after a drag-rotation.
							// Returning early leaves lastCameraPostion unchanged, so any move made
							// during this update counts as an outside move next time.
							if (ExecuteRotation()) {
								return;
							}
						}
						lastCameraPostion = transform.position;
					}
				}
			}
		}

		/// <summary>
		/// Each key press changes pan and rotation speed by 5. rotationSpeed cannot drop below 5,
		/// and the reset key restores 100 and 90.
		/// </summary>
		void AdjustCameraSpeed() {
			if (GameFlowController.i.userSettings.shortcuts.increaseCameraSpeed.GetKeyDown()) {
				_screenMoveSpeedMax += 5;
				rotationSpeed += 5;
			}

			if (GameFlowController.i.userSettings.shortcuts.decreaseCameraSpeed.GetKeyDown()) {
				_screenMoveSpeedMax -= 5;
				if (_screenMoveSpeedMax <= 0) {
					_screenMoveSpeed = 0;
				}

				rotationSpeed -= 5;
				if (rotationSpeed < 5) {
					rotationSpeed = 5;
				}
			}

			if (GameFlowController.i.userSettings.shortcuts.resetCameraSpeed.GetKeyDown()) {
				_screenMoveSpeedMax = 100f;
				rotationSpeed = 90;
			}
		}

		/// <summary>
		/// Keyboard or edge input speeds the pan up; for example, 400 * 0.02 s adds 8 per update
		/// and reaches 100 after about 13 updates. With no input, speed falls at the same rate down
		/// to _screenMoveSpeedMin. The summed direction is normalized, so diagonal moves are no
		/// faster.
		/// </summary>
		Vector3 CalculateMoveTranslation() {
			var pos = transform.position;
			Vector3 where = WhichDirectionShouldIGo();
			if (where != Vector3.zero) {
				_screenMoveSpeed += _acceleration * _deltaTime;
				if (_screenMoveSpeed > _screenMoveSpeedMax) {
					_screenMoveSpeed = _screenMoveSpeedMax;
				}

				if (_screenMoveSpeed > float.Epsilon) {
					
					_velocity = where.normalized * (_screenMoveSpeed * UserSettings.mouseEdgeScrollingSpeed);
					var translation = (transform.position + _velocity * _deltaTime);
					pos = translation;
				}
				
			} else {
				_screenMoveSpeed -= _acceleration * _deltaTime;
				if (_screenMoveSpeed < _screenMoveSpeedMin) {
					_screenMoveSpeed = _screenMoveSpeedMin;
				}
			}
			// Middle-drag: the layer-9 point under the cursor on the first held frame is stored.
			// Each frame after that, the camera shifts by the stored point minus the point now
			// under the cursor, which keeps the grabbed spot under the cursor. If the raycast
			// misses, newPosition stays at the stored point and the camera does not move.
			if (Input.GetMouseButton(2)) {
				Vector3 newPosition = referencePosition;
				Ray ray = CGC.i.mainCamera.ScreenPointToRay(Input.mousePosition);
				if (_shouldRecalculateReferencePoint) {
					if (Physics.Raycast(ray, out RaycastHit referenceHit, 300, 1 << 9)) {
						referencePosition =
							new Vector3(referenceHit.point.x, _newCameraPostion.y, referenceHit.point.z);
					}
					_shouldRecalculateReferencePoint = false;
				}
				if (Physics.Raycast(ray, out RaycastHit cursorHit, 300, 1 << 9)) {
					newPosition = new Vector3(cursorHit.point.x, _newCameraPostion.y, cursorHit.point.z);
				}
				Vector3 diffVector = referencePosition - newPosition;
				var calcedPos = transform.position + diffVector;
				diffVector = calcedPos - transform.position;
				if (diffVector.magnitude > float.Epsilon) {
					positionChanged = true;
					pos += diffVector;
				}
			}
			if (Input.GetMouseButtonUp(2)) {
				_shouldRecalculateReferencePoint = true;
			}
			return pos;
		}



		/// <summary>
		/// When limits are defined, the height is also pinned to the current y, so only the x and z
		/// of the input count, clamped to the limiter rectangle.
		/// </summary>
		internal Vector3 ClampCameraPosition(Vector3 translation) {
			Vector3 newCameraTranslation = translation;
			if (_cameraLimitationsDefined) {
				newCameraTranslation.y = transform.position.y;
				newCameraTranslation.x = Mathf.Clamp(translation.x, _cameraLimitXMin, _cameraLimitXMax);
				newCameraTranslation.z = Mathf.Clamp(translation.z, _cameraLimitZMin, _cameraLimitZMax);
			}
			return newCameraTranslation;
		}

		/// <summary>
		/// A press records the time and sets _holding; once that time passes, rotation starts and
		/// the cursor point is fixed. While the button is held, the horizontal offset from that
		/// point works like a joystick: for example, 270 px on a 1080 px-high screen gives 0.5, and
		/// times rotationSpeed 90 and 0.02 s that is 0.9 degrees per update. Offsets within 0.5 px
		/// are ignored.
		/// </summary>
		bool ExecuteRotation() {
			if (_rightClickRotationTimer < _myTime && _holding) {
				rotating = true;
				rotationChanged = true;
				if (!_clickPointWasSet) {
					_clickPointWasSet = true;
					_rightClickPoint = UnityEngine.Input.mousePosition;
				}
			}

			if (UnityEngine.Input.GetMouseButton(1) &&
				!rotating && !_holding) {
				_rightClickRotationTimer = (rightClickRotationInterval + _myTime);
				_holding = true;
			}

			if (UnityEngine.Input.GetMouseButton(1) &&
				 rotating) {
				_wasHeld = true;
				Vector3 mousePostion = UnityEngine.Input.mousePosition;

				Vector3 diffVector = new Vector3(_rightClickPoint.x - mousePostion.x, 0, 0);
				if (Mathf.Abs(diffVector.x) > 0.5f) {
					RotateCamera(diffVector.x / CGC.i.mainCamera.scaledPixelHeight * 2f, _deltaTime);
				}
			}

			if (UnityEngine.Input.GetMouseButtonUp(1)) {
				_clickPointWasSet = false;
				_holding = false;
			}

			if (UnityEngine.Input.GetMouseButtonUp(1) && rotating) {
				rotating = false;
				if (_wasHeld) {
					_wasHeld = false;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Keys take priority over the wheel, and only one input source counts per update; fakeZoom
		/// replaces the wheel value only when it is below -0.1. Plus or minus move _zoomPosition by
		/// 0.5 per second, and one wheel notch moves it by 0.05.
		/// </summary>
		void ExecuteZoom(float fakeZoom = 0) {
			float lowest = CameraParameters.cameraZoomClose;
			float highest = CameraParameters.cameraZoomFar;
			float lastZoomPos = _zoomPosition;
			float zoom = Input.GetAxis("Mouse ScrollWheel");

			if (fakeZoom < -0.1f) {
				zoom = fakeZoom;
			}
			if (Input.GetKey(KeyCode.Plus) | Input.GetKey(KeyCode.Equals)) {
				_zoomPosition -= _zoomSpeed * _deltaTime;
			} else if (Input.GetKey(KeyCode.Minus)) {
				_zoomPosition += _zoomSpeed * _deltaTime;
			} else if (zoom > 0) {
				_zoomPosition -= _zoomStep;
			} else if (zoom < 0) {
				_zoomPosition += _zoomStep;
			}

			if (_zoomPosition > 1) {
				_zoomPosition = 1f;
			}

			if (_zoomPosition < 0) {
				_zoomPosition = 0f;
			}

			if (_zoomPosition != (lastZoomPos)) {

				// The first change replaces _zoomPosition with the current height's fraction; for
				// example, height 60 with close 20 and far 100 gives 0.5.
				if (!_zoomInitialized) {
					float zoomHeightSpread = highest - lowest;
					_zoomPosition = (transform.position.y - CameraParameters.cameraZoomClose) / zoomHeightSpread;
					_zoomInitialized = true;
				}
				zoomChanged = true;

				Vector3 oldCameraRotation = transform.rotation.eulerAngles;

				// Starts from the pose the camera will reach once pending motion completes, minus
				// the sitting offsets, so repeated zooms do not compound.
				Vector3 calculatedPosition = transform.position + _zoomPositionOffsetLeft;
				float calculatedAngles = oldCameraRotation.x + _zoomAngleOffsetLeft;

				calculatedAngles -= _cameraZoomCurrentSittingAngleOffset;
				calculatedPosition -= new Vector3(0f, _cameraZoomCurrentSittingOffset, 0f);

				// Moving along forward below keeps this centre point on the view axis.
				Plane horizontalPlane = new(Vector3.up, Vector3.zero);
				Ray cameraRay = new(calculatedPosition, transform.forward);
				horizontalPlane.Raycast(cameraRay, out float cameraRayDistanceFromHorPlane);
				Vector3 centralPointOnScreen = cameraRay.GetPoint(cameraRayDistanceFromHorPlane);


				float distanceToCamera = Vector3.Distance(centralPointOnScreen, calculatedPosition); //distance to middle of screen in units [m]

				float baseYposition = _zoomPosition * (highest - lowest) + lowest; //baseYposition is height that bases just on zoom

				// Distance along forward that reaches the target height; for example, y 80, target
				// 60 and forward.y -0.5 give 40 units.
				float newCameraYPositionCalculatedBasedOnDistanceToCamera =
					(baseYposition - calculatedPosition.y) / transform.forward.y;

				calculatedPosition += transform.forward * newCameraYPositionCalculatedBasedOnDistanceToCamera;


				// Sitting blends in below onWhatPercentageCameraStartsSitting. For example, at 20
				// percent, zoom 0.1 gives 0.5 here, so the sitting weight is 0.5; zoom 0.2 or more
				// gives no sitting.
				float forHowPreciselyChangeAngle = _zoomPosition / (CameraParameters.onWhatPercentageCameraStartsSitting / 100f);
				if (forHowPreciselyChangeAngle < 0) {
					forHowPreciselyChangeAngle = 0;
				}

				if (forHowPreciselyChangeAngle > 1) {
					forHowPreciselyChangeAngle = 1;
				}

				float forHowPreciselyChangeSitting = 1f - forHowPreciselyChangeAngle;


				// Height moves toward the midpoint of the centre point's height and
				// cameraZoomClose by the sitting weight, and pitch receives that same weight of
				// maxAngleChangeInCameraSitting.
				float sittingMixed = Mathf.Lerp(calculatedPosition.y, (centralPointOnScreen.y + lowest) / 2,
					forHowPreciselyChangeSitting);

				_cameraZoomCurrentSittingOffset = sittingMixed - calculatedPosition.y;

				calculatedPosition = calculatedPosition + new Vector3(0f, _cameraZoomCurrentSittingOffset, 0f);

				_cameraZoomCurrentSittingAngleOffset = CameraParameters.maxAngleChangeInCameraSitting * forHowPreciselyChangeSitting;


				oldCameraRotation = transform.rotation.eulerAngles;
				calculatedAngles += _cameraZoomCurrentSittingAngleOffset;

				// The remaining deltas are stored instead of applied at once; the glide below
				// applies them.
				_zoomPositionOffsetLeft = calculatedPosition - transform.position;
				_zoomAngleOffsetLeft = calculatedAngles - oldCameraRotation.x;
			}


			// Runs every update, even without input, moving at most _zoomCameraSpeed * deltaTime
			// (for example, 1 unit at 0.02 s) and snapping the final remainder into place.
			if (_zoomPositionOffsetLeft != Vector3.zero) {
				float amountOfSpeed = _zoomCameraSpeed * _deltaTime;
				if (amountOfSpeed >= _zoomPositionOffsetLeft.magnitude) {
					transform.position += _zoomPositionOffsetLeft;
					_zoomPositionOffsetLeft = Vector3.zero;
				} else {
					Vector3 addedTransform = _zoomPositionOffsetLeft.normalized * amountOfSpeed;
					transform.position += addedTransform;
					_zoomPositionOffsetLeft -= addedTransform;
				}
			}

			// Pitch glides the same way at _zoomAngleSpeed degrees per second, keeping yaw and
			// roll.
			if (_zoomAngleOffsetLeft != 0f) {
				Vector3 oldCameraRotation = transform.rotation.eulerAngles;
				float amountOfSpeed = _zoomAngleSpeed * _deltaTime;
				if (amountOfSpeed >= Mathf.Abs(_zoomAngleOffsetLeft)) {
					transform.eulerAngles = new Vector3(oldCameraRotation.x + _zoomAngleOffsetLeft, oldCameraRotation.y, oldCameraRotation.z);
					_zoomAngleOffsetLeft = 0f;
				} else {
					float addedRotation = _zoomAngleOffsetLeft > 0 ? amountOfSpeed : -amountOfSpeed;
					transform.eulerAngles = new Vector3(oldCameraRotation.x + addedRotation, oldCameraRotation.y, oldCameraRotation.z);
					_zoomAngleOffsetLeft -= addedRotation;
				}
			}

		}
		/// <summary>
		/// Rotates the camera around the floor point it looks at. For connection with Unity Editor events.
		/// </summary>
		public void RotateAround(float yValue) {
			// If the raycast misses, the camera is left unchanged and a warning is logged.
			if (Physics.Raycast(_newCameraPostion, transform.forward, out var hit, 5000, GameFlowController.i.GameMechanicsParameters.layers.floor)) {
				transform.RotateAround(hit.point, Vector3.up, yValue);
			} else {
				Debug.LogWarning("Cannot raycast the rotation point!");
			}
		}
		/// <summary>
		/// Just rotates the camera around. Not center point, 
		/// </summary>
		public void SimpleRotate(float yValue) {
			// Sets yaw as an absolute value, keeping pitch and roll; a value of 0 is ignored.
			if (yValue != 0) {
				Vector3 newRot = new Vector3(transform.eulerAngles.x, yValue, transform.eulerAngles.z);
				transform.eulerAngles = newRot;
			}
		}
		Vector3 WhichDirectionShouldIGo() {
			Vector3 pos = Vector3.zero;

			if (ShouldMoveLeft()) {
				pos -= transform.right;
			}
			if (ShouldMoveRight()) {
				pos += transform.right;
			}
			if (ShouldMoveDown()) {
				pos -= transform.forward;
			}
			if (ShouldMoveUp()) {
				pos += transform.forward;
			}

			return pos;
		}

		/// <summary>
		/// Mouse coordinates start at the bottom-left. For example, on a 1080 px-high screen with a
		/// 10 px border, y from 1070 to 1080 moves the camera up; the keys work regardless of the
		/// cursor.
		/// </summary>
		bool ShouldMoveUp() =>
			Screen.height + _mouseMoveFullScreen >= Input.mousePosition.y && Input.mousePosition.y >=
			Screen.height - MouseMoveBorder
			|| Shortcuts.moveCameraUp.GetKey()
			|| Input.GetKey(KeyCode.UpArrow);

		bool ShouldMoveDown() =>
			-_mouseMoveFullScreen <= Input.mousePosition.y && Input.mousePosition.y <= MouseMoveBorder
			|| Shortcuts.moveCameraDown.GetKey()
			|| Input.GetKey(KeyCode.DownArrow);

		bool ShouldMoveRight() =>
			Screen.width + _mouseMoveFullScreen >= Input.mousePosition.x && Input.mousePosition.x >=
			Screen.width - MouseMoveBorder
			|| Shortcuts.moveCameraRight.GetKey()
			|| Input.GetKey(KeyCode.RightArrow);

		bool ShouldMoveLeft() =>
			-_mouseMoveFullScreen <= Input.mousePosition.x && Input.mousePosition.x <= MouseMoveBorder
			|| Shortcuts.moveCameraLeft.GetKey()
			|| Input.GetKey(KeyCode.LeftArrow);

		/// <summary>
		/// Sphere-casts along the path to cameraNewPos on the camera collider layers, returning the
		/// average hit normal and the point of the last hit.
		/// </summary>
		Vector3 GetCollisionNormal(Vector3 cameraPos, Vector3 cameraNewPos, out Vector3 hitPoint) {
			Vector3 diffVect = cameraNewPos - cameraPos;
			float distance = diffVect.magnitude;
			Ray ray = new Ray(cameraPos, diffVect / distance);
			RaycastHit[] hitsFound = Physics.SphereCastAll(ray, cameraCollisionRadius, distance, GameFlowController.i.GameMechanicsParameters.layers.cameraCollider);
			Vector3 normalFound = Vector3.zero;
			hitPoint = Vector3.zero;
			foreach (RaycastHit hit in hitsFound) {
				normalFound += hit.normal;
				hitPoint = hit.point;
			}
			return normalFound / hitsFound.Length;
		}
		/// <summary>
		/// Rotating mouse camera using Q and E keys. Positive value rotates to right.
		/// </summary>
		public void RotateCamera(float rotateFactor, float deltaTime) {
			// Pivots around the floor point at the main camera's view centre; when the drone
			// camera is active, that camera is rotated instead. If the raycast misses, nothing
			// rotates, but rotationChanged is still set.
			var cam = CGC.i.PersonManager.MainCam.transform;
			rotationChanged = true;
			if (Physics.Raycast(cam.position, cam.forward, out RaycastHit hit, 5000, GameFlowController.i.GameMechanicsParameters.layers.floor)) {
				Transform rotatedTransform = transform;
				if (CGC.i.KeyShortcutsManager.droneCamera.activeSelf) {
					rotatedTransform = CGC.i.KeyShortcutsManager.droneCamera.transform;
				}
				rotatedTransform.RotateAround(hit.point, new Vector3(0f, 1f, 0f), rotateFactor * rotationSpeed * deltaTime);
				if (CGC.i.PersonManager != null) {
					CGC.i.PersonManager.AllPeopleLookAtCamera();
				}
			}
		}

		/// <summary>
		/// Restores only the height, keeping x and z, along with the rotation, scale and
		/// post-processing profile.
		/// </summary>
		public void RevertCameraToDefault() {
			transform.position = new Vector3(transform.position.x, _defaultCameraPosition.y, transform.position.z);
			ChangeMinimapRotation(_defaultCameraRotation);
			transform.localScale = _defaultCameraScale;
			GetComponent<PostProcessingManager>().RevertToDefaultProfile();
		}


		/// <summary>
		/// Always sets the camera rotation. When enabled, the minimap image and pointer render then
		/// take the new yaw on their z axis, with the image offset by additionalRotation.
		/// </summary>
		private void ChangeMinimapRotation(Quaternion newRotation, bool changeMinimap = true) {
			transform.rotation = newRotation;
			if (changeMinimap) {
				if (rotateMapImg) {
					(CGC.i.MapControler.MapImage).transform.localRotation = Quaternion.Euler(
						(CGC.i.MapControler.MapImage).transform.localRotation.x,
						(CGC.i.MapControler.MapImage).transform.localRotation.y,
						newRotation.eulerAngles.y+additionalRotation);
				}

				if (rotatePointers) {
					CGC.i.MapControler.pointersRender.transform.localRotation = Quaternion.Euler(
						CGC.i.MapControler.pointersRender.transform.localRotation.x,
						CGC.i.MapControler.pointersRender.transform.localRotation.y,
						newRotation.eulerAngles.y);
				}
			}
		}




		public string SavingID {
			get {
				return "MouseCamera";
			}
			set {}
		}

		public List<string> PrimitiveFields {
			get;
		}

		public void Save(ES3File writter) {
			writter.Save("mouseCameraTransform", transform);
			SaveGameManager.Instance.SavePrimitiveData(writter, this);
		}

		/// <summary>
		/// Applies only the position and rotation of the saved transform, then loads the primitive
		/// data.
		/// </summary>
		public void Load(ES3File reader) {
			var savedTransform = reader.Load<Transform>("mouseCameraTransform");
			transform.position = savedTransform.position;
			transform.rotation = savedTransform.rotation;
			SaveGameManager.Instance.LoadPrimitiveData(reader, this);
		}


		/// <summary>
		/// The bounds are the extreme x and z of the limiters' positions; an empty list makes
		/// LINQ's Max throw InvalidOperationException.
		/// </summary>
		public void SetCameraLimitings(List<GameObject> limiters) {
			_cameraLimitXMax = limiters.Max(x => x.transform.position.x);
			_cameraLimitZMax = limiters.Max(x => x.transform.position.z);
			_cameraLimitXMin = limiters.Min(x => x.transform.position.x);
			_cameraLimitZMin = limiters.Min(x => x.transform.position.z);
			_cameraLimitationsDefined = true;
		}



		/// <summary>
		/// Tan(90 + pitch) is negative for a downward pitch, so fix moves the camera back along its
		/// flattened forward. For example, pitch 45 at height 50 gives tan 135 = -1, which means 50
		/// units back times minimapOffsetMultiplier. The height is kept and the result is clamped.
		/// </summary>
		public void CenterOnWorldPosition(Vector3 worldPosition) {
			Transform transform = base.transform;
			Vector3 cameraRotation = transform.rotation.eulerAngles;
			float cameraTiltRad = (90 + cameraRotation.x) * Mathf.Deg2Rad;
			Vector3 forward = transform.forward;
			forward.y = 0;
			float distanceFromPointInCenter = Mathf.Tan(cameraTiltRad) * transform.position.y;
			Vector3 fix = distanceFromPointInCenter * CameraParameters.minimapOffsetMultiplier * forward.normalized;
			Vector3 newPosition = worldPosition + fix;
			newPosition.y = transform.position.y;
			transform.position = ClampCameraPosition(newPosition);
		}
	}
}
