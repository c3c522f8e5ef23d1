/*
 * A story object descriptor that holds a list of flow ID strings for a mission.
 */
using System.Collections.Generic;

namespace Cult
{
    public class MissionDescriptor : StoryObjectDescriptor
    {
        public List<string> flowsIDs = new List<string>();

        public MissionDescriptor() { }
    }
}
