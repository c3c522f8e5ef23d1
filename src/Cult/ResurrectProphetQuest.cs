/*
 * Tracks whether the local player's prophet is alive. When its quest panel is clicked, it moves
 * the view to where a resurrection can happen. The prophet, its cult's dogma manager and its HQ
 * are fetched lazily from the global CGC hub and cached. The unlocked resurrection dogma decides
 * what a click does. With clones, the view centres on the HQ. With people, each click moves to the
 * next nearest model-citizen believer, and _currentBlankIndex remembers the place.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class ResurrectProphetQuest : Quest
    {
        private PersonObject _prophet;

        private PersonObject Prophet {
            get {
                // The prophet is fetched again whenever the cached value compares equal to null,
                // so a missing prophet is looked up again on the next access.
                if (_prophet == null) {
                    _prophet = CGC.i.PlayersControler.localPlayer.prophet;
                }

                return _prophet;
            }
        }

        private DogmaManager _dogmaManager;
        private DogmaManager DogmaManager {
            get {
                if (_dogmaManager == null) {
                    _dogmaManager = Prophet.Cult.player.DogmaManager;
                }
                return _dogmaManager;
            }
        }
       
        private GameObject _hqObject;

        private GameObject HqObject {
            get {
                if (_hqObject == null) {
                    _hqObject = Prophet.Cult.player.Team.Hq.gameObject;
                }
                return _hqObject;
            }
        }

        private Dogma.PossibleDogmas? _unlockedDogma;
        
        /// <summary>
        /// The clones dogma is checked first, so it wins when both are unlocked. A result is cached
        /// only once one of them is found. Until then cyberoccultism is returned as a fallback,
        /// which matches neither branch in OnMousClickTrigger, and the lookup is retried on the
        /// next access.
        /// </summary>
        private Dogma.PossibleDogmas UnlockedDogma {
            get {
                if (!_unlockedDogma.HasValue) {
                    if (DogmaManager != null)
                    {
                        if (DogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.MoralChoiceResurrectInClones))
                        {
                            _unlockedDogma = Dogma.PossibleDogmas.MoralChoiceResurrectInClones;
                        }
                        else if (DogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.MoralChoiceResurrectInPeople))
                        {
                            _unlockedDogma = Dogma.PossibleDogmas.MoralChoiceResurrectInPeople;
                        }
                    }
                }
                return _unlockedDogma ?? Dogma.PossibleDogmas.cyberoccultism;
            }
        }
        
        public override void activate()
        {
            base.activate();
            // Only non-prototype instances that have a panel get a clickable button.
            if (!thisIsPrototype && myQuestPanel != null)
            {
                var button = myQuestPanel.GetComponent<Button>();
                button.enabled = true;
                button.onClick.AddListener(() => OnMousClickTrigger());
            }
        }

        public override bool IsRealized()
        {
            // A dead or missing prophet keeps the quest unrealized.
            return Prophet != null && !Prophet.IsDead();
        }

        public override void OnMousClickTrigger()
        {
            if (UnlockedDogma == Dogma.PossibleDogmas.MoralChoiceResurrectInClones)
            {
                CGC.i.PersonManager.GotoPersonPositionButDontChoose(HqObject);
            }
            else if (UnlockedDogma == Dogma.PossibleDogmas.MoralChoiceResurrectInPeople)
            {
                CenterOnNextCitizen();
            }
        }

        /// <summary>
        /// The position in the distance-sorted believer list where the next search starts.
        /// </summary>
        private int _currentBlankIndex = 0;
        
        public void CenterOnNextCitizen()
        {

            // The list is rebuilt and re-sorted by squared distance to the prophet on every click,
            // so the stored index refers to the current ordering.
            var candidateBlanks = CGC.i.PlayersControler.localPlayer.Cult.belivers.OrderBy(believer => (believer.transform.position - Prophet.transform.position).sqrMagnitude).ToList();
            bool isFound = false;
            // Example: five believers have model citizens at sorted indices 1 and 3. The first
            // click visits 1 and sets the index to 2. The second visits 3 and sets it to 4. The
            // third finds nothing and resets to 0, so the fourth click starts over at 1.
            for (int i = _currentBlankIndex; i < candidateBlanks.Count && !isFound; i++)
            {
                var candidateBlank = candidateBlanks[i];
                if (candidateBlank.PersonType == EPersonType.ModelCitizen)
                {
                    _currentBlankIndex = i + 1;
                    CGC.i.PersonManager.GotoPersonPositionButDontChoose(candidateBlank.gameObject);
                    isFound = true;
                }
            }

            // The index also wraps to the start when the last believer was the match, so it never
            // points past the list.
            if (_currentBlankIndex == candidateBlanks.Count || !isFound)
            {
                _currentBlankIndex = 0;
            }
        }
    }
}
