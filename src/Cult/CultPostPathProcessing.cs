/*
 * A path result processor component that declines every result: HandleResult always returns false.
 * ConsumePathResult has an empty body, and Start only caches the PersonObject from the same
 * transform.
 */
using Apex.Messages;
using UnityEngine;
using System.Runtime.CompilerServices;
using Apex.PathFinding;
using Apex.Services;
using Apex.Steering;
using Apex.Steering.Components;
using Apex.Steering.HeightNavigation;
using Apex.WorldGeometry;

namespace Cult
{
    [AddComponentMenu("Apex/Unit/Navigation/Path Post Processing/Cult Post Path Processing", 1027)]
    public class CultPostPathProcessing : SteerForPathResultProcessorComponent
    {
        private PersonObject pObj;
        public int maxCellDistanceForNewDestination = 3;
        
        public void ConsumePathResult(PathResult result)
        {
            
        }
        
        public override bool HandleResult(PathResult result, SteerForPathComponent steerer)
        {
            return false; //nie nast?puje wi?c pobieranie nowego wyniku
        }

        void Start()
        {
            pObj = transform.GetComponent<PersonObject>();
        }
    }
}
