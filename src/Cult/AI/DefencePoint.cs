/*
 * Marks a map position that the AI rates with a separate defence modifier for each of two player
 * slots. It can be paired with a second point so that their values mirror each other. Inspector
 * edits run the linking and syncing methods through Odin's OnValueChanged, and LinkDefencePoint
 * does the same from code. Linked points swap perspectives: this point's first-player modifier
 * becomes the partner's second-player one, and the reverse. Debug cubes, sized and labelled by the
 * modifier, can be spawned per slot and destroyed again.
 */
using static Cult.NetworkUI;
using QuickEngine.Extensions;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult.AI
{
    [SelectionBase]
    public class DefencePoint : MonoBehaviour
    {
        [OnValueChanged("UpdateLinkedFirstDefenceModifier")] [SerializeField]
        private float _firstPlayerDefenceModifier;
        [SerializeField] [OnValueChanged("UpdateLinkedSecondDefenceModifier")]
        private float _secondPlayerDefenceModifier;

        [SerializeField]
        [OnValueChanged("LinkDefencePoints")]
        private DefencePoint _linkedDefencePoint;
        /// <summary>
        /// Remembers the partner from the previous link, so that partner can be told to drop its
        /// back-reference when the link changes.
        /// </summary>
        private DefencePoint _lastLinkedDefencePoint;
        
        private GameObject _firstPlayerGizmos;
        private GameObject _secondPlayerGizmos;

        /// <summary>
        /// Works out which player counts as slot one. When the skirmish settings switch sides,
        /// Player2 takes that role, so the modifiers follow the side swap.
        /// </summary>
        private Player FirstPlayer
        {
            get
            {
                var singleMultiSetting = GameFlowController.i.skirmishSettingController;
                var playersSwitched = singleMultiSetting != null && singleMultiSetting.ShouldSwitchSides;
                var firstPlayer = playersSwitched ? CGC.i.PlayersControler.Player2 : CGC.i.PlayersControler.Player1;
                return firstPlayer;
            }
        }

        /// <summary>
        /// First clears the old partner's link. It then asks the new partner to link back and
        /// pushes both modifiers onto it. Relinking to the same point clears that point and then
        /// restores it.
        /// </summary>
        private void LinkDefencePoints()
        {
            if (_lastLinkedDefencePoint != null)
                _lastLinkedDefencePoint.NullLinkedDefencePoint();

            _lastLinkedDefencePoint = _linkedDefencePoint;
            
            if (_linkedDefencePoint != null)
            {
                _linkedDefencePoint.LinkDefencePointsCallback(this);
                UpdateLinkedFirstDefenceModifier();
                UpdateLinkedSecondDefenceModifier();
            }
        }

        /// <summary>
        /// Runs on the partner. It drops its own previous partner and records the caller as both
        /// its current and last link, which makes the pairing mutual.
        /// </summary>
        private void LinkDefencePointsCallback(DefencePoint defencePoint)
        {
            if (_lastLinkedDefencePoint != null)
                _lastLinkedDefencePoint.NullLinkedDefencePoint();
            _lastLinkedDefencePoint = _linkedDefencePoint = defencePoint;
        }

        private void NullLinkedDefencePoint()
        {
            _lastLinkedDefencePoint = _linkedDefencePoint = null;
        }

        /// <summary>
        /// The partner stores this value as its second-player modifier because its slots are
        /// mirrored.
        /// </summary>
        private void UpdateLinkedFirstDefenceModifier()
        {
            if (_linkedDefencePoint != null)
                _linkedDefencePoint._secondPlayerDefenceModifier = _firstPlayerDefenceModifier;
        }

        private void UpdateLinkedSecondDefenceModifier()
        {
            if (_linkedDefencePoint != null)
                _linkedDefencePoint._firstPlayerDefenceModifier = _secondPlayerDefenceModifier;
        }
        
        /// <summary>
        /// This is the code path equal to picking the partner in the inspector.
        /// </summary>
        public void LinkDefencePoint(DefencePoint defencePoint){
            _linkedDefencePoint = defencePoint;
            LinkDefencePoints();
        }
        
        internal Vector3 Position => transform.position;
        
        internal float DefenceModifier(Player player)
        {
            // Any player other than the resolved first player maps to slot two.
            var playerSlot = player == FirstPlayer ? EPlayersSlots.Player1 : EPlayersSlots.Player2;
            return DefenceModifier(playerSlot);
        }

        private float DefenceModifier(EPlayersSlots playerSlot)
        {
            float defenceModifier;
            
            if(playerSlot == EPlayersSlots.Player1)
                defenceModifier = _firstPlayerDefenceModifier;
            else
                defenceModifier = _secondPlayerDefenceModifier;
            
            return defenceModifier;
        }

        internal void SpawnGizmos(EPlayersSlots gizmosOwner)
        {
            GameObject gizmosSphere;

            if (gizmosOwner == EPlayersSlots.Player1)
                gizmosSphere = SpawnGizmos(gizmosOwner, ref _firstPlayerGizmos);
            else
                gizmosSphere = SpawnGizmos(gizmosOwner, ref _secondPlayerGizmos);
            gizmosSphere.transform.SetParent(transform);
        }

        /// <summary>
        /// The ref parameter stores the created object in that slot's field, so HideGizmos can find
        /// it later.
        /// </summary>
        private GameObject SpawnGizmos(EPlayersSlots gizmosOwner,ref GameObject playerGizmos)
        {
            // The cube size is a fifth of the modifier, so a modifier of 10 gives a size of 2. The
            // label shows the raw modifier.
            var gizmoSize = DefenceModifier(gizmosOwner) / 5f;
            playerGizmos = GizmosHelper.CreateCubeMeshWithHeightAndText("DefencePointGizmo", Position, gizmoSize, $"{DefenceModifier(gizmosOwner)}");
            return playerGizmos;
        }

        internal void HideGizmos()
        {
            TryDespawnGizmos(_firstPlayerGizmos);
            TryDespawnGizmos(_secondPlayerGizmos);
        }

        private void TryDespawnGizmos(GameObject playerGizmo)
        {
            if (playerGizmo != null)
            {
                // Destroy is not allowed outside play mode, so gizmos created in the editor are
                // removed with DestroyImmediate.
                if (Application.isPlaying)
                    Destroy(playerGizmo);
                else
                    DestroyImmediate(playerGizmo);
            }
        }
    }
}
