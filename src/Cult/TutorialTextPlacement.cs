/*
 * Holds a panel and a transform to follow, with no behaviour of its own.
 */
using UnityEngine;

namespace Cult
{
    public class TutorialTextPlacement : MonoBehaviour
    {
        public GameObject panelToUpdate;
        public Transform transformToFollow;
    }
}
