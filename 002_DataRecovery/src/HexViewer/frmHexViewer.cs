using System;
using System.Windows.Forms;
using Extractor.HardDrive;

namespace DataRecovery.HexViewer
{
    /// <summary>
    /// Shows the bytes of an element, or of the drive's first sectors when element is null.
    /// </summary>
    public class frmHexViewer : Form
    {
        public frmHexViewer(Drive drive, FileSystemElement element)
        {
            throw new NotImplementedException();
        }
    }
}

namespace hexplorer.UI
{
    /// <summary>
    /// Offset, hex bytes and characters of a block of data.
    /// </summary>
    public class HexBox : System.Windows.Forms.Control
    {
    }
}
