namespace Cult.StateMachine
{
    public class HideState : IdleState
    {
        public HideState()
        {
        }

        /// <summary>
        /// This should be done with animations, but we've got to this point in development without animations, 
        /// so now for simplicity we deactivate renderers outright
        /// </summary>
        public override void Update()
        {
            // Only units of other teams are hidden; the local team always sees its own units. The
            // first renderer stands in for the state of all of them.
            if (!actingPersonObject.Cult.IsLocalPlayerTeam)
            {
                if (!actingPersonObject.renderers[0].enabled)
                {
                    // Units that move or lose hidden identity are shown again; stationary hidden
                    // units are made invisible.
                    if (!actingPersonObject.HasHiddenIdentity || actingPersonObject.IsWalking)
                    {
                        actingPersonObject.SetRenderers(true);
                    }
                }
                else if (actingPersonObject.renderers[0].enabled && actingPersonObject.HasHiddenIdentity && !actingPersonObject.IsWalking)
                {
                    actingPersonObject.SetRenderers(false);
                }
            } 
        }
    }
}
