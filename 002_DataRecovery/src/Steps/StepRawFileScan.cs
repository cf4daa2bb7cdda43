using System;
using System.Collections.Generic;
using CommonLibrary.Components.Steps;
using DataRecovery.Classes;
using Extractor.HardDrive;

namespace DataRecovery.Steps
{
    /// <summary>
    /// Runs the full scan of drive.
    /// </summary>
    public class StepRawFileScan : ucStep
    {
        public Drive drive;

        public StepRawFileScan()
        {
        }
    }
}
