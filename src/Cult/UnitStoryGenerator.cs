/*
 * An empty component: Start and Update have no body, so attaching it has no effect.
 */
using UnityEngine;

namespace Cult
{
    public class UnitStoryGenerator : MonoBehaviour
    {

        void Start()
        {

        }

        void Update()
        {

        }
    }
}
