/*
 * Shows a received quest's translated description and its icon. The quest, its descriptor and that
 * descriptor's fromFlowDescription must all be set, since none is checked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class QuestReceivedWindow : MonoBehaviour
    {
        public Text descriptionText;
        public Image questTypeIcon;

        public void Set(Quest quest)
        {
            FlowDescriptor flowDescription = quest.descriptorOfThisObject.fromFlowDescription;

            descriptionText.text = GameFlowController.i.translationTool.GetText(flowDescription.ID);
            questTypeIcon.sprite = quest.icon;
        }
    }
}
