/*
 * MonoBehaviour whose constructor, Start and Update have empty bodies, adding no behaviour.
 */
using UnityEngine;


public class DogmasTree : MonoBehaviour
{
    public DogmasTree()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
