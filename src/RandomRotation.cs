/*
 * On Awake, tilts obj to a fixed 90/180 angle with a random roll.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour
{
    public GameObject obj;

    private void Awake()
    {
        obj.transform.rotation = Quaternion.Euler(90, 180, UnityEngine.Random.Range(-360f, 360f));
    }
}
