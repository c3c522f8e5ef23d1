/*
 * Descriptor subtype for trigger nodes that adds nothing to StoryObjectDescriptor.
 */
using UnityEngine;

namespace Cult
{
    public class TriggerDescriptor : StoryObjectDescriptor
    {
    }
}
