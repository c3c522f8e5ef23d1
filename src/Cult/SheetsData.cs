/*
 * Serializable group of threat-gain data for persons and for buildings.
 */
using System;

namespace Cult
{
    [Serializable]
    public class SheetsData
    {
        public ThreatGainForPersonData threatGainForPersonData;
        public ThreatGainForBuildingData threatGainForBuildingData;
    }
}
