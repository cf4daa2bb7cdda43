using System.Collections.Generic;

namespace Extractor.HardDrive
{
    /// <summary>
    /// A file or folder found on a drive. Folders hold the ids of their children.
    /// </summary>
    public class FileSystemElement
    {
        public string Name { get; set; }
        public string Extension { get; set; }
        public long Size { get; set; }
        public bool IsFile { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsIncludeDeleted { get; set; }
        public ulong FileReference { get; set; }
        public List<ulong> Folders { get; private set; } = new List<ulong>();
        public List<ulong> Files { get; private set; } = new List<ulong>();
        public List<ulong> Deleted { get; private set; } = new List<ulong>();
        public long TotalFiles { get; set; }
        public long TotalDeletedFiles { get; set; }
        public int SignatureID { get; set; } = -1;
        /// <summary>
        /// First cluster of a FAT entry; byte offset in the volume of a file the full scan found.
        /// </summary>
        internal long Cluster;
        internal long Offset = -1;
    }
}
