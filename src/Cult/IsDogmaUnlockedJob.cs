/*
 * While not yet activated, completes the job only when the local player has the dogma unlocked;
 * checkedAlready is set after every check, even when the dogma was locked.
 */
using UnityEngine;

namespace Cult
{
    public class IsDogmaUnlockedJob : Job
    {
        public Dogma.PossibleDogmas neededDogma;
        internal bool checkedAlready;

        public override void activate()
        {
            if (activated == false)
            {
				if (CGC.i.PlayersControler.localPlayer.DogmaManager.IsDogmaUnlocked(neededDogma))
				{
					base.activate();
				}

				checkedAlready = true;
			}
        }

    }
}
