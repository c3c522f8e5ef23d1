/*
 * Fires the trigger once every listed object belongs to the local player's cult. Null entries are
 * ignored, so an empty or all-null array activates on the first check.
 */
using Sirenix.OdinInspector;

namespace Cult
{
    public class ObjectConvertedTrigger : Trigger
    {
        [ValidateInput("ArrayOMOValidation", "Required field!!!")]
        [Required]
        public OnMapObject[] objectsToConvert;

        public override void activationCheck()
        {
            bool notConvertedFound = false;
            for (int i = 0; i < objectsToConvert.Length; i++)
            {
                // One object still owned by another cult is enough to stop the scan and keep the
                // trigger inactive.
                if (objectsToConvert[i] != null && objectsToConvert[i].Cult != CGC.i.PlayersControler.localPlayer.Cult)
                {
                    notConvertedFound = true;
                    break;
                }
            }
            if (!notConvertedFound)
            {
                activate();
            }
        }
    }
}
