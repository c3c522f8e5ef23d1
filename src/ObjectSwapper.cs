/*
 * Keeps exactly one of two objects active, chosen by swap, and reapplies the choice every frame.
 */
using UnityEngine;

public class ObjectSwapper : MonoBehaviour
{
    public bool swap;

    [SerializeField] internal GameObject _objectToInactive;
    [SerializeField] internal GameObject _objectToActive;

    /// <summary>
    /// Because this runs every Update, any change to these objects' active state made elsewhere is
    /// undone by the next frame.
    /// </summary>
    void Update()
    {
        if(swap){
            _objectToInactive.SetActive(false);
            _objectToActive.SetActive(true);
        } else {
            _objectToInactive.SetActive(true);
            _objectToActive.SetActive(false);
        }
    }
}
