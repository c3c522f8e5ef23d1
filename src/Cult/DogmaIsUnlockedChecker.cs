/*
 * True when every dogma in dogmasToCheck is unlocked; an empty array falls back to the single
 * obsolete dogma field.
 */
namespace Cult
{
    public class DogmaIsUnlockedChecker : CheckerObject
    {
        [System.Obsolete]
        public Dogma.PossibleDogmas dogmaToCheck;

        public Dogma.PossibleDogmas[] dogmasToCheck;

        public DogmaIsUnlockedChecker()
        {
        }

        protected override bool CheckCondition()
        {
            // The first locked dogma fails the whole check.
            foreach (var dogma in dogmasToCheck)
            {
               if(!CGC.i.PlayersControler.localPlayer.DogmaManager.IsDogmaUnlocked(dogma))
               { return false; }
            }

            // Reaching this point with a non-empty array means all of its dogmas are unlocked.
            if (dogmasToCheck.Length > 0)
                return true;
            
                return CGC.i.PlayersControler.localPlayer.DogmaManager.IsDogmaUnlocked(dogmaToCheck);
            
        }
    }
}
