using UnityEngine;

namespace MyNamespace
{
    public class MakeUnitUntargetable : Cult.Job
    {
        public bool makeUntargetable = true;

        /// <summary>
        /// Assigns the inverse of makeUntargetable to targetable, so true sets targetable to false;
        /// non-person targets are skipped.
        /// </summary>
        public override void activate()
        {
            for (int i = 0; i < forWho.Length; i++)
            {
                var desiredObject = forWho[i] as Cult.PersonObject;
                if (desiredObject != null)
                {
                    desiredObject.targetable = !makeUntargetable;
                }
            }
            base.activate();
        }
    }
}
