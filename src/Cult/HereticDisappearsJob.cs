/*
 * Swaps the heretic for its corpse object by deactivating one and activating the other; the swap
 * needs both to be set, and the job completes first either way.
 */
using UnityEngine;

namespace Cult
{
    public class HereticDisappearsJob : Job
    {
        public OnMapObject heretic;
        public GameObject hereticsCorpseObject;

        public override void activate()
        {
            base.activate();
            if (heretic != null)
            {
                if (hereticsCorpseObject != null)
                {
                    heretic.gameObject.SetActive(false);
                    hereticsCorpseObject.gameObject.SetActive(true);
                }
            }
        }
    }
}
