/*
 * A hover tooltip that creates a large description prefab after a delay and destroys it on exit,
 * on disable or after afterTimeHide. Start looks for a DogmaItem among the parents and, if there
 * is none, looks up a DogmaDescriptor for dogmaType. It then adds an EventTrigger wired to the
 * enter and exit handlers. The delayed show starts only when shouldShow is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;




namespace Cult
{
	public class DescriptorBig : MonoBehaviour
	{
		public float offsetY = 35f;

		public float offsetX = 5f;

		public string description;

		private GameObject descriptionObject;

		private Camera mainCamera;

		private Transform parent;

		public float afterTime;

		public float afterTimeHide;

		public bool shouldShow;

		public Transform customParent;

		public Dogma.PossibleDogmas dogmaType;

		private DogmaItem myDogma;

		private DogmaDescriptor dogmaDescriptor;

		public Vector3 mousepos;

		private bool activated;

		private Vector3 lastPosition;

		private Coroutine cor;

		private void Start()
		{
			myDogma = GetComponentInParent<DogmaItem>();
			if (myDogma == null)
			{
				dogmaDescriptor = GameFlowController.i.PrefabsManager.dogmaDescriptors.FindByType(dogmaType);
			}
			if (customParent)
			{
				parent = customParent;
			}
			else
			{
				parent = CGC.i.uiController.descriptors;
			}
			mainCamera = CGC.i.mainCamera;
			base.gameObject.AddComponent<EventTrigger>();
			EventTrigger eventTrigger = GetComponent<EventTrigger>();
			EventTrigger.Entry entry1 = new EventTrigger.Entry();
			entry1.eventID = EventTriggerType.PointerEnter;
			entry1.callback.AddListener(delegate (BaseEventData eventData)
			{
				OnMouseEnterTrigger();
			});
			eventTrigger.triggers.Add(entry1);
			EventTrigger.Entry entry2 = new EventTrigger.Entry();
			entry2.eventID = EventTriggerType.PointerExit;
			entry2.callback.AddListener(delegate (BaseEventData eventData)
			{
				OnMouseExitTrigger();
			});
			eventTrigger.triggers.Add(entry2);
		}

		private IEnumerator InstantianteAfterTime()
		{
			yield return new WaitForSeconds(afterTime);
			CreateDescription();
		}

		public void CreateDescription(bool spawnOnMyPosition = false)
		{
			// The prefab is instantiated only when no instance exists; an existing one is just
			// reactivated and keeps its old position.
			if (descriptionObject == null)
			{
				descriptionObject = Object.Instantiate(GameFlowController.i.PrefabsManager.UI.descriptorBig, parent);
				if (spawnOnMyPosition)
				{
					descriptionObject.transform.position = base.transform.position;
				}
				else if (Screen.height - Input.mousePosition.y > (float)(Screen.height / 2))
				{
					descriptionObject.transform.position = Input.mousePosition + new Vector3(offsetX, offsetY);
				}
				else
				{
					descriptionObject.transform.position = Input.mousePosition + new Vector3(offsetX, -offsetY);
				}
			}
			else
			{
				descriptionObject.SetActive(value: true);
			}
			activated = true;
			if (afterTimeHide != 0f)
			{
				StartCoroutine(HideDescriptionCoroutine());
			}
		}

		private void OnDisable()
		{
			if (descriptionObject != null)
			{
				Object.Destroy(descriptionObject);
			}
		}

		private IEnumerator HideDescriptionCoroutine()
		{
			yield return new WaitForSeconds(afterTimeHide);
			if (descriptionObject != null)
			{
				Object.Destroy(descriptionObject);
			}
			descriptionObject = null;
		}

		public void OnMouseEnterTrigger()
		{
			if (shouldShow)
			{
				// Started by name, and the handle is kept so HideDescription can stop a pending
				// show.
				cor = StartCoroutine("InstantianteAfterTime");
			}
		}

		public void OnMouseExitTrigger()
		{
			HideDescription();
		}

		public void HideDescription()
		{
			activated = false;
			if (descriptionObject != null)
			{
				Object.Destroy(descriptionObject);
			}
			// Clearing the field lets the next show instantiate a fresh prefab.
			descriptionObject = null;
			if (cor != null)
			{
				StopCoroutine(cor);
			}
		}
	}
}
