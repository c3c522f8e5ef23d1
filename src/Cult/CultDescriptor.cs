/*
 * Descriptor type with no data of its own; its Start and Update are empty.
 */
namespace Cult
{
    public class CultDescriptor : StoryObjectDescriptor
    {
        public CultDescriptor()
        {
        }

        void Start()
        {
        }

        void Update()
        {
        }
    }
}
