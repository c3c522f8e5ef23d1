/*
 * Plays feedback for the local player's orders: particles where a destination was clicked, and
 * character voice lines on moving, selecting and attacking. The constructor subscribes to three
 * order giver events and keeps the returned unsubscribe actions in one combined delegate. That
 * delegate runs only when the instance is finalized.
 */
using UnityEngine;
using System;

namespace Cult
{
    public class OrderGiverEffects
    {
        /// <summary>
        /// Read fresh on every use, so the voice lines follow the current selection.
        /// </summary>
        private Squad SelectedSquad => CGC.i.PlayersControler.localPlayer.SelectedSquad;

        private Action _onDeinitialize;

        internal OrderGiverEffects(OrderGiver orderGiver)
        {
            _onDeinitialize += orderGiver.RegisterOnDestinationClicked(OnDestinationClicked);
            _onDeinitialize += orderGiver.RegisterOnDominantSelected(OnDominantSelected);
            _onDeinitialize += orderGiver.RegisterOnTargetOrdered(OnTargetOrdered);
        }

        private void OnDestinationClicked(Vector3 position, bool walkable)
        {
            // A non-walkable click shows the wrong-area particle and plays no voice line.
            if (walkable)
            {
                SpawnParticleAtPosition(GameFlowController.i.PrefabsManager.Particles.ClickedOnMap, position);
                PlayOrderedDestinationAudio(position);
            }
            else
            {
                SpawnParticleAtPosition(GameFlowController.i.PrefabsManager.Particles.wrongAreaClicked, position);
            }
        }

        private void SpawnParticleAtPosition(GameObject particleToSpawn, Vector3 position)
        {
            // Lifted 0.01 units so the particle sits just above the clicked point; the pooled
            // instance is despawned after 5.
            var particlePosition = position + Vector3.up * 0.01f;
            CGC.i.poolManager.SpawnAndDespawnAfter(particleToSpawn, particlePosition, 5);
        }

        private void PlayOrderedDestinationAudio(Vector3 position)
        {
            // Uses the dominant member of the selection; nothing plays when the dominant is not a
            // PersonObject.
            if (SelectedSquad.IsAnySelected)
            {
                PersonObject selectedPerson = SelectedSquad.Dominant as PersonObject;
                if (selectedPerson != null)
                {
                    string truePersonType = selectedPerson.TruePersonType.ToString();
                    AudioController.AudioVoCharacterMovement(truePersonType, position);
                }
            }
        }

        private void OnDominantSelected(OnMapObject dominant)
        {
            // Only people of the local player's faction speak when selected.
            if (dominant is PersonObject pO && pO.Cult.IsLocalPlayerFaction)
            {
                AudioController.AudioVoCharacterSelection(pO.TruePersonType.ToString(), pO.transform.position);
            }
        }

        private void OnTargetOrdered(OnMapObject target)
        {
            PersonObject dominant = SelectedSquad.Dominant as PersonObject;
            if (dominant != null && dominant.Cult.IsLocalPlayerFaction)
            {
                AudioController.AudioVoCharacterAttack(dominant.TruePersonType.ToString(), target.transform.position);
            }
        }

        /// <summary>
        /// The garbage collector decides when finalization happens, so the subscriptions stay
        /// active until then.
        /// </summary>
        ~OrderGiverEffects()
        {
            Deinitialize();
            _onDeinitialize = null;
        }

        private void Deinitialize()
        {
            if (_onDeinitialize != null)
            {
                _onDeinitialize();
            }
        }
    }
}
