/*
 * Quest that fails as soon as any listed object is dead. Start sets the defeat reason, registers
 * the quest with the story controller, and adds each listed object's GameObject to the quest
 * objects without duplicates. It also builds a comma-separated string of person names. The failure
 * check moves the view to the dead person without selecting them and passes their displayed name
 * to the level summary as extra defeat text.
 */
using System.Collections.Generic;

namespace Cult
{
    public class SomebodyHaveToSurviveQuest : Quest
    {
        public List<OnMapObject> hasToSurvieve = new List<OnMapObject>();

        private void Start()
        {
            base.Start();
            this._defeatReason = LevelSummaryPanelController.EDefeatReason.StoryUnitDied;
            CGC.i.StoryControler.RegisterHasToSurviveQuest(this);
            string textForQuestFailed = string.Empty;
            for (int i = 0; i < hasToSurvieve.Count; i++)
            {
                PersonObject person = hasToSurvieve[i] as PersonObject;
                if (person != null)
                {
                    textForQuestFailed += person.person.nameOfPerson;
                }
                else
                {
                    PersonObjectInitializer initializer = hasToSurvieve[i] as PersonObjectInitializer;
                    if (initializer != null)
                    {
                        textForQuestFailed += initializer.nameOfPerson;
                    }
                }
                
                // The separator goes after every entry except the last. An entry that is neither a
                // PersonObject nor an initializer adds no name but still gets a separator.
                if (i != (hasToSurvieve.Count - 1))
                {
                    textForQuestFailed += ", ";
                }
                if (!questObjects.Contains(hasToSurvieve[i].gameObject))
                {
                    questObjects.Add(hasToSurvieve[i].gameObject);
                }
            }
        }

        public override bool IsRealized()
        {
            // Realized here means failed, so each call has the same view and defeat-text side
            // effects as isFailed.
            return isFailed();
        }

        public override bool isFailed(Player p = null)
        {
            foreach ( var personLeft in hasToSurvieve)
            {
                // Null entries are skipped. The first dead entry found decides the result, and
                // only its name is reported.
                if (personLeft != null && personLeft.IsDead())
                {
                    CGC.i.PersonManager.GotoPersonPositionButDontChoose(personLeft.gameObject);
                    string nameOfLeftPerson = personLeft.DescriptorOfThisObject.DisplayedName;
                    CGC.i.uiController.levelSummaryPanelController.SetAdditionalDefeatText(nameOfLeftPerson);
                    return true;
                }
            }
            // When no listed object is dead, the base quest's failure rules still apply.
            return base.isFailed(p);
        }
    }
}
