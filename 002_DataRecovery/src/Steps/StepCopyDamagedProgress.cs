using System;
using System.Collections.Generic;
using CommonLibrary.Components.Steps;
using DataRecovery.Classes;
using Extractor.HardDrive;

namespace DataRecovery.Steps
{
    /// <summary>
    /// Copies the files from the damaged drive.
    /// </summary>
    public class StepCopyDamagedProgress : ucStep
    {
        public List<CopyDamagedFileRecord> Files;
        public string TargetFolder;
        public CopyDamagedPreset Preset;

        public StepCopyDamagedProgress()
        {
        }
    }
}
