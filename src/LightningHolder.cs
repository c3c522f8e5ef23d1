/*
 * Exposes one GameObject reference, placeForLightning, set in the inspector.
 */
using UnityEngine;


public class LightningHolder : MonoBehaviour
{
    public GameObject placeForLightning;
}
