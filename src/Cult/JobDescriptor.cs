/*
 * Descriptor type for jobs that adds nothing to StoryObjectDescriptor.
 */
namespace Cult
{
    public class JobDescriptor : StoryObjectDescriptor
    {
        public JobDescriptor()
        {
        }
    }
}
