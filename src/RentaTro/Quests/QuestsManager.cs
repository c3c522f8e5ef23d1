/*
 * Holds one active quest at a time. GenerateQuestIfShould drops the active quest if it no longer
 * fits its difficulty, then, if none is active, picks a daily quest fixed for the whole day or a
 * random ordinary quest that avoids repeating the last type. Every non-null assignment to
 * activeQuest sets that quest's difficulty and variables. CompleteQuest grants the reward only for
 * a matching type once the quest reports completion, then clears it so the next generation call
 * picks a new one; FailQuest only clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RentaTro.Quests
{
    public class QuestsManager : ExtensionManager
    {
        public bool dailyQuests;
        public QuestRewarder questRewarder;
        public Sprite defaultQuestSprite;
        public List<Quest> quests;

        protected Quest _activeQuest;
        protected List<Quest> appropriateQuestsList;
        protected DateTime lastGenerateDailyQuestDateTime = DateTime.MinValue;
        /// <summary>
        /// Type of the quest last returned by GenerateQuestIfShould; null before the first call.
        /// </summary>
        private QuestType? lastQuestType;

        public Quest activeQuest
        {
            get { return _activeQuest; }
            // The difficulty and variables are generated again on every non-null assignment, even
            // when the same quest is assigned again.
            private set
            {
                _activeQuest = value;
                if (_activeQuest != null)
                {
                    _activeQuest.SetQuestDifficultyAndGenerateVariables(ComputeDifficulty());
                }
            }
        }

        public virtual Quest GenerateQuestIfShould()
        {
            if (activeQuest!=null && !activeQuest.IsAppropriate(activeQuest.difficulty))
            {
                activeQuest = null;
            }
            if (activeQuest==null)
            {
                if (dailyQuests)
                {
                    GenerateDailyQuest();
                }
                else
                {
                    GenerateOrdinaryQuest();
                }
            }

            // Recorded on every call, including calls that keep the existing quest.
            lastQuestType = activeQuest.questType;
            return activeQuest;
        }
 
        protected virtual void GenerateDailyQuest()
        {
            // Days since DateTime.MinValue select the quest; for example, day 739000 with 4
            // appropriate quests gives 739000 % 4 = 0, the first one in list order, for the whole
            // day.
            int dayCount = (DateTime.Today-DateTime.MinValue).Days;
            var difficulty = ComputeDifficulty();
            appropriateQuestsList = GetAppropriateDailyQuestsList(difficulty);
            // At least one quest must be appropriate; an empty list makes this modulo divide by
            // zero.
            activeQuest = appropriateQuestsList[dayCount % appropriateQuestsList.Count];
            lastGenerateDailyQuestDateTime = DateTime.Today;
            activeQuest.isDailyQuest = true;
        }

        protected virtual void GenerateOrdinaryQuest()
        {
            var difficulty = ComputeDifficulty();
            appropriateQuestsList = GetAppropriateQuestsList(difficulty);
            // The integer overload of Random.Range excludes the maximum, so any index in the list
            // can be chosen; an empty list still makes the indexing throw.
            activeQuest = appropriateQuestsList[UnityEngine.Random.Range (0,appropriateQuestsList.Count)];
            activeQuest.isDailyQuest = false;
        }

        protected virtual Quest.Difficulty ComputeDifficulty()
        {
            // Always BASIC here; subclasses can override it.
            var difficulty = Quest.Difficulty.BASIC;
            return difficulty;
        }

        protected List<Quest> GetAppropriateDailyQuestsList(Quest.Difficulty difficulty)
        {
            return quests.FindAll(x=>x.IsAppropriate(difficulty));
        }

        protected List<Quest> GetAppropriateQuestsList(Quest.Difficulty difficulty)
        {
            // Excluding the last type can leave the list empty when only one quest type is
            // appropriate, so the last type is allowed again in that case.
            var appropriateQuests = quests.FindAll(x=>x.IsAppropriate(difficulty) && x.questType != lastQuestType);
            if (appropriateQuests.Count == 0)
            {
                appropriateQuests = quests.FindAll(x=>x.IsAppropriate(difficulty));
            }
            return appropriateQuests;
        }
        
        public override void Initialize()
        {
            base.Initialize();
            questRewarder.Initialize();
            foreach (var quest in quests)
            {
                quest.InitializeQuest();
            }
        }

        #region Core Communication
        public virtual void CompleteQuest(QuestType questType, int value)
        {
            var activeQuestType = GetActiveQuestType();
            // A null active type always differs from the non-nullable questType, so the method
            // returns before activeQuest is used when there is no quest.
            if (activeQuestType != questType || 
                !activeQuestType.HasValue || 
                !activeQuest.IsCompleted(value))
            {
                return;
            }
            
            questRewarder.GrantReward(activeQuest);
            // Clearing the quest makes the next GenerateQuestIfShould call pick a new one.
            activeQuest = null;
        }

        public virtual void FailQuest()
        {
            activeQuest = null;
        }

        public QuestType? GetActiveQuestType()
        {
            return activeQuest != null ? (QuestType?) activeQuest.questType : null;
        }

        #endregion
    }
}
