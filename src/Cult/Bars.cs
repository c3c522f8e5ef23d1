/*
 * Base for a group of bars that hovers over a map object and follows it on screen. Initialize ties
 * the group to its owner. It registers with the person manager for per-frame updates and
 * subscribes to bars-mode changes, owner death, resurrection, hover and the owner's destruction,
 * and it appends every matching unsubscribe to OnDestroyEvent. Subclasses call base.Initialize
 * first, then add their own bars to _bars and append each bar's teardown Action to the same event.
 * Teardown runs from SelfDestroy or from Unity's OnDestroy, so the hooks are released however the
 * object goes away.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
	public abstract class Bars<TOwner> : MonoBehaviour, IUpdateable where TOwner : OnMapObject
	{
		[SerializeField]
		private UIObjectFollowCamera _uiFollow;

		/// <summary>
		/// Set by Initialize; it must be set before any of the event handlers below can run.
		/// </summary>
		protected TOwner _owner;
		protected List<BarBase> _bars = new List<BarBase>();
		private GameMechanicsParameters.BarsSettings _barsSettings;
		private PersonManager _personManager;
		private RectTransform _uiFollowTransform;

		protected event Action OnDestroyEvent;
		
		/// <summary>
		/// Read from the game mechanics parameters on first access and cached after that.
		/// </summary>
		protected GameMechanicsParameters.BarsSettings BarsSettings
		{
			get
			{
				if (_barsSettings == null)
				{
					_barsSettings = GameFlowController.i.GameMechanicsParameters.barsSettings;
				}

				return _barsSettings;
			}
		}
		protected PersonManager PersonManager
		{
			get
			{
				if (_personManager == null)	_personManager = CGC.i.PersonManager;
				
				return _personManager;
			}
		}
		/// <summary>
		/// True when at least one bar is visible. An empty list gives false, which makes
		/// CustomUpdate do nothing.
		/// </summary>
		private bool IsVisible
		{
			get
			{
				foreach (var bar in _bars)
				{
					if (bar.IsVisible)
					{
						return true;
					}
				}

				return false;
			}
		}
		protected RectTransform FollowTransform
		{
			get
			{
				if (_uiFollowTransform == null)
				{
					_uiFollowTransform = _uiFollow.GetComponent<RectTransform>();
				}

				return _uiFollowTransform;
			}
		}

		internal virtual void Initialize(TOwner owner)
		{
			_owner = owner;

			PersonManager.AddUpdateable(this);
			OnDestroyEvent += () => PersonManager.RemoveUpdateable(this);

			PersonManager.OnBarsModeChanged += this.UpdateBarsVisibility;
			OnDestroyEvent += () => PersonManager.OnBarsModeChanged -= this.UpdateBarsVisibility;

			// RegisterOnDeath and the two hover registrations return an Action, which is run on
			// teardown to undo that registration.
			OnDestroyEvent += _owner.RegisterOnDeath(OnOwnersDeath);
			_owner.OnResurrect += EnableAllBars;
			OnDestroyEvent += () => _owner.OnResurrect -= EnableAllBars;

			OnDestroyEvent += _owner.RegisterOnHover(ShowBarsOnHover);
			OnDestroyEvent += _owner.RegisterOnHoverExit(HideBarsOnHoverExit);

			_owner.OnDestroyEvent += SelfDestroy;
			OnDestroyEvent += () => _owner.OnDestroyEvent -= SelfDestroy;
			
			_uiFollow.Followed = _owner.transform;
		}

		/// <summary>
		/// Runs on a bars-mode change. For a living owner it refreshes the follow position, and
		/// every bar recomputes its visibility and value. A dead owner is left as it is. A
		/// destroyed owner makes this group destroy itself.
		/// </summary>
		private void UpdateBarsVisibility()
		{
			if (_owner != null)
			{
				if (!_owner.IsDead())
				{
					_uiFollow.UpdateScreenPosition();

					foreach (BarBase bar in _bars)
					{
						bar.ForceUpdateVisibility();
						bar.UpdateBar();
					}
				}
			}
			else if (gameObject != null)
			{
				Destroy(gameObject);
			}
		}

		private void OnOwnersDeath(OnMapObject onMapObject)
		{
			foreach (BarBase bar in _bars)
			{
				bar.Disable();
			}

			// Bars are disabled first, so a group that is kept after death stays hidden until
			// EnableAllBars runs on resurrection.
			if (_owner.ShouldCleanAfterDeath())
			{
				SelfDestroy();
			}
		}
		
		private void SelfDestroy()
		{
			InvokeDestroyEvent();
			Destroy(gameObject);
		}
		private void InvokeDestroyEvent()
		{
			if (OnDestroyEvent != null)
			{
				OnDestroyEvent();
			}
		}

		private void EnableAllBars()
		{
			foreach (BarBase bar in _bars)
			{
				bar.TryEnable();
			}
		}
		/// <summary>
		/// Hover only toggles bars in Intervals mode with showBarsOnHover set; in any other mode,
		/// hovering changes nothing here.
		/// </summary>
		private void ShowBarsOnHover()
		{
			if (PersonManager.BarsMode == EBarsMode.Intervals &&
			    BarsSettings.showBarsOnHover)
			{
				EnableAllBars();
			}
		}
		private void HideBarsOnHoverExit()
		{
			if (PersonManager.BarsMode == EBarsMode.Intervals &&
			    BarsSettings.showBarsOnHover)
			{
				DisableAllBars();
			}
		}
		private void DisableAllBars()
		{
			foreach (BarBase bar in _bars)
			{
				bar.TryDisable();
			}
		}

		/// <summary>
		/// Called each update by the person manager. The follow position and the bars only update
		/// while at least one bar is visible.
		/// </summary>
		public void CustomUpdate()
		{
			if (IsVisible)
			{
				_uiFollow.CustomUpdate();

				foreach (BarBase bar in _bars)
				{
					bar.UpdateMe();
				}
			}
		}

		/// <summary>
		/// Runs teardown when the object is destroyed by something other than SelfDestroy, so
		/// handlers on the owner and the manager are still removed.
		/// </summary>
		private void OnDestroy()
		{
			InvokeDestroyEvent();
		}
	}
}
