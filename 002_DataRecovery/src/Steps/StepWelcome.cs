using System;
using System.Collections.Generic;
using CommonLibrary.Components.Steps;
using DataRecovery.Classes;
using Extractor.HardDrive;

namespace DataRecovery.Steps
{
    /// <summary>
    /// The first page: the four jobs; the choice sets MainForm.ProgrammMode.
    /// </summary>
    public class StepWelcome : ucStep
    {

        public StepWelcome()
        {
        }
    }
}
