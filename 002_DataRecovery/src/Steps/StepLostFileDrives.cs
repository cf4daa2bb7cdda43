using System;
using System.Collections.Generic;
using CommonLibrary.Components.Steps;
using DataRecovery.Classes;
using Extractor.HardDrive;

namespace DataRecovery.Steps
{
    /// <summary>
    /// Lists the machine's drives; SelectedDrive is the chosen one.
    /// </summary>
    public class StepLostFileDrives : ucStep
    {
        public Drive SelectedDrive { get; private set; }

        public StepLostFileDrives()
        {
        }
    }
}
