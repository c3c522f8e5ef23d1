/*
 * Copies text IDs from FlowDescriptors into the MapSettings of this object's children. For each
 * child, every FlowDescriptor found in the scene whose missionName equals the child's name and
 * that has at least one ref is examined. The name of the descriptor's first ref decides which
 * MapSettings field receives its ID.
 */
using UnityEngine;

namespace Cult
{
	public class MissionInfoImporter : MonoBehaviour
	{
		private FlowDescriptor[] descriptors;

		public void doImport()
		{
			// Searched again on every call, so descriptors added since the last import are
			// included.
			descriptors = Object.FindObjectsOfType<FlowDescriptor>();
			for (int i = 0; i < base.transform.childCount; i++)
			{
				for (int j = 0; j < descriptors.Length; j++)
				{
					if (descriptors[j].missionName == base.transform.GetChild(i).name && descriptors[j].refs.Count > 0)
					{
						// Descriptors with an empty description are skipped even when the name
						// matches.
						if (descriptors[j].Description == string.Empty)
						{
							continue;
						}
						// A first-ref name matching none of the three leaves MapSettings
						// unchanged. If several descriptors map to the same field, the last one
						// found wins.
						if (descriptors[j].refs[0].name == "BriefingMessage")
						{
							base.transform.GetChild(i).GetComponent<MapSettings>().missionBriefingLong = descriptors[j].ID;
						}
						if (descriptors[j].refs[0].name == "LoadingScreenMessage")
						{
							base.transform.GetChild(i).GetComponent<MapSettings>().missionBriefingShort = descriptors[j].ID;
						}
						if (descriptors[j].refs[0].name == "MissionName")
						{
							base.transform.GetChild(i).GetComponent<MapSettings>().misionFluffName = descriptors[j].ID;
						}
					}
				}
			}
		}
	}
}
