/*
 * Holds the state of one file in a damaged-file copy: bytes copied, status, percent, bad-sector
 * count and error text, on top of the base record. It also builds the destination folder for the
 * file from a target root.
 */
using System;
using System.Collections.Generic;
using CommonLibrary.BaseClasses;
using DataRecovery.Classes.Enums;
using System.IO;

namespace DataRecovery.Classes
{
    public class CopyDamagedFileRecord : FileRecordBase
    {
        public long CopyedLength { get; set; }
        public CopyDamagedFileStatus Status { get; set; }
        public int Percent { get; set; }
        public int BadSectors { get; set; }
        public string Error { get; set; }

        public string GetNewPath(string target)
        {
            string tmp = "";
            if (!String.IsNullOrEmpty(target))
            {
                tmp += target;
            }
            if (!String.IsNullOrEmpty(target) && target[target.Length - 1] != System.IO.Path.DirectorySeparatorChar)
            {
                target += System.IO.Path.DirectorySeparatorChar;
            }
            // Everything up to and including the first colon in Path is dropped, and the rest is
            // appended to the target with a trailing separator. Example: target "D:\Out" and Path
            // "C:\Docs\A" give "\Docs\A\", so the result is "D:\Out\Docs\A\". A Path with no colon
            // adds nothing.
            if (!String.IsNullOrEmpty(this.Path) && this.Path.IndexOf(":") > -1)
            {
                string foldersPath = this.Path.Remove(0, this.Path.IndexOf(":") + 1);
                if (!String.IsNullOrEmpty(foldersPath))
                {
                    if (foldersPath[foldersPath.Length - 1] != System.IO.Path.DirectorySeparatorChar)
                    {
                        foldersPath += System.IO.Path.DirectorySeparatorChar;
                    }
                    tmp += foldersPath;
                }
            }
            return tmp;
        }
    }
}
