/*
 * Serializable data for a kind of on-map object: team color, offered actions, interaction lists,
 * behaviour flags, models, matrix indices and portrait. It also derives values from that data:
 * technologies unlocked for free, translated destructible names and descriptions, and fresh
 * ActionBase instances for a given object. All of these are looked up through
 * GameFlowController.i.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult
{
    [Serializable]
    public class OnMapObjectDescriptor : BaseDescriptor
    {

        public enum InteractionListType
        {
            WhatCanIDo,
            WhatEnemyCanDoToMe,
            WhatCanBeDoneToMeIfImNeutral,
            WhatAllyCanDoToMe,
        }

        public PlayersControler.TeamColor playerColor;

        /// <summary>
        /// Offered to every owner; GetAvailableActions filters these through their action
        /// descriptors before instantiating them.
        /// </summary>
        public List<ActionBase.PossibleActions> actions = new List<ActionBase.PossibleActions>();
        /// <summary>
        /// Added by GetAvailableActions only when the map gives the AI full control and the
        /// object's cult is a non-neutral computer player.
        /// </summary>
        public List<ActionBase.PossibleActions> AIExtraActions = new List<ActionBase.PossibleActions>();

        public List<Interaction.Interactions> WhatCanIDo;
        public List<Interaction.Interactions> WhatEnenmyCanDoToMe;
        public List<Interaction.Interactions> WhatCanBeDoneToMeIfImNeutral;
        public List<Interaction.Interactions> WhatAllyCanDoToMe;

        public bool isConvertable = true;
        public bool canSeeThrewWalls = false;
        public bool canBeAutoTargeted = true;
        public bool showWorldDescription = true;
        public bool isMovable = true;

        //unlocking technology
        public List<ActionBase.PossibleActions> whatTechnologyUnlocks = new List<ActionBase.PossibleActions>();

        private List<ActionBase.PossibleActions> _freeTechnologies = null;
        /// <summary>
        /// Requires WhatCanIDo to hold at least one entry; an empty list throws on read.
        /// </summary>
        public Interaction.Interactions DefaultInteractionType => WhatCanIDo[0];
        public List<ActionBase.PossibleActions> FreeTechnologies
        {
            get
            {
                // Built lazily and cached. A technology counts as free when no action descriptor
                // names it as its unlockingActionType. Example: whatTechnologyUnlocks [X, Y],
                // where only Y is some descriptor's unlockingActionType, gives [X].
                if (_freeTechnologies.IsNullOrEmpty())
                {
                    _freeTechnologies = new List<ActionBase.PossibleActions>();
                    var xdActions = GameFlowController.i.PrefabsManager.actionDescriptors.ListOfDescriptors;

                    foreach (var tehno in whatTechnologyUnlocks)
                    {
                        if (!xdActions.Any(ad => ad.unlockingActionType == tehno))
                        {
                            _freeTechnologies.Add(tehno);
                        }
                    }
                }
                return _freeTechnologies;
            }
        }

        public bool canProtectHero = true;

        public List<GameObject> models = new List<GameObject>();

        public int maxContainingFaith = 100;

        public int inMatrixIndex; // position in fogOfWarMatrix
        public int fogOfWarVisualRange;
        public int relationMatrixIndex; // position in RelationMatrix

        public float GainFactor;
        public float ThreatFactor;
        public GameObject RedModel;
        public GameObject BlueModel;

        public Sprite face;

        public bool IsUnlockingTechnology(ActionBase.PossibleActions actionType)
        {
            return whatTechnologyUnlocks.Contains(actionType);
        }

        public string GetDestructibleName(DestructableObject.EType destructibleType)
        {
            // Example: typeForTranslations "Unit", technicalName "Wall" and the destructible type
            // with enum value 0 give the key "Unit|Wall1|Name", as numbering starts at 1.
            var translationTerm = string.Format("{0}|{1}{2}|Name", typeForTranslations, technicalName, (int)destructibleType + 1);
            var actionName = GameFlowController.i.translationTool.GetText(translationTerm);
            // A result equal to the key is taken as a missing translation; the error is logged and
            // the key itself is still returned as the name.
            if (actionName == translationTerm) { Debug.LogError(string.Format("Destructible has no translation key: {0}", destructibleType)); }
            return actionName;
        }

        public string GetDestructibleDescription(DestructableObject.EType destructibleType)
        {
            // Same key scheme as the name, ending in Desc1 instead of Name.
            var translationTerm = string.Format("{0}|{1}{2}|Desc1", typeForTranslations, technicalName, (int)destructibleType + 1);
            var desc = GameFlowController.i.translationTool.GetText(translationTerm);
            if (desc == translationTerm) { Debug.LogError(string.Format("Destructible has no translation key: {0}", destructibleType)); }
            return desc;
        }

        /// <summary>
        /// Builds new ActionBase instances on every call. Slots set to a position come first, then Any
        /// ones, each in the order of actions.
        /// </summary>
        public List<ActionBase> GetAvailableActions(OnMapObject obj) //Use this function instead of DescTemp.actions even in UnitController.
        {
            List<ActionBase> squareActions = new List<ActionBase>();
            List<ActionBase> radialActions = new List<ActionBase>();

            foreach (ActionBase.PossibleActions actionType in actions)
            {
                ActionDescriptor actDesc = GameFlowController.i.PrefabsManager.actionDescriptors.FindByType(actionType);
                // Types with no descriptor, or flagged isNotUsedInGame, are left out without
                // logging.
                if (actDesc is null || actDesc.isNotUsedInGame)
                {
                    continue;
                }

                try
                {
                    // A failed construction is logged and only that action is skipped, so the rest
                    // of the list still builds.
                    ActionBase action = ActionBase.ActionFactory(actionType, obj);

                    // Any-slot actions are held back so all fixed-slot actions precede them in the
                    // result.
                    if (actDesc.actionButtonSlot == ActionDescriptor.ActionButtonPosition.Any)
                    {
                        radialActions.Add(action);
                    }
                    else
                    {
                        squareActions.Add(action);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(string.Format("Zjebalo sie przy tworzeniu akcji za pomoca refleksji przy akcji : {0} error = {1}[prawdopodobnie nie znaleziono konstruktora z liczbą argumentów podaną jako parametr CreateInstance()]", actionType, e.Message));
                }
            }

            squareActions.AddRange(radialActions);

            // AI extras bypass the descriptor check and come after all regular actions.
            if (CGC.i.mapSettings.aiHasFullControll)
            {
                if (obj.Cult.player is ComputerPlayer && !obj.Cult.IsNeutral)
                {
                    foreach (ActionBase.PossibleActions actionType in AIExtraActions)
                    {
                        try
                        {
                            ActionBase action = ActionBase.ActionFactory(actionType, obj);

                            squareActions.Add(action);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(string.Format("Zjebalo sie przy tworzeniu akcji za pomoca refleksji przy akcji : {0} error = {1}[prawdopodobnie nie znaleziono konstruktora z liczbą argumentów podaną jako parametr CreateInstance()]", actionType, e.Message));
                        }
                    }
                }
            }

            return squareActions;
        }
    }
}
