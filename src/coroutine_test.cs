/*
 * Logs Time.time roughly once a second, without end, from a coroutine that Start launches by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class coroutine_test : MonoBehaviour
{

    IEnumerator drawViewRect()
    {
        while (true)
        {
            Debug.Log(Time.time);
            yield return new WaitForSeconds(1);
        }
    }

    void Start()
    {
        StartCoroutine("drawViewRect");
    }

    // Update is called once per frame
    void Update()
    {
    }


}
