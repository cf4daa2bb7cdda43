using System;
using System.Collections.Generic;
using System.IO;

namespace Extractor.HardDrive
{
    /// <summary>
    /// The file system of a drive and what its scans found, as elements keyed by id.
    /// </summary>
    public class FileSystem
    {
        public static ulong LostDirectoryID = 2;
        public static ulong MetaDirectoryID = 3;
        public static ulong RawDirectoryID = 4;

        public ulong RootDirectoryID = 1;

        /// <summary>
        /// The type tree, made by the full scan; null until one ran.
        /// </summary>
        public Dictionary<ulong, FileSystemElement> fullScan;

        /// <summary>
        /// How many files the scans found.
        /// </summary>
        public long Files { get; protected set; }

        /// <summary>
        /// Bytes read by the running RecoverFile.
        /// </summary>
        public long RecoveredProgress { get; protected set; }

        /// <summary>
        /// Percent done of the running scan.
        /// </summary>
        public int Progress { get; protected set; }

        public static FileSystem GetFileSystem(string path, long offset, long size, bool scan)
        {
            throw new NotImplementedException();
        }

        public Dictionary<ulong, FileSystemElement> GetFileSystemElements()
        {
            throw new NotImplementedException();
        }

        public FileSystemElement GetFileSystemElement(ulong id)
        {
            throw new NotImplementedException();
        }

        public FileSystemElement GetTypeSystemElement(ulong id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Walks the directory tree and lists existing and deleted files and folders.
        /// </summary>
        public virtual void FastScan()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Searches the drive for the headers of the signatures SignaturesHelper holds.
        /// </summary>
        public void FullScan()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Stops the running scan.
        /// </summary>
        public void Cancel()
        {
            throw new NotImplementedException();
        }

        public void RecoverFile(FileSystemElement element, string file, out MemoryStream data, long size)
        {
            throw new NotImplementedException();
        }

        public void RecoverFileCancel()
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// A drive whose file system is not known: only a full scan finds files on it.
    /// </summary>
    public class UnknownFS : FileSystem
    {
    }
}
