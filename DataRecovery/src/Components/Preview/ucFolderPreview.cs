/*
 * Shows a summary of one folder element: how many entries it holds, how many deleted entries it
 * lists, and its file reference.
 */
using System;
using System.Windows.Forms;
using DataRecovery.Classes;
using Extractor.HardDrive;

namespace DataRecovery.Components.Preview
{
    public partial class ucFolderPreview : UserControl
    {
        public ucFolderPreview(FileSystemElement fileSystemElement)
        {
            InitializeComponent();
            // Files and subfolders are counted together; for example, 3 files and 2 folders show
            // 5.
            lblElements.Text = string.Format("Exists Elements: {0}", fileSystemElement.Files.Count + fileSystemElement.Folders.Count);
            lblDeleted.Text = string.Format("Deleted: {0}", fileSystemElement.Deleted.Count);
            lblID.Text = string.Format("Id: {0}", fileSystemElement.FileReference);
        }
    }
}
