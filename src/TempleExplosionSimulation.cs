/*
 * Scene toggle for testing: holding Left Shift and pressing End swaps the intact temple for the
 * exploding one, and Left Control with End swaps them back.
 */
using UnityEngine;

public class TempleExplosionSimulation : MonoBehaviour
{
    public GameObject originalTemple;
    public GameObject explosionTemple;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.End))
        {
            originalTemple.SetActive(false);
            explosionTemple.SetActive(true);
        }
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.End))
        {
            originalTemple.SetActive(true);
            explosionTemple.SetActive(false);
        }
    }
}
