/*
 * A job descriptor subclass that adds no members of its own.
 */
namespace Cult
{
    public class JobWithEndDescriptor : JobDescriptor
    {
        public JobWithEndDescriptor() { }
    }
}
