using System;
using System.IO;
using System.Windows.Forms;
using CommonLibrary.BaseClasses;

namespace CommonLibrary.Components.Steps
{
    public class TargetFolderSettings : BaseSettings<TargetFolderSettings>
    {
        public string TargetFolder { get; set; }
    }

    /// <summary>
    /// A page asking for the folder to write into; Next stores it in TargetFolderSettings.
    /// </summary>
    public class ucTargetFolderStep : ucStep
    {
        public ucTargetFolderStep(bool allowEmpty, bool createMissing)
        {
            throw new NotImplementedException();
        }
    }
}
