/*
 * Moves a marker over a campaign map toward whichever mission button was clicked last. Awake hooks
 * every Button under mapImage to ChangeMission, then clicks currentTarget's button once to select
 * the starting mission. Update eases the marker toward the target each frame and snaps it into
 * place once it is close.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon;

namespace Cult
{
	public class CampaignMapUI : PunBehaviour
	{
		public GameObject currentMissionIndicator;
		public GameObject mapImage;
		public GameObject missionSelectPanel;
		public NetworkUI networkUI;
		public GameObject currentTarget;
		public Text missionName;
		public Text missionDescription;
		
		private Button[] missionButtons;
		private bool moveToTarget;
		private float lastChange;
		public float speed = 5f;

		void Awake()
		{
			missionButtons = mapImage.GetComponentsInChildren<Button>();

			foreach (Button button in missionButtons)
			{
				button.onClick.AddListener(() => ChangeMission(button.gameObject));
			}

			currentTarget.GetComponent<Button>().onClick.Invoke();
		}


		void ChangeMission(GameObject missionObject)
		{
			moveToTarget = true;
			currentTarget = missionObject;
			lastChange = CGC.time;
		}

		void Update()
		{
			if (moveToTarget && currentTarget != null)
			{
				// Each frame, the marker covers a fraction deltaTime*speed of the remaining
				// distance, e.g. 5 * 1/60 ≈ 0.083 at 60 fps, so it slows as it nears the target.
				currentMissionIndicator.transform.position = Vector3.Lerp(currentMissionIndicator.transform.position, currentTarget.transform.position, Time.deltaTime * speed);

				// Snapping is only checked once 0.2 s have passed since the last change.
				if (CGC.time - lastChange > 0.2f)
				{
					if ((currentMissionIndicator.transform.position - currentTarget.transform.position).magnitude < 0.01f)
					{
						currentMissionIndicator.transform.position = currentTarget.transform.position;
						moveToTarget = false;
					}
				}
			}
		}
	}
}
