/*
 * Component whose Start, OnEnable and OnDisable only test for a parent transform and act on
 * neither outcome.
 */
using UnityEngine;
using FMODUnity;

public class AudioEmmiterController : MonoBehaviour
{
    void Start()
    {
        if (transform.parent != null)
        {
        }
       
    }

    private void OnEnable()
    {
        if (transform.parent != null)
        {
        }
    }

    private void OnDisable()
    {
        if (transform.parent != null)
        {
        }
        
    }

}
