/*
 * Marker descriptor type; FlowDescriptor holds back a flow's outs when one is present.
 */
namespace Cult
{
    public class CheckerDescriptor : StoryObjectDescriptor
    {
        public CheckerDescriptor()
        {
        }
    }
}
