/*
 * Data record for one Drive change entry. Kind is fixed to "drive#change", the other properties
 * have private setters so outside code can only read them, and Removed and Time are nullable so
 * they can stay unset.
 */
using System;

namespace UnityGoogleDrive.Data
{
    public class Change : ResourceData
    {
        #region ResourceData
        public override string Kind { get { return "drive#change"; } }
        #endregion

        public string FileId { get; private set; }
        public bool? Removed { get; private set; }
        public DateTime? Time { get; private set; }
        public File File { get; private set; }
        public string Type { get; private set; }
        public string TeamDriveId { get; private set; }
        public TeamDrive TeamDrive { get; private set; }
    }
}
