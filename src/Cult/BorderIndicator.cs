/*
 * Keeps an off-screen icon at the screen edge that points toward a followed map object or
 * transform. ShowIndicator creates the icon once under the UI's off-screen indicators parent and
 * picks its sprite and color by Type. For quests or the local player's own objects, it also
 * positions the icon and starts a coroutine that re-runs InternalUpdate every 0.01 s. CustomUpdate
 * runs the same check while the indicator is shown. InternalUpdate hides the icon while the target
 * is visible and otherwise calls SetPosition, which projects the target and clamps it to a
 * rectangle inside the screen. Danger indicators hide themselves after 5 seconds.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
	public class BorderIndicator : MonoBehaviour
	{
		[SerializeField]
		private float _offsetPercent;
		[SerializeField]
		private bool _enableRotation;
		[SerializeField]
		private float _borderOffset = 12f;

		public Vector3 baseRotation = new Vector3(0f, -90f, 0f);
		public Vector3 baseScale = new Vector3(1f, 1f, 1f);
		private Type _type;
		private Sprite _icon;

		private OnMapObject _followedObject;
		/// <summary>
		/// Used only when the followed GameObject has no OnMapObject on itself or on its children.
		/// </summary>
		private Transform _followedObjectFailsafeTransform;
		private Image _indicator;
		private Camera _camera;
		private Coroutine _updateCoroutine;
		private Coroutine _hidingCoroutine;
		/// <summary>
		/// Set once ShowIndicator has run and cleared when the Danger timeout hides the icon;
		/// CustomUpdate only acts while it is true.
		/// </summary>
		private bool _indicatorShown;
		/// <summary>
		/// Cleared by SetActive(false), which stops InternalUpdate from showing the icon again.
		/// </summary>
		private bool _shouldBeVisible = true;

		private bool isVisible;

		private ColorCoding ColorCoding => CGC.i.colorCoding;
		/// <summary>
		/// Looked up from CGC.i.mainCamera on first use, and again whenever the cached camera is
		/// null.
		/// </summary>
		private Camera Camera
		{
			get
			{
				if (_camera == null)
				{
					_camera = CGC.i.mainCamera;
				}

				return _camera;
			}
			set => _camera = value;
		}
		public OnMapObject FollowedObject => _followedObject;

		protected void Awake()
		{
			_followedObject = GetComponent<OnMapObject>();
		}
		/// <summary>
		/// When the drone camera object is active, this GameObject switches itself off.
		/// isActiveAndEnabled is then false, so ShowIndicator does nothing.
		/// </summary>
		protected void OnEnable()
		{
			if (CGC.i.KeyShortcutsManager != null)
			{
				if (CGC.i.KeyShortcutsManager.droneCamera == null)
				{
					Debug.LogError("Drone camera nie ustawiona w keyshorcutsmanager!");
				}
				else if (CGC.i.KeyShortcutsManager.droneCamera.activeSelf)
				{
					gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Looks for OnMapObject on the object, then on its children. If neither has one, the
		/// object's own transform is followed instead.
		/// </summary>
		internal void ShowIndicator(Type type, GameObject followedGameObject)
		{
			_followedObject = followedGameObject.GetComponent<OnMapObject>();

			if (_followedObject == null)
			{
				_followedObject = followedGameObject.GetComponentInChildren<OnMapObject>();

				if (_followedObject == null)
				{
					_followedObjectFailsafeTransform = followedGameObject.transform;
				}
			}

			ShowIndicator(type);
		}
		internal void ShowIndicator(Type type, OnMapObject followed)
		{
			_followedObject = followed;
			ShowIndicator(type);
		}
		/// <summary>
		/// Only runs while this component is active. The icon Image is instantiated the first time
		/// and reused after that.
		/// </summary>
		public void ShowIndicator(Type type)
		{
			if (isActiveAndEnabled)
			{
				if (_indicator == null)
				{
					_indicator = Instantiate(GameFlowController.i.PrefabsManager.UI.borderIndicator, CGC.i.uiController.offScreenIndicators);
				}

				_type = type;

				switch (_type)
				{
					case Type.Danger:
						_icon = GameFlowController.i.PrefabsManager.Sprites.damageBorderIndicator;
						_indicator.color = ColorCoding.ui.unitAttacked;

						// A new Danger call stops the old timer, so the 5 second countdown
						// restarts from the latest call.
						if (_hidingCoroutine != null) StopCoroutine(_hidingCoroutine);
						_hidingCoroutine = StartCoroutine(HideMeAfter(5f));
						break;
					case Type.Unit:
						_icon = GameFlowController.i.PrefabsManager.Sprites.unitBorderIndicator;
						_indicator.color = ColorCoding.ui.unitSelected;
						break;
					case Type.Quest:
						_icon = GameFlowController.i.PrefabsManager.Sprites.questBorderIndicator;
						_indicator.color = ColorCoding.ui.secondaryColor;
						break;
				}

				_indicator.sprite = _icon;
				_indicator.transform.localScale = baseScale;


				// Positioning and the update coroutine only start for quests or for objects of the
				// local player's cult. For other cases, only the icon and color change here.
				if (_type == Type.Quest || (_followedObject != null && _followedObject.Cult == CGC.i.PlayersControler.localPlayer.Cult))
				{
					SetPosition();
					
					if (_updateCoroutine != null) StopCoroutine(_updateCoroutine);
					_updateCoroutine = StartCoroutine(UpdateMe());
				}

				_indicatorShown = true;
			}
		}
		/// <summary>
		/// The icon is hidden when the target projects inside the screen and in front of the
		/// camera. Otherwise the offset from the screen center is taken, and flipped when the
		/// target is behind the camera. Here cos and sin equal the sine and cosine of that offset's
		/// direction, so m is its slope y/x. The point is placed on the top or bottom edge of the
		/// inset rectangle, moved to the left or right edge if it overshoots, and the icon is
		/// rotated to match.
		/// </summary>
		private void SetPosition()
		{
			if (Camera != null)
			{
				Vector3 screenPos = Camera.WorldToScreenPoint(_followedObject != null ? _followedObject.transform.position : _followedObjectFailsafeTransform.position);
				Vector3 screenSize = new Vector2(Screen.width, Screen.height);

				if (screenPos.z > 0f &&
				    screenPos.x > 0f &&
				    screenPos.x < screenSize.x &&
				    screenPos.y > 0f &&
				    screenPos.y < screenSize.y)
				{
					_indicator.gameObject.SetActive(false);
					return;
				}

				Vector3 center = new Vector3(screenSize.x / 2f, screenSize.y / 2f, 0f);

				screenPos -= center;

				if (screenPos.z < 0)
				{
					screenPos *= -1f;
				}

				float angle = Mathf.Atan2(screenPos.y, screenPos.x);
				angle -= (90f * Mathf.Deg2Rad);

				float cos = Mathf.Cos(angle);
				float sin = -Mathf.Sin(angle);
				float m = cos / sin;

				Vector3 screenBounds = center * (1f - _offsetPercent);

				screenPos = cos > 0 ? new Vector3(screenBounds.y / m, screenBounds.y, 0f) : new Vector3(-screenBounds.y / m, -screenBounds.y, 0f);

				_indicator.transform.localRotation = cos > 0 ? Quaternion.Euler(0f, 0f, 180) : Quaternion.identity;

				// Example on a 1920x1080 screen with _offsetPercent 0.1. The bounds are (864,
				// 486). An offset of (1000, 500) has m 0.5 and first lands at (972, 486). That
				// overshoots 864, so it becomes (864, 432) with a 90 degree rotation, and it ends
				// at (1824, 972) after the center is added back.
				if (screenPos.x > screenBounds.x)
				{
					screenPos = new Vector3(screenBounds.x, screenBounds.x * m, 0f);
					_indicator.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
				}
				else if (screenPos.x < -screenBounds.x)
				{
					screenPos = new Vector3(-screenBounds.x, -screenBounds.x * m, 0f);
					_indicator.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
				}

				screenPos += center;

				// The final clamp keeps the icon at least _borderOffset pixels inside every screen
				// edge.
				_indicator.transform.position = new Vector3(Mathf.Clamp(screenPos.x, _borderOffset, screenSize.x - _borderOffset), 
				                                            Mathf.Clamp(screenPos.y, _borderOffset, screenSize.y - _borderOffset), 
				                                            0f);
			}
		}
		/// <summary>
		/// Loops until stopped. It is replaced on each ShowIndicator and stopped by the Danger
		/// timeout.
		/// </summary>
		private IEnumerator UpdateMe()
		{
			while (true)
			{
				InternalUpdate();
				yield return new WaitForSeconds(0.01f);
			}
		}
		/// <summary>
		/// Hides the icon while the followed object is visible (for any of the three types), or for
		/// Unit indicators whose object is not selected. It shows and repositions the icon while
		/// the object is not visible. Without an OnMapObject, the failsafe transform is tested in
		/// viewport space, where visible means x and y within 0..1 and in front of the camera.
		/// </summary>
		private void InternalUpdate()
		{
			if (_shouldBeVisible && !GameFlowController.duringGameExit)
			{
				if (_followedObject != null)
				{
					if ((_followedObject.IsVisible && (_type == Type.Danger || _type == Type.Unit || _type == Type.Quest)) ||
						(_type == Type.Unit && !_followedObject.isSelected))
					{
						_indicator.gameObject.SetActive(false);
					}
					else if (!_followedObject.IsVisible)
					{
						_indicator.gameObject.SetActive(true);
						this.SetPosition();
					}
				}
				else if (Camera != null)
				{
					Vector3 screenPos = Camera.WorldToViewportPoint(_followedObjectFailsafeTransform.position);
					isVisible = screenPos.x >= 0f && screenPos.y >= 0f && screenPos.x <= 1f && screenPos.y <= 1f &&
								screenPos.z > 0f;

					if (isVisible)
					{
						_indicator.gameObject.SetActive(false);
					}
					else
					{
						_indicator.gameObject.SetActive(true);
						this.SetPosition();
					}
				}
			}
		}
		/// <summary>
		/// Besides hiding the icon, this clears _indicatorShown and stops the update coroutine, so
		/// neither path shows it again until the next ShowIndicator.
		/// </summary>
		private IEnumerator HideMeAfter(float delay)
		{
			yield return new WaitForSeconds(delay);
			_indicator.gameObject.SetActive(false);
			_hidingCoroutine = null;
			_indicatorShown = false;
			if (_updateCoroutine != null) StopCoroutine(_updateCoroutine);
		}
		/// <summary>
		/// The icon lives under a UI parent, not under this object, so it is destroyed explicitly
		/// here.
		/// </summary>
		private void OnDestroy()
		{
			if (_indicator != null) Destroy(_indicator.gameObject);
		}
		
		public void CustomUpdate()
		{
			if (_indicatorShown)
			{
				InternalUpdate();
			}
		}
		/// <summary>
		/// Does nothing before the icon exists, so calling it before the first ShowIndicator leaves
		/// _shouldBeVisible unchanged.
		/// </summary>
		public void SetActive(bool enable)
		{
			if (_indicator != null)
			{
				_indicator.gameObject.SetActive(enable);
				this._shouldBeVisible = enable;
			}
		}
		public enum Type
		{
			Danger,
			Quest,
			Unit
		}
	}
}
