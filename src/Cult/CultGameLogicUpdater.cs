/*
 * Per-frame driver that forwards Unity's FixedUpdate, Update and LateUpdate to the camera and to
 * the persons and map objects held by the PersonManager on the same GameObject. A game-mechanics
 * flag decides whether the camera advances in FixedUpdate with the fixed unscaled step or in
 * Update with the per-frame unscaled step. Each call sits in its own try/catch, so one exception
 * is logged without stopping the rest of the loop. All three callbacks return at once while the
 * game is exiting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
	public class CultGameLogicUpdater : MonoBehaviour
	{
		private PersonManager _personManager;

		private MouseCamera _mouseCamera;

		private CGC _cgc;

		/// <summary>
		/// Caches CGC.i on first access and fetches it again whenever the cached reference is null
		/// or a destroyed Unity object.
		/// </summary>
		public CGC Cgc
		{
			get
			{
				if ((UnityEngine.Object)(object)_cgc == (UnityEngine.Object)null)
				{
					_cgc = CGC.i;
				}
				return _cgc;
			}
		}

		private void Start()
		{
			// PersonManager must sit on the same GameObject; it is fetched once here and used by
			// every update callback.
			_personManager = ((Component)this).GetComponent<PersonManager>();
		}

		private void FixedUpdate()
		{
			if (GameFlowController.duringGameExit)
			{
				return;
			}
			// Unscaled time keeps the camera moving even when the game time scale is changed.
			if (GameFlowController.i.GameMechanicsParameters.gameMechanics.useFixedUpdateCamera)
			{
				try
				{
					if ((UnityEngine.Object)Cgc.mouseCamera != (UnityEngine.Object)null)
					{
						Cgc.mouseCamera.CustomUpdate(Time.fixedUnscaledDeltaTime);
					}
				}
				catch (Exception exception)
				{
					Debug.LogException(exception);
				}
			}
			List<PersonObject> persons = _personManager.Persons;
			// Backward iteration keeps the indices that remain valid if an update removes the
			// current entry.
			for (int personIndex = persons.Count - 1; personIndex >= 0; personIndex--)
			{
				try
				{
					// Disabled persons are skipped but stay in the list.
					if (persons[personIndex].enabled)
					{
						persons[personIndex].CustomFixedUpdate();
					}
				}
				catch (Exception exception)
				{
					Debug.LogException(exception);
				}
			}
		}

		private void Update()
		{
			if (GameFlowController.duringGameExit)
			{
				return;
			}
			if (!GameFlowController.i.GameMechanicsParameters.gameMechanics.useFixedUpdateCamera)
			{
				try
				{
					if ((UnityEngine.Object)Cgc.mouseCamera != (UnityEngine.Object)null)
					{
						Cgc.mouseCamera.CustomUpdate(Time.unscaledDeltaTime);
					}
				}
				catch (Exception exception)
				{
					Debug.LogException(exception);
				}
			}
			List<OnMapObject> onMapObjects = _personManager.OnMapObjects;
			for (int objectIndex = onMapObjects.Count - 1; objectIndex >= 0; objectIndex--)
			{
				try
				{
					// An object updates only when it is both flagged for updates and enabled.
					if (onMapObjects[objectIndex].shouldBeUpdated && onMapObjects[objectIndex].enabled)
					{
						onMapObjects[objectIndex].CustomUpdate();
					}
				}
				catch (Exception exception)
				{
					Debug.LogException(exception);
				}
			}
			// The manager's own update runs after every map object has updated this frame.
			_personManager.CustomUpdate();
		}

		private void LateUpdate()
		{
			if (GameFlowController.duringGameExit)
			{
				return;
			}
			List<PersonObject> persons = _personManager.Persons;
			// Same backward, per-person guarded loop as FixedUpdate, for late updates.
			for (int personIndex = persons.Count - 1; personIndex >= 0; personIndex--)
			{
				try
				{
					if (persons[personIndex].enabled)
					{
						persons[personIndex].CustomLateUpdate();
					}
				}
				catch (Exception exception)
				{
					Debug.LogException(exception);
				}
			}
		}
	}
}
