/*
 * Fills a help entry's portrait, header and description from one descriptor, either a person type
 * or a building type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult{
    public class InHelpDescriptor : MonoBehaviour
    {
        public Image portrait;
        public Text header;
        public Text description;
        public bool personDescriptor;
        public EPersonType whosDescriptor;
        public bool buildingDescriptor;
        public BuildingTypeDescriptor.TypesOfBuildings whichDescriptor;

        void Start() {
            // Exactly one flag must be set; with both set or neither set, the entry keeps whatever
            // the UI already shows.
            if (personDescriptor == buildingDescriptor)
                return;
            if (personDescriptor) {
                // FindByType's result is used without a null check, so each chosen type needs a
                // matching descriptor.
                PersonTypeDescriptor personDes = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.personDescriptors.FindByType(whosDescriptor);
                portrait.sprite = personDes.face;
                header.text = personDes.DisplayedName;
                description.text = personDes.GetDescription;
            }
            else if (buildingDescriptor) {
                BuildingTypeDescriptor buildingDes = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.buildingDescriptors.FindByType(whichDescriptor);
                portrait.sprite = buildingDes.face;
                header.text = buildingDes.DisplayedName;
                description.text = buildingDes.GetDescription;
            }
        }
    }
}
