/*
 * Fills the end-of-quest window: the title and win or fail images come from the win flag, and the
 * description is the translated text of the quest's flow descriptor when one exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class QuestCompletedWindow : MonoBehaviour
    {
        public Text titleText;
        public Text descriptionText;
        public GameObject winImages;
        public GameObject failImages;

        public void Set(Quest quest, bool win)
        {
            if (win)
            {
                titleText.text = "QUEST COMPLETED!";
                winImages.SetActive(true);
                failImages.SetActive(false);
            }
            else
            {
                titleText.text = "QUEST FAILED";
                winImages.SetActive(false);
                failImages.SetActive(true);
            }
            
            // The Unity object bool checks are false for null or destroyed objects, so a missing
            // quest or descriptor gives null.
            FlowDescriptor flowDescription = quest && quest.descriptorOfThisObject
                ? quest.descriptorOfThisObject.fromFlowDescription
                : null;
            // If any part is missing, descriptionText keeps its previous text.
            if (descriptionText && quest && quest.descriptorOfThisObject && flowDescription != null)
            {
                descriptionText.text = GameFlowController.i.translationTool.GetText(flowDescription.ID);
            }
        }
    }
}
