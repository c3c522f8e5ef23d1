/*
 * Ends the tutorial when the units to select reach a sphere of the given radius around objectPos,
 * then switches on an optional trigger. With needAny off every unit must be inside; with needAny
 * on, one unit inside is enough.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
	public class GoToPositionTutorialJob : TutorialJob
	{
		[Required]
		public Transform objectPos;
		public float radius;
		public bool needAny;

		[SerializeField]
		private Trigger triggerToActivate;

		private void OnDrawGizmosSelected()
		{
			if (objectPos != null)
			{
				Gizmos.color = Color.yellow;
				Gizmos.DrawWireSphere(objectPos.transform.position, radius);
			}
		}

		public override void activate()
		{
			base.activate();
			if (objectPos != null)
			{
				SpawnAndInitializePointers(objectPos, objectPos);
			}
		}

		protected override void CheckIfTutorialDone()
		{
			bool result = true;

			// A unit outside the radius sets false and skips the needAny check. With needAny set,
			// the first unit that is not outside (a null one included) ends the loop with true. An
			// empty list leaves result true.
			foreach (OnMapObject unit in unitsToSelect)
			{
				if (unit != null && objectPos != null)
				{
					if ((unit.transform.position - objectPos.transform.position).magnitude > radius)
					{
						result = false;
						continue;
					}
				}

				if (needAny)
				{
					result = true;
					break;
				}
			}
			
			if (result)
			{
				FinishTutorial();
				if (triggerToActivate != null)
				{
					triggerToActivate.gameObject.SetActive(true);
				}
			}
		}

		public override void Save(ES3File writter)
		{
			base.Save(writter);
		}

		public override void Load(ES3File reader)
		{
			base.Load(reader);
		}
	}
}
