/*
 * Keeps a computer player's list of AI squads and answers questions about it: which squad is being
 * filled, which squad needs a unit type, and which squads are ready, can be merged or are close
 * enough to counter-attack. Add subscribes to each squad's state changes, so every change
 * recomputes CurrentlyBuiltSquad and may raise OnAllSquadsFilled. Most lookups scan the list in
 * insertion order and return the first match or null. UpdateSquadsSpecializations reassigns
 * specializations drawn from the player, and saving goes through SaveGameManager under an ID built
 * from the player's own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Apex.AI;
using Cult;
using Cult.AI;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    [Serializable]
    public class AiSquads : ISavable
    {
        /// <summary>
        /// This squad is separate from _aiSquads, so none of the queries below look at it.
        /// </summary>
        public Squad squadForUnassignedUnits;

        private readonly List<AiSquad> _aiSquads = new List<AiSquad>();
        private float _baseSquadThreatValue;
        private ComputerPlayer _computerPlayer;

        public AiSquads(ComputerPlayer player)
        {
            squadForUnassignedUnits = new Squad(player.Cult);
            _computerPlayer = player;
        }

        [ShowInInspector]
        [ReadOnly]
        public AiSquad CurrentlyBuiltSquad { get; private set; }

        public bool HasNoSquads => _aiSquads.Count == 0;

        /// <summary>
        /// Write-only. It stores the value and pushes it as RequestedThreatValue to each squad
        /// already in the list; Add does not apply it to squads added later.
        /// </summary>
        public float BaseSquadThreatValue
        {
            set
            {
                _baseSquadThreatValue = value;
                for (var i = 0; i < _aiSquads.Count; i++)
                {
                    var squad = _aiSquads[i];
                    squad.RequestedThreatValue = _baseSquadThreatValue;
                }
            }
        }

        public int Count => _aiSquads.Count;

        public int WaitingForFaithSquadsCount => _aiSquads.Count(aiSquad => aiSquad.SquadState == EAiSquadState.WaitingForFaith);

        internal event Action OnAllSquadsFilled;

        /// <summary>
        /// The subscription ties the squad's later state changes to UpdateCurrentlyBuiltSquad. The
        /// immediate call covers a squad that arrives already NotFull or that makes every squad
        /// full.
        /// </summary>
        public void Add(AiSquad aiSquad)
        {
            _aiSquads.Add(aiSquad);
            aiSquad.OnStateChanged += UpdateCurrentlyBuiltSquad;
            UpdateCurrentlyBuiltSquad();
        }

        /// <summary>
        /// Raises OnAllSquadsFilled on every call made while no squad is NotFull, not only when
        /// that first becomes true, and raises it before CurrentlyBuiltSquad is refreshed.
        /// CurrentlyBuiltSquad then becomes the first NotFull squad in list order, or null.
        /// </summary>
        private void UpdateCurrentlyBuiltSquad()
        {
            if (AllSquadAreFull() && OnAllSquadsFilled != null)
            {
                OnAllSquadsFilled();
            }
            CurrentlyBuiltSquad = _aiSquads.Find(aiSquad => aiSquad.SquadState == EAiSquadState.NotFull);
        }

        /// <summary>
        /// Returns the first squad in list order that is short of the person's type, or null. This
        /// is the same answer FindSquadWithPersonNeed gives for that type.
        /// </summary>
        internal AiSquad FindSquadInArmyToBeJoined(PersonObject personObject)
        {
            foreach (var aiSquad in _aiSquads)
            {
                if (aiSquad.HasShortageOfThisType(personObject.PersonType))
                {
                    return aiSquad;
                }
            }

            return null;
        }

        internal AiSquad FindClosestSquadToPosition(Vector3 position)
        {
            return _aiSquads.WithClosestPositionTo(position);
        }

        /// <summary>
        /// Passes the live list, not a copy, to the selector along with the context, and returns
        /// whatever the selector picks.
        /// </summary>
        public AiSquad ExecuteGetBest(Func<IAIContext, IList<AiSquad>, AiSquad> getBest,
            NonHumanPlayerContext computerPlayerContext)
        {
            return getBest(computerPlayerContext, _aiSquads);
        }

        /// <summary>
        /// True when no squad is NotFull, which includes an empty list.
        /// </summary>
        public bool AllSquadAreFull()
        {
            return !_aiSquads.Any(squad => squad.SquadState == EAiSquadState.NotFull);
        }

        public bool IsUnitOfTypeNeeded(EPersonType personType)
        {
            return FindSquadWithPersonNeed(personType) != null;
        }

        public AiSquad FindSquadWithPersonNeed(EPersonType personType)
        {
            foreach (var aiSquad in _aiSquads)
            {
                if (aiSquad.HasShortageOfThisType(personType))
                {
                    return aiSquad;
                }
            }

            return null;
        }

        /// <summary>
        /// Compares squared distances with the squared threshold so no square root is taken; for
        /// example, a distance of 10 gives 100. Squads strictly inside the range are visited
        /// nearest first. Each one that can counter-attack is ordered in and its CurrentThreat is
        /// added, stopping once the sum exceeds the cell's threat. With a threat of 5 and eligible
        /// squads of 3 and 4, both are sent (3, then 7 &gt; 5).
        /// </summary>
        internal void TryToCounterAttack(MapGridCell cell, float distanceToSendOrderToSquads)
        {
            var sqrDistanceThreshold = distanceToSendOrderToSquads * distanceToSendOrderToSquads;
            var cellPosition = cell.center;
            var squadsInRange = _aiSquads.Where(aiSquad => (cellPosition - aiSquad.Position).sqrMagnitude < sqrDistanceThreshold)
                .OrderBy(aiSquad => (cellPosition - aiSquad.Position).sqrMagnitude);

            var cumulatedThreat = 0f;

            foreach (var aiSquad in squadsInRange)
            {
                if (aiSquad.CanCounterAttackOnCell(cell))
                {
                    cumulatedThreat += aiSquad.CurrentThreat;
                    aiSquad.OrderCounterAttack(cell);
                    if (cumulatedThreat > cell.threat)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the list indexer, so an index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public AiSquad GetSquadAt(int index)
        {
            return _aiSquads[index];
        }

        #region SPECIALIZATION
        /// <summary>
        /// Draws exactly one specialization per squad from the player, then pairs them up. A squad
        /// whose current specialization was drawn keeps it, and a drawn value that no squad holds
        /// goes to a squad whose specialization is no longer wanted. Example: squads holding A and
        /// B, in that order, and draws [B, C]. C is handled first and has no holder, so the B squad
        /// is skipped and the A squad gets C. Then B matches the B squad.
        /// </summary>
        public void UpdateSquadsSpecializations(ComputerPlayer computerPlayer)
        {
            // This is a working copy. Squads leave it once assigned, so each squad receives at
            // most one specialization.
            List<AiSquad> aiSquads = new List<AiSquad>(_aiSquads);
            int squadsCount = Count;

            //Generate an exact amount of SquadSpecialization than we have AiSquads.
            //Too much or too little will be wrong.
            var squadSpecializations = new List<ESquadSpecialization>();
            for (int i = 0; i < squadsCount; i++)
            {
                ESquadSpecialization specialization = computerPlayer.NextSquadSpecialization();
                squadSpecializations.Add(specialization);
            }
            
            //Iterate in reverse to be able to remove from list safely.
            for (int i = squadSpecializations.Count - 1; i >= 0; i--)
            {
                var specialization = squadSpecializations[i];

                //If any AiSquad has the same Specialization, we transfer the AiSquad and remove it from both lists.
                if (aiSquads.Any(aiSquad => aiSquad.SquadSpecialization == specialization))
                {
                    // The matching squad is given its unchanged specialization again through
                    // ChooseSquadSpecialization.
                    var matchingSquad = aiSquads.Find(aiSquad => aiSquad.SquadSpecialization == specialization);
                    matchingSquad.ChooseSquadSpecialization(specialization);
                    aiSquads.Remove(matchingSquad);
                    squadSpecializations.Remove(specialization);
                }
                else
                {
                    // Holds the values still unassigned and is used to tell whether a squad's
                    // current specialization is still wanted.
                    var squadToUpdate = new List<ESquadSpecialization>(squadSpecializations);

                    // Scans the remaining squads from the end. If every one of them holds a
                    // still-wanted specialization, the drawn value stays unassigned.
                    for (int j = aiSquads.Count - 1; j >= 0; j--)
                    {
                        //If an AiSquad has a specialization no longer requested, give it this one.
                        if (!squadToUpdate.Contains(aiSquads[j].SquadSpecialization))
                        {
                            var updateSquad = aiSquads[j];
                            updateSquad.ChooseSquadSpecialization(specialization);
                            aiSquads.Remove(updateSquad);
                            squadSpecializations.Remove(specialization);
                            break;
                        }

                        squadToUpdate.Remove(specialization);
                    }
                }
            }
        }
        #endregion

        #region SAVE_LOAD
        /// <summary>
        /// Derived from the owning player's SavingID, so the key follows that player's ID. The
        /// setter discards assigned values.
        /// </summary>
        public string SavingID
        {
            get => $"{_computerPlayer.SavingID}AISquads";
            set { }
        }
        public List<string> PrimitiveFields { get; }

        #endregion

        #region AI Merging

        public bool HasNoReadySquads => !_aiSquads.Any(aiSquad => aiSquad.IsReady);

        /// <summary>
        /// Counts only squads past the NotFull state and sums their ForceSumWithoutProphet; the
        /// result is 0 when there are none.
        /// </summary>
        public float ReadySquadsForceSum => _aiSquads.Where(aiSquad => aiSquad.SquadState != EAiSquadState.NotFull).Sum(aiSquad => aiSquad.ForceSumWithoutProphet);

        public void Save(ES3File writer)
        {
            SaveGameManager.Instance.SavePrimitiveData(writer, this);
        }

        public void Load(ES3File reader)
        {
            SaveGameManager.Instance.LoadPrimitiveData(reader, this);
        }

        /// <summary>
        /// Returns the first squad in list order that is ready and has the given specialization, or
        /// null.
        /// </summary>
        internal AiSquad FirstReadySquadWith(ESquadSpecialization squadSpecialization)
        {
            return _aiSquads.FirstOrDefault(aiSquad => aiSquad.IsReady && aiSquad.IsSpecialization(squadSpecialization));
        }

        /// <summary>
        /// Returns the first squad in list order for which CanBeMergedWith(s) holds, or null.
        /// </summary>
        public AiSquad SquadToMergeInto(AiSquad s)
        {
            return _aiSquads.FirstOrDefault(aiSquad => aiSquad.CanBeMergedWith(s));
        }

        #endregion
    }
}
