/*
 * Drives a panel that spawns persons at a clicked spot. OnEnable builds one count field and one
 * name label for each usable person descriptor, sorted by displayed name, and fills the strategy
 * choices. The spawn button arms a target pick, Update waits for the next left-button release, and
 * SpawnUnits instantiates the requested counts at the raycast point. descriptorsIndexes runs
 * parallel to the fields and maps each field to its descriptor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Cult
{
	public class SpawningUnitsMode : MonoBehaviour
	{
		public GameObject inputsParent;
		public GameObject textsParent;
		public GameObject inputFieldPrefab;
		public GameObject textPrefab;
		public Button SpawnButton;
		public Dropdown ownerDropdown;
		public Dropdown strategyDropdown;
		public PersonObjectInitializer personPrefab;
		List<InputField> inputs = new List<InputField>();
		private List<int> descriptorsIndexes = new List<int>();
		private PrefabsManager pbm;
		private Cult ownersCult;
		private IReadOnlyList<PersonTypeDescriptor> _personDescriptors;

		private IReadOnlyList<PersonTypeDescriptor> PersonDescriptors
		{
			get
			{
				if (_personDescriptors == null)
				{
					_personDescriptors = pbm.onMapObjectDescriptors.personDescriptors.ListOfDescriptors;
				}
				return _personDescriptors;
			}
		}

		private void OnEnable()
		{
			if (pbm == null)
			{
				pbm = FindObjectOfType<PrefabsManager>();
			}

			if (pbm.onMapObjectDescriptors.personDescriptors.DescriptorsCount == 0)
			{
				pbm.onMapObjectDescriptors.personDescriptors.Add();
			}

			for (int i = 0; i < inputsParent.transform.childCount; i++)
			{
				Destroy(inputsParent.transform.GetChild(i).gameObject);
			}

			for (int i = 0; i < textsParent.transform.childCount; i++)
			{
				Destroy(textsParent.transform.GetChild(i).gameObject);
			}
			descriptorsIndexes.Clear();
			inputs.Clear();
			// Selection sort by displayed name: each pass picks the alphabetically first
			// descriptor that is used in game and not yet chosen. With the names Priest, Farmer
			// and Guard, the fields come out as Farmer, Guard, Priest. Once only unused
			// descriptors remain, desc stays null and the loop stops.
			for (int k = 0; k < pbm.onMapObjectDescriptors.personDescriptors.DescriptorsCount; k++)
			{
				PersonTypeDescriptor desc = null;
				int index = -1;
				for (int i = 0; i < pbm.onMapObjectDescriptors.personDescriptors.DescriptorsCount; i++)
				{
					if (!PersonDescriptors[i].isNotUsedInGame && !descriptorsIndexes.Contains(i))
					{
						if (desc == null)
						{
							desc = PersonDescriptors[i];
							index = i;
							continue;
						}
						else
						if (string.Compare(desc.DisplayedName, PersonDescriptors[i].DisplayedName) > 0)
						{
							desc = PersonDescriptors[i];
							index = i;
						}
					}
				}

				if (desc != null)
				{
					descriptorsIndexes.Add(index);
					GameObject GO = Instantiate(inputFieldPrefab, inputsParent.transform);
					GameObject textGO = Instantiate(textPrefab, textsParent.transform);
					textGO.GetComponentInChildren<Text>().text = desc.DisplayedName;
					inputs.Add(GO.GetComponent<InputField>());
				}
				else
				{
					break;
				}

			}


			SpawnButton.onClick.AddListener(delegate { ButtonClicked(); });
			AssignOwnersCult();
            
			if (strategyDropdown.options.Count == 0)
			{
				FillStrategyDropdown();
			}
		}
        public void FillStrategyDropdown() {
            var arr = Enum.GetNames(typeof(Strategy.PossibleStrategies));
            strategyDropdown.AddOptions(arr.ToList());
            var names = Enum.GetValues(typeof(Strategy.PossibleStrategies));
            // Enum.GetNames and Enum.GetValues list members in the same order, so SpawnUnits can
            // map the dropdown index straight back to a value. The default selection is
            // MoveToPositionStrategy.
            strategyDropdown.value = Array.IndexOf(names, Strategy.PossibleStrategies.MoveToPositionStrategy);
        }
		float timeClicked;
		bool choosingTarget;
		public void ButtonClicked()
		{			
			// Update ignores input for 0.4 s of unscaled time after this stamp, so the release
			// that pressed the button is not taken as the target.
			timeClicked = Time.unscaledTime;
			choosingTarget = true;
		}

		public void AssignOwnersCult()
		{
			// Any dropdown value other than 0, 1 or 2 keeps the previous owner.
			switch (ownerDropdown.value)
			{
				case 0:
					// Enemy is the first player whose cult is neither neutral nor the local one;
					// Find returns null if none exists, which leaves the owner null.
					ownersCult = CGC.i.PlayersControler.players.ToList().Find(x => x.Cult != Cult.NeutralCult() && x.Cult != CGC.i.PlayersControler.localPlayer.Cult)?.Cult;
					break;
				case 1:
					ownersCult = CGC.i.PlayersControler.localPlayer.Cult;
					break;
				case 2:
					ownersCult = Cult.NeutralCult();
					break;
			}
		}

		public void SpawnUnits(Vector3 position)
		{
			// The prefab is given a single appearance entry for the current scene, whose owner
			// kind matches ownersCult. Any cult that is neither the local one nor neutral counts
			// as enemy.
			personPrefab.onWhichMissionsToAppear.Clear();
			if (ownersCult == CGC.i.PlayersControler.localPlayer.Cult)
			{
				personPrefab.onWhichMissionsToAppear.Add(new OnWhichLevels(Placement.Owner.localPlayer, CGC.i.mapSettings.sceneName, false));
			}
			else if (ownersCult == Cult.NeutralCult())
			{
				personPrefab.onWhichMissionsToAppear.Add(new OnWhichLevels(Placement.Owner.neutralPlayer, CGC.i.mapSettings.sceneName, false));
			}
			else {
				 personPrefab.onWhichMissionsToAppear.Add(new OnWhichLevels(Placement.Owner.enemyPlayer, CGC.i.mapSettings.sceneName, false));
			}
			foreach (var input in inputs)
			{
				if (input.text == string.Empty)
					continue;

				// Counts parse as floats, so the loop runs once for every whole number below the
				// value: "2.5" spawns 3 persons and "0" spawns none. Empty fields are skipped, and
				// text that float.Parse cannot read throws.
				var count = float.Parse(input.text);

				for (int i = 0; i < count; i++)
				{
					Transform parent = CGC.i.parents.instantiateParent;
					var personGO = Instantiate(personPrefab, position, Quaternion.identity, parent);
					var t = Enum.GetValues(typeof(Strategy.PossibleStrategies)).GetValue(strategyDropdown.value);
					personGO.overrideToStrategy = (Strategy.PossibleStrategies)t;
					personGO.sidesSwitchingEnabled = false;
					personGO.OwnersCult = ownersCult;
					// The field's sibling index under inputsParent selects its slot in
					// descriptorsIndexes, which holds the descriptor indexes in sorted order.
					personGO.personType = PersonDescriptors[descriptorsIndexes[input.transform.GetSiblingIndex()]].type;
					// Clears the wait flag on each instance's entry for this scene, so the person
					// appears at once.
					personGO.onWhichMissionsToAppear.Find(x => x.levelName == CGC.i.mapSettings.sceneName).dontSpawnImmediately = false;
				}

				input.text = string.Empty;
			}
		}

		void Update()
		{
			if (Time.unscaledTime - timeClicked < .4f)
			{
				return;
			}

			if (choosingTarget && Input.GetMouseButtonUp(0))
			{
				choosingTarget = false;
				// A release with no valid target still spawns, at the origin, because
				// findTheLocationOnNavmesh returns the zero vector in that case.
				SpawnUnits(findTheLocationOnNavmesh());
			}
		}

		RaycastHit hit;
		public Vector3 findTheLocationOnNavmesh()
		{
			Vector3 pos = Vector3.zero;
			Ray ray = CGC.i.mainCamera.ScreenPointToRay(Input.mousePosition);

			// The zero vector is the common no-target result: the pointer is over layer 5, the
			// raycast misses against the hard-coded mask, or the hit point is infinite.
			if (EventSystem.current.gameObject.GetComponent<MousePointerUIChecker>().isMouseOverLayer(5))
			{
				return new Vector3(0, 0, 0);
			}
			
			if (Physics.Raycast(CGC.i.mainCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity,
				33280))
			{
				pos = hit.point;
			}
			else
			{
				return new Vector3(0, 0, 0);
			}

			if (float.IsInfinity(pos.x) || float.IsInfinity(pos.y) || float.IsInfinity(pos.z))
			{
				return new Vector3(0, 0, 0);
			}

			return pos;
		}
	}

}
