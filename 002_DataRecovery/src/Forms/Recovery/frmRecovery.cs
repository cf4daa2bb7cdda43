using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Extractor.HardDrive;

namespace DataRecovery.Forms.Recovery
{
    /// <summary>
    /// Asks for the folder to recover into.
    /// </summary>
    public class frmRecoveryPath : Form
    {
        public frmRecoveryPath()
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Recovers the files into the chosen folder.
    /// </summary>
    public class frmRecovery : Form
    {
        public frmRecovery(Dictionary<FileSystem, List<FileSystemElement>> files)
        {
            throw new NotImplementedException();
        }
    }
}
