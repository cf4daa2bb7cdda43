using System;
using System.Collections.Generic;
using CommonLibrary.Components.Steps;
using DataRecovery.Classes;
using Extractor.HardDrive;

namespace DataRecovery.Steps
{
    /// <summary>
    /// The found files as a tree, with a preview and statistics.
    /// </summary>
    public class StepLostFileResult : ucStep
    {
        public LostFileResultModel.ModelType modelType;
        public Drive selectedDrive;

        public StepLostFileResult()
        {
        }
    }
}
