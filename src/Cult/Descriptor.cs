/*
 * A hover tooltip for a UI element. Start picks the parent and, if the element's EventTrigger has
 * no entries yet, wires pointer enter and exit to this component. Entering starts a coroutine that
 * waits afterTime seconds and then shows either the customDescription object or a shared tooltip
 * instance, which it positions and fills with translated text. A non-zero afterTimeHide hides the
 * tooltip again after that delay. Leaving hides it and stops a pending show coroutine, and
 * disabling the component hides both tooltip objects.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;




namespace Cult
{
	public class Descriptor : MonoBehaviour
	{
		public enum DescriptionType
		{
			Default,
			Money,
			Faith,
			People
		}

		public float offsetY = 35f;

		public float offsetX = 5f;

		public string description;

		public float afterTime;

		public float afterTimeHide;

		public GameObject customDescription;

		public Transform customParent;

		public bool spawnOnMyPosition = true;

		public DescriptionType type;

		private Transform _parent;

		private GameObject _descriptionObject;

		public Vector3 mousepos;

		private bool activated;

		private Vector3 lastPosition;

		private Coroutine TimedActivationCor;

		/// <summary>
		/// Every read creates the tooltip prefab under _parent when none exists yet, so any member
		/// that touches this property, including the hide paths, can instantiate it.
		/// </summary>
		private GameObject DescriptionObject
		{
			get
			{
				if (_descriptionObject == null)
				{
					_descriptionObject = Object.Instantiate(GameFlowController.i.PrefabsManager.UI.descriptor, _parent);
				}
				return _descriptionObject;
			}
		}

		private void Start()
		{
			if (customParent)
			{
				_parent = customParent;
			}
			else
			{
				_parent = CGC.i.uiController.descriptors;
			}
			EventTrigger eventTrigger = base.gameObject.GetComponent<EventTrigger>();
			if (eventTrigger == null)
			{
				eventTrigger = base.gameObject.AddComponent<EventTrigger>();
			}

			// An EventTrigger that already has entries keeps them and gets no listeners from this
			// component.
			if (eventTrigger.triggers.Count == 0)
			{
				AddEventTriggers();
			}
		}

		private void AddEventTriggers()
		{
			base.gameObject.AddComponent<EventTrigger>();
			EventTrigger eventTrigger = this.GetComponent<EventTrigger>();
			EventTrigger.Entry pointerEnterEntry = new EventTrigger.Entry();
			pointerEnterEntry.eventID = EventTriggerType.PointerEnter;
			pointerEnterEntry.callback.AddListener(delegate (BaseEventData eventData)
			{
				OnMouseEnterTrigger();
			});
			eventTrigger.triggers.Add(pointerEnterEntry);
			EventTrigger.Entry pointerExitEntry = new EventTrigger.Entry();
			pointerExitEntry.eventID = EventTriggerType.PointerExit;
			pointerExitEntry.callback.AddListener(delegate (BaseEventData eventData)
			{
				OnMouseExitTrigger();
			});
			eventTrigger.triggers.Add(pointerExitEntry);
		}

		private System.Collections.IEnumerator TimedActivation()
		{
			yield return new WaitForSeconds(afterTime);
			CreateDescription();

		}

		public void CreateDescription()
		{
			// A global game setting turns all tooltips off; when it is off, nothing is shown and
			// no hide timer starts.
			if (!GameFlowController.i.GameMechanicsParameters.gameMechanics.enableTooltips)
			{
				return;
			}
			if (customDescription)
			{
				customDescription.SetActive(true);
			}
			else
			{
				SetDescription();
			}

			DescriptionObject.SetActive(true);
			// Zero means the tooltip stays until the pointer leaves; any other value hides it
			// after afterTimeHide seconds.
			if (afterTimeHide != 0f)
			{
				StartCoroutine(HideDescriptionCoroutine());
			}
		}

		private void SetDescription()
		{
			if (spawnOnMyPosition)
			{
				// Parenting to this element first lets the offset be set in its local space;
				// SetParent keeps the world position when moving it to _parent, after which scale
				// and rotation are reset.
				DescriptionObject.transform.SetParent(base.transform);
				DescriptionObject.transform.localPosition = new Vector3(offsetX, offsetY);
				DescriptionObject.transform.SetParent(_parent);
				DescriptionObject.transform.localScale = Vector3.one;
				DescriptionObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
			}
			else
			{
				// The offsets are added to the pointer's pixel position; for example, pointer
				// (400, 300) with the default offsets gives (405, 335).
				DescriptionObject.transform.position = Input.mousePosition + new Vector3(offsetX, offsetY);
			}
			SetProperDescriptionText();
		}

		private void SetProperDescriptionText()
		{
			string maxSuffix = string.Empty;
			Cult cult = CGC.i.PlayersControler.localPlayer.Cult;
			TranslationTool translationTool = GameFlowController.i.translationTool;
			// Resource types append the current cap. For example, Money with MaxMoney 500 produces
			// the description, a space, then " (<translated max> 500)". Default leaves the suffix
			// empty.
			switch (type)
			{
				case DescriptionType.Money:
					maxSuffix = $" ({translationTool.GetText("Tooltip|max")} {cult.cultObject.MaxMoney})";
					break;
				case DescriptionType.Faith:
					maxSuffix = $" ({translationTool.GetText("Tooltip|max")} {cult.cultObject.MaxFaith})";
					break;
				case DescriptionType.People:
					maxSuffix = $" ({translationTool.GetText("Tooltip|max")} {cult.PersonsLimit})";
					break;
			}

			this.DescriptionObject.GetComponentInChildren<Text>().text = string.Format("{0} {1}", GameFlowController.i.translationTool.GetText(this.description), maxSuffix);
		}

		private void OnDisable()
		{
			if (customDescription != null)
			{
				customDescription.SetActive(false);
			}
			if (this.DescriptionObject != null)
			{
				this.DescriptionObject.SetActive(false);
			}
		}

		private IEnumerator HideDescriptionCoroutine()
		{
			yield return new WaitForSeconds(afterTimeHide);
			DescriptionObject.SetActive(false);
		}

		public void OnMouseEnterTrigger()
		{
			TimedActivationCor = StartCoroutine(TimedActivation());
		}

		public void OnMouseExitTrigger()
		{
			if (customDescription)
			{
				customDescription.SetActive(false);
				HideDescription();
			}
			else
			{
				HideDescription();
			}
		}


		public void HideDescription()
		{
			DescriptionObject.SetActive(false);

			// Stopping the pending coroutine keeps a quick enter-and-leave from showing the
			// tooltip after the pointer has gone.
			if (TimedActivationCor != null)
			{
				StopCoroutine(TimedActivationCor);
			}
		}
	}
}
