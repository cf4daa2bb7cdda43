using System;
using System.Collections.Generic;
using CommonLibrary.Components.Steps;
using DataRecovery.Classes;
using Extractor.HardDrive;

namespace DataRecovery.Steps
{
    /// <summary>
    /// Runs the fast scan of drive.
    /// </summary>
    public class StepLostFileScan : ucStep
    {
        public Drive drive;

        public StepLostFileScan()
        {
        }
    }
}
