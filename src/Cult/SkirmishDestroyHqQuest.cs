/*
 * A skirmish quest that targets the first enemy HQ for destruction and makes finishing crucial
 * quests a requirement for winning.
 */
namespace Cult
{
    public class SkirmishDestroyHqQuest : DestroyBuildingQuest
    {
        public override string PanelDescription => "0x01000000000069A7";
        
        private void InitializeFields()
        {
            // Find returns the first HQ whose cult is an enemy.
            var hq = CGC.i.PersonManager.Hqs.Find(candidate => candidate.Cult.IsEnemy);
            questObjects.Add(hq.gameObject);
            buildingsToDestroy = new OnMapObject[] {hq};
        }
        
        private void Start()
        {
            base.Start();
            // A prototype sets up its targets and activates itself on start.
            if (thisIsPrototype)
            {
                InitializeFields();
                activate();
            }
        }
        
        public override void activate()
        {
            // Every activation, prototype or instance, turns on the crucial-quest win requirement.
            CGC.i.StoryControler.haveToFinishCrutialQuestsToWin = true;
            base.activate();
            if (!thisIsPrototype)
            {
                SetupQuestIndicators();
            }
        }
    }
}
