/*
 * Shows one of three models beside a building, chosen by which cult owns it, and plays a particle
 * effect while that building is being converted. Setting NearestBuilding moves the start and stop
 * handlers from the old building to the new one. When a conversion finishes, PickCorrectModel
 * chooses the model and the other models are hidden. The chosen model then gets its _Opacity set
 * fully on, or set to 0 and hidden if the owner is the neutral cult. MaterializeInTime fades
 * _Opacity between 0 and 2, either at once or over time in a coroutine.
 */
using System.Collections;
using UnityEngine;

namespace Cult
{
	public class AltairController : AdjustToPlayerColorHandler
	{
		private GameObject _actualModel;
		[SerializeField] private ParticleSystem _altairParticleSystem;
		private GameObject _altairToken;
		[SerializeField] private GameObject _enemyModel;
		[SerializeField] private GameObject _neutralModel;
		[SerializeField] private GameObject _playerModel;
		private Coroutine cor;
		private CultObject CultObject;
		[SerializeField] internal Transform cultSymbolPlacement;

		public override Building NearestBuilding
		{
			set
			{
				// Unsubscribing first means the old building stops driving these particles and the
				// handlers are never attached twice.
				if (_nearestBuilding != null)
				{
					_nearestBuilding.OnConversionStarted -= AltairParticleDuringConvertStart;
					_nearestBuilding.OnConversionStopped -= AltairParticleDuringConvertStop;
				}

				_nearestBuilding = value;
				if (_nearestBuilding != null)
				{
					_nearestBuilding.OnConversionStarted += AltairParticleDuringConvertStart;
					_nearestBuilding.OnConversionStopped += AltairParticleDuringConvertStop;
				}
			}
		}


		private void Awake()
		{
			// Caches the local player's cult object; its altairToken is spawned when the player
			// model is picked.
			CultObject = CGC.i.PlayersControler.localPlayer.Cult.cultObject;
			// If no neutral model is set, an empty child is created, so _actualModel always has an
			// object to show or hide.
			if (_neutralModel == null)
			{
				_neutralModel = new GameObject("Empty model object");
				_neutralModel.transform.SetParent(transform);
			}

			// All models start hidden until a conversion finishes.
			_playerModel.gameObject.SetActive(false);
			_enemyModel.gameObject.SetActive(false);
			_neutralModel.gameObject.SetActive(false);
		}


		private void AltairParticleDuringConvertStart(Cult newCult)
		{
			if (_altairParticleSystem != null)
			{
				_altairParticleSystem.Play();
			}
		}


		private void AltairParticleDuringConvertStop()
		{
			if (_altairParticleSystem != null)
			{
				_altairParticleSystem.Stop();
			}
		}


		public override void ChangeObjectDuringConvert(Cult targetCult, bool increasing = true, bool force = false)
		{
		}


		public override void ChangeObjectOnConvertFinish()
		{
			// Stops any running Materialize fade so it cannot overwrite the opacity set below.
			StopAllCoroutines();
			cor = null;
			PickCorrectModel(NearestBuilding.Cult);
			_actualModel.SetActive(true);
			if (_actualModel != _playerModel)
			{
				_playerModel.gameObject.SetActive(false);
			}

			if (_actualModel != _enemyModel)
			{
				_enemyModel.gameObject.SetActive(false);
			}

			if (_actualModel != _neutralModel)
			{
				_neutralModel.gameObject.SetActive(false);
			}

			// An owned altar gets full opacity 2; a neutral one gets 0 and is hidden.
			if (NearestBuilding.Cult != Cult.NeutralCult())
			{
				SetCutoffValueOnAllMaterials(2, _actualModel);
			}
			else
			{
				SetCutoffValueOnAllMaterials(0, _actualModel);
				_actualModel.SetActive(false);
			}
		}


		public void MaterializeInTime(float time, GameObject obj, bool dematerialize = false)
		{
			// Durations under 0.1 s skip the fade and set the end value at once: 0 when
			// dematerializing, 2 otherwise.
			if (time < 0.1f)
			{
				if (dematerialize)
				{
					SetCutoffValueOnAllMaterials(0, obj);
				}
				else
				{
					SetCutoffValueOnAllMaterials(2, obj);
				}
			}
			else
			{
				StartCoroutine(Materialize(time, dematerialize, obj));
			}
		}


		private IEnumerator Materialize(float time, bool dematerialize, GameObject obj)
		{
			float timer = 0;
			if (obj == null)
			{
				yield break;
			}

			// Opacity changes linearly with time; for example, with time 2 s and timer 0.5 s it is
			// 0.5, or 1.5 when dematerializing.
			while (timer < time)
			{
				if (dematerialize)
				{
					SetCutoffValueOnAllMaterials(2 * (1 - (timer / time)), obj);
				}
				else
				{
					SetCutoffValueOnAllMaterials(2 * (timer / time), obj);
				}

				timer += Time.deltaTime;
				yield return new WaitForSeconds(Time.deltaTime);
			}

			if (dematerialize)
			{
				// A finished dematerialize hides the object.
				obj.SetActive(false);
			}

			cor = null;
		}


		private void SetCutoffValueOnAllMaterials(float value, GameObject obj)
		{
			// Only the Renderer on obj itself is changed; renderers on its children keep their
			// values.
			var rend = obj.GetComponent<Renderer>();
			if (rend != null)
			{
				foreach (var material in rend.materials)
				{
					material.SetFloat("_Opacity", value);
				}
			}
		}


		private void PickCorrectModel(Cult cult)
		{
			// The local player's cult also gets its altair token, placed as a child at the origin
			// of cultSymbolPlacement.
			if (cult == CGC.i.PlayersControler.localPlayer.Cult)
			{
				_actualModel = _playerModel;
				if (CultObject.altairToken != null && cultSymbolPlacement != null)
				{
					_altairToken = Instantiate(CultObject.altairToken, cultSymbolPlacement.transform.position,
						Quaternion.identity);
					_altairToken.transform.SetParent(cultSymbolPlacement);
					_altairToken.transform.localPosition = Vector3.zero;
				}
			}
			else if (cult != Cult.NeutralCult())
			{
				// Any other cult that is not neutral uses the enemy model.
				_actualModel = _enemyModel;
			}
			else
			{
				_actualModel = _neutralModel;
			}
		}
	}
}
