/*
 * Drives a human player's side over Photon networking, with the master client as the authority. On
 * other clients, target picks, move orders and actions are sent to the master as Cmd RPCs and
 * applied there through the Player base methods. Actions the master applies are then echoed to the
 * other clients through RpcPickAction. Objects are named across the network by PhotonView ids
 * (netId), and an actor's own id in the target slot means "no target". Start decides whether this
 * object stays, and Update lets the master attach a team-less player and lets Escape cancel the
 * active action.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Cult
{
    public class NetworkPlayer : Player
    {
        public bool ready = false;
        public PhotonPlayer photonPlayer;
        private float _lastTimeUpdated;



        public override bool HasCursorControl
        {
            get { return true; }
        }

        /// <summary>
        /// Runs once per object: outside an all-AI game this instance becomes the local player; in
        /// an all-AI game it removes its game object at once.
        /// </summary>
        public void Start()
        {
            if(!CGC.i.PlayersControler.isAllAI)
            {
                CGC.i.PlayersControler.localPlayer = this;
            }
            if(CGC.i.PlayersControler.isAllAI)
            {
                DestroyImmediate(gameObject);
            }
        }

        public override void SelectProperCult()
        {
            // The debug creed setting overrides the saved choice; an enum value with no case here
            // throws. Whichever branch runs, the chosen cult is linked back to this player
            // afterwards.
            switch (GameFlowController.i.GameMechanicsParameters.debugCreedChoice)
            {
                case EDebugCreedChoices.FromSaveFile:
                    DefaultProperCultSelection();
                    break;
                case EDebugCreedChoices.Cryptocommandments:
                    Cult = CGC.i.PlayersControler.getCultByID(Cult.AvailableCults.LightBringers);
                    break;
                case EDebugCreedChoices.Neuromisticism:
                    Cult = CGC.i.PlayersControler.getCultByID(Cult.AvailableCults.Legion);
                    break;
                case EDebugCreedChoices.Cyberocultism:
                    Cult = CGC.i.PlayersControler.getCultByID(Cult.AvailableCults.Divine_AI);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            Cult.player = this;
        }

        public override void DefaultSquadsInitialization()
        {
            // Creates ten remembered squads with indices 0 to 9. Squads[i] is the squad just added
            // only when the list starts empty. The name is PlayerColor, then " Player Squad", then
            // the index with no space, so index 3 ends in "Player Squad3".
            for (var i = 0; i < 10; i++)
            {
                Squads.Add(new Squad(Cult));
                Squads[i].isRemembered = true;
                Squads[i].index = i;
                Squads[i].name = Cult.player.PlayerColor + " Player Squad" + i;
            }
        }

        private void Update()
        {
            // Throttled to run at most once per 2 seconds of CGC.time, so the master keeps
            // retrying ConnectPlayer until Team is set.
            if (CGC.time - _lastTimeUpdated > 2f)
            {
                _lastTimeUpdated = CGC.time;
                if (PhotonNetwork.isMasterClient)
                {
                    if (Team == null)
                    {
                        CGC.i.PlayersControler.ConnectPlayer(this, -1, null);
                    }
                }
            }
            // Only the local player's instance reacts to Escape, so other NetworkPlayer objects on
            // the same machine leave their actions alone.
            if (Input.GetKeyDown(KeyCode.Escape) && this == CGC.i.PlayersControler.localPlayer)
            {
                if (ActivatedAction != null) ActivatedAction.UnActivateAction(true);
            }
        }

        #region Network Methods
        [PunRPC]
        public void RpcPickObjectAfter(int who, int what, int defendOrFollowtheprophet)
        {
            // Receives the master's pick on other clients; a target id equal to the actor's own id
            // clears ObjectAfter.
            if (!PhotonNetwork.isMasterClient)
            {
                var whose = PhotonView.Find(who).gameObject;
                var whatt = (who == what) ? null : PhotonView.Find(what).gameObject;
                var person = PhotonView.Find(who).GetComponent<PersonObject>();
                person.ObjectAfter = (who == what) ? null : PhotonView.Find(what).GetComponent<OnMapObject>();
            }
        }

        public void PickObjectAfterForClient(int who, int what, int defendOrFollowThePropeht)
        {
            photonView.RPC("RpcPickObjectAfter", PhotonTargets.Others, who, what, defendOrFollowThePropeht);
        }

        [PunRPC]
        public void CmdPickTargetForChosen(int actorId, int targetId)
        {
            if (PhotonNetwork.isMasterClient)
            {
                // The actor's own id as the target clears the target, as in RpcPickObjectAfter.
                var target = actorId == targetId ? null : PhotonView.Find(targetId).GetComponent<OnMapObject>();
                // Calls the base method, not this class's override, so the pick is applied on the
                // master without being forwarded again.
                base.PickTargetFor(target, PhotonView.Find(actorId).GetComponent<PersonObject>().person);
            }
        }

        private void PickObjectAfterForServer(int actorId, int targetId)
        {
            photonView.RPC("CmdPickTargetForChosen", PhotonTargets.MasterClient, actorId, targetId);
        }

        [PunRPC]
        private void CmdPickAction(int actionId, int actingObjectId, int personId)
        {
            if (PhotonNetwork.isMasterClient)
            {
                // The id is the sender's action.GetHashCode(), read back here as a PossibleActions
                // value. With an acting object the action comes from it; without one a fresh
                // action is built by the factory.
                var asd = PhotonView.Find(actingObjectId).GetComponent<OnMapObject>();
                ActionBase action;
                if (asd != null)
                {
                    action = asd.GetAction((ActionBase.PossibleActions)actionId);
                }
                else
                {
                    action = ActionBase.ActionFactory((ActionBase.PossibleActions)actionId);
                }
                action.targetOfAction = PhotonView.Find(personId).GetComponent<OnMapObject>();
                action.ActingOnMapObject = asd;
                base.UseAction(action);
            }
        }

        [PunRPC]
        private void CmdPickAction2(int actionId, int actingObjectId, Vector3 targetOfAactionPos)
        {
            if (PhotonNetwork.isMasterClient)
            {
                var asd = PhotonView.Find(actingObjectId).GetComponent<OnMapObject>();
                ActionBase action;
                if (asd != null)
                {
                    action = asd.GetAction((ActionBase.PossibleActions)actionId);
                }
                else
                {
                    action = ActionBase.ActionFactory((ActionBase.PossibleActions)actionId);
                }
                action.ActingOnMapObject = asd;
                // Position-targeted form: the object target is cleared so only
                // TargetOfActionPosition applies.
                action.targetOfAction = null;
                action.TargetOfActionPosition = targetOfAactionPos;
                base.UseAction(action);
            }
        }

        public override void UseAction(ActionBase action, OnMapObject overrideExecutingUnitOrSquad = null, bool isSquadMember = false)
        {
            // Clients send instead of acting: a null object target chooses CmdPickAction2 with the
            // position, otherwise CmdPickAction with the target's netId. The executor sent is
            // ActingOnMapObject, not overrideExecutingUnitOrSquad.
            if (Server.IsClient)
            {
                if (action.targetOfAction == null)
                {
                    photonView.RPC("CmdPickAction2", PhotonTargets.MasterClient, action.GetHashCode(), action.ActingOnMapObject.netId, action.TargetOfActionPosition);
                }
                else
                {
                    photonView.RPC("CmdPickAction", PhotonTargets.MasterClient, action.GetHashCode(), action.ActingOnMapObject.netId, action.targetOfAction.netId);
                }
            }
            else
            {
                base.UseAction(action, overrideExecutingUnitOrSquad, isSquadMember);
                var executor = overrideExecutingUnitOrSquad ?? action.ActingOnMapObject;
                // After applying, the master tells the other clients which action ran and on which
                // object; 0 is sent when there is no executor.
                photonView.RPC("RpcPickAction", PhotonTargets.Others, action.GetHashCode(), executor != null ? executor.netId : 0);
            }
        }

        [PunRPC]
        private void RpcPickAction(int actionId, int wyb)
        {
            // On receivers, a missing view or component falls back to a factory action. Only
            // clients apply it, through base.UseAction, so nothing is sent back. No target or
            // position travels with this RPC.
            var view = PhotonView.Find(wyb);
            var uo = view != null ? view.GetComponent<OnMapObject>() : null;
            var action = (uo != null)
                        ? uo.GetAction((ActionBase.PossibleActions)actionId)
                        : ActionBase.ActionFactory((ActionBase.PossibleActions)actionId);
            if (action != null && Server.IsClient)
            {
                base.UseAction(action);
            }
        }

        internal override void PickTargetFor(OnMapObject target, Person actor = null)
        {
            // Applied locally first, then a non-master forwards it. A null target is encoded as
            // the actor's own id; a target equal to the actor itself is not forwarded.
            base.PickTargetFor(target, actor);
            if (!PhotonNetwork.isMasterClient)
            {
                if (actor != null)
                {
                    var myPerson = actor.pObj.netId;
                    if (target == null)
                    {
                        PickObjectAfterForServer(myPerson, myPerson);
                    }
                    else
                    {
                        if (myPerson != target.netId)
                        {
                            PickObjectAfterForServer(myPerson, target.netId);
                        }
                    }
                }
            }
        }

        [PunRPC]
        private void CmdPickThis(int personId, int playerID)
        {
            Debug.LogWarning(string.Format("Player wybral person id {0}", personId));
            // Only the master selects: the NetworkPlayer found by playerID, not necessarily this
            // one, tries to select the person.
            if (PhotonNetwork.isMasterClient)
            {
                PhotonView.Find(playerID).GetComponent<NetworkPlayer>().TryToSelect(PhotonView.Find(personId).GetComponent<OnMapObject>());
            }
        }

        [PunRPC]
        private void CmdSetOrderDirection(Vector3 position, int personId, bool specialClick, bool doubleClicked)
        {
            // Goes through the override, which on the master calls the base method directly.
            OrderNewDestination(position, PhotonView.Find(personId).GetComponent<PersonObject>(), specialClick, doubleClicked);
        }

        internal override void OrderNewDestination(Vector3 destination, OnMapObject actor, bool specialClick, bool doubleClick = false)
        {
            // Non-master clients forward the order with the actor's netId; only the master runs
            // the movement logic.
            if (!PhotonNetwork.isMasterClient)
            {
                photonView.RPC("CmdSetOrderDirection", PhotonTargets.MasterClient, destination, actor.netId, specialClick, doubleClick);
            }
            else
            {
                base.OrderNewDestination(destination, actor, specialClick, doubleClick);
            }
        }


        #endregion
        [PunRPC]
        public void RpcCheckClient()
        {
            // Sent to all, the master included, but only non-master instances mark themselves
            // ready.
            if (!PhotonNetwork.isMasterClient)
                ready = true;
        }

        public void CheckIfClientIsResponding()
        {
            photonView.RPC("RpcCheckClient", PhotonTargets.All);
        }
    }
}
