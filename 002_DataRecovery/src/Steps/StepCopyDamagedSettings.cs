using System;
using System.Collections.Generic;
using CommonLibrary.Components.Steps;
using DataRecovery.Classes;
using Extractor.HardDrive;

namespace DataRecovery.Steps
{
    /// <summary>
    /// How the copy from a damaged drive treats blocks that fail to read.
    /// </summary>
    public class StepCopyDamagedSettings : ucStep
    {
        public CopyDamagedPreset GetPreset()
        {
            throw new NotImplementedException();
        }

        public StepCopyDamagedSettings()
        {
        }
    }
}
