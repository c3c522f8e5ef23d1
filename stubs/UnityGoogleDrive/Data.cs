// Plain stand-in for the UnityGoogleDrive data classes (UnityGoogleDrive.Data: ResourceData, File, TeamDrive) that the
// project's own Drive data classes derive from or refer to. No Drive service is reached.
namespace UnityGoogleDrive.Data
{
    public abstract class ResourceData
    {
        // Identifies the kind of resource, e.g. "drive#file".
        public abstract string Kind { get; }
    }

    public class File : ResourceData
    {
        public override string Kind { get { return "drive#file"; } }
    }

    public class TeamDrive : ResourceData
    {
        public override string Kind { get { return "drive#teamDrive"; } }
    }
}
