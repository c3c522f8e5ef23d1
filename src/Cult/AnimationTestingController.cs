/*
 * Each frame, this drops null entries from persons and shuttles the rest between two points.
 * Anyone within 10 units of startPoint is sent to endPoint, and anyone within 10 units of endPoint
 * is sent back. The order is issued again every frame while the person stays in range.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class AnimationTestingController : MonoBehaviour
    {
        public List<PersonObject> persons;
        public GameObject startPoint;
        public GameObject endPoint;

        void Update() 
        {
            if (persons != null && persons.Count>0)
            {
                persons.RemoveAll(x => x == null);

                foreach (var element in persons)
                {
                    // Comparing sqrMagnitude with 10*10, which is 100, tests a 10-unit radius
                    // without a square root.
                    if ((element.transform.position - startPoint.transform.position).sqrMagnitude < 10*10)
                    {
                        element.MovementCommander.NewDestination(endPoint.transform.position);
                    }
                    else if((element.transform.position - endPoint.transform.position).sqrMagnitude < 10 * 10)
                    {
                        element.MovementCommander.NewDestination(startPoint.transform.position);
                    }
                }
            }
        }
    }
}
