using Apex.AI;
using static Cult.GameMechanicsParameters;

namespace Cult.AI
{
    /// <summary>
    /// Builds the computer player's observations from the objects a person can see. It adds one
    /// observation for each visible object other than the person, then asks the player to drop
    /// outdated observations. With fog of war on, the person's SpatialAwareness supplies the
    /// objects. Otherwise only a prophet scans, using the global list of on-map objects.
    /// </summary>
    public sealed class OnMapObjectsScan : Apex.AI.ActionBase
    {
        private GameMechanics _gameMechanics;

        /// <summary>
        /// Fetched lazily on first use and cached.
        /// </summary>
        private GameMechanics GameMechanics
        {
            get
            {
                if (_gameMechanics == null)
                {
                    _gameMechanics = GameFlowController.i.GameMechanicsParameters.gameMechanics;
                }

                return _gameMechanics;
            }
        }

        private bool FowEnabled => GameMechanics.FogOfWar;

        public override void Execute(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;
            PersonObject myPersonObject = personContext.personObject;
            var computerPlayer = personContext.ComputerPlayer;

            // When fog of war is on but this player has disabledFow set, the prophet branch is
            // used. The reveal check further down still applies in that case, because it looks
            // only at FowEnabled.
            var on_map_objects = FowEnabled && !computerPlayer.disabledFow
                ? myPersonObject.SpatialAwareness.Everything
                : myPersonObject.IsProphet
                    ? CGC.i.PersonManager.OnMapObjects
                    : null;

            if (on_map_objects == null)
            {
                // A non-prophet without fog of war returns here. Outdated observations are then
                // not removed on this call either.
                return;
            }

            foreach (var onMapObject in on_map_objects)
            {
                // Skips null entries and the person itself. With fog of war on, it also requires
                // the object's position to be revealed to this person's cult player.
                bool updateObservation =
                    onMapObject != null &&
                    onMapObject != myPersonObject &&
                    (!FowEnabled || CGC.i.IsPositionRevealedByFaction(onMapObject.Position, myPersonObject.Cult.player));

                if (updateObservation)
                {
                    OnMapObjectObservation observation = new OnMapObjectObservation(onMapObject);
                    personContext.ComputerPlayer.AddObservation(observation); 
                }
            }
            personContext.ComputerPlayer.RemoveOutdatedObservations();
        }
    }
}
