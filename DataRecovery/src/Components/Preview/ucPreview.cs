/*
 * Hosts a tabbed panel for one selected file system element: a Preview tab holding a single reused
 * ucPreviewFile, a Properties grid and an icon legend. GeneratePreview stores the drive and
 * element and passes them to the grid and to the preview control. The Recover and Hex view buttons
 * act only on those stored values, so they do nothing until a valid pair has been given.
 * KillThread forwards to the preview control's worker.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DataRecovery.Classes;
using DataRecovery.HexViewer;
using Extractor.HardDrive;

namespace DataRecovery.Components.Preview
{
    public partial class ucPreview : UserControl
    {
        /// <summary>
        /// Created once in the constructor and reused for every selection; its Init cancels and
        /// replaces any running read.
        /// </summary>
        private ucPreviewFile previewFile;
        private FileSystemElement element = null;
        private Drive drive = null;

        #region Constructor

        public ucPreview()
        {
            InitializeComponent();
            previewFile = new ucPreviewFile();
            previewFile.Dock = DockStyle.Fill;
            bpPreviewContainer.Controls.Add(previewFile);
            tpPreview.Text = Strings.PREVIEW_TABPREVIEW;
            tpProperties.Text = Strings.PREVIEW_TABPROPERTIES;

            tpLegend.Text = Strings.STEPLOSTFILES_STEP3_LEGEND_LEGEND;
            lblFolder.Text = Strings.STEPLOSTFILES_STEP3_LEGEND_FOLDER;
            lblDelFolder.Text = Strings.STEPLOSTFILES_STEP3_LEGEND_DELFLD;
            lblFile.Text = Strings.STEPLOSTFILES_STEP3_LEGEND_FILE;
            lblDelFile.Text = Strings.STEPLOSTFILES_STEP3_LEGEND_DELFILE;
        } 
        #endregion

        #region slots
        private void btnRecovery_Click(object sender, EventArgs e)
        {
            if (drive != null && drive.fileSystem != null && element != null)
            {
                // Recovery.Go takes a map from file system to elements; here it holds one entry
                // with only the selected element.
                Recovery.Go(new Dictionary<FileSystem, List<FileSystemElement>>() { { drive.fileSystem, new List<FileSystemElement>() { element } } },this);
            }

        }

        private void btnHexView_Click(object sender, EventArgs e)
        {
            if (drive != null && element != null)
            {
                // Folders are passed as null, so the viewer gets only the drive.
                frmHexViewer hexViewerForm = new frmHexViewer(drive, element.IsFile ? element : null);
                hexViewerForm.ShowDialog(this);
            }
        }

        #endregion
        #region Public methods

        public void GeneratePreview(Drive _drive, FileSystemElement _fileSystemElement)
        {
            // Incomplete input is ignored, so the previous selection stays shown and stays the
            // target of both buttons.
            if (_drive != null && _drive.fileSystem != null && _fileSystemElement != null)
            {
                this.drive = _drive;
                this.element = _fileSystemElement;
                pgFile.SelectedObject = element;
                previewFile.Init(drive, _fileSystemElement);
            }
        }

        public void KillThread()
        {
            if (previewFile != null)
            {
                previewFile.KillThread();
            }
        } 
        #endregion

        private void btnRecovery_Paint(object sender, PaintEventArgs e)
        {

        }
    }
}
