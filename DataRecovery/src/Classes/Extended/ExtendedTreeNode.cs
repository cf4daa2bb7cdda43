/*
 * A WinForms tree node that also carries a Drive, a numeric Reference and an IsFile flag, so each
 * node holds the data it stands for.
 */
using System.Windows.Forms;
using Extractor.HardDrive;

namespace DataRecovery.Classes.Extended
{
    public class ExtendedTreeNode : TreeNode
    {
        private bool isFile;
        public Drive Drive { get; set; }
        public ulong Reference { get; set; }
        public bool IsFile
        {
            get { return isFile; }
            set { isFile = value; }
        }
    }

}
