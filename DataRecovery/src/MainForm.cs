/*
 * Hosts the recovery wizard: it builds every step page, sets the default Back and Next names
 * between them, and attaches BeforeStepChange handlers that reroute navigation and hand data (the
 * chosen drive, image file, files to copy, result mode) from one page to the next. Navigation
 * branches on the static ProgrammMode: lost-file and raw recovery go through the drive page, image
 * recovery through the image page, and damaged-drive copying through its own explorer, target,
 * settings and progress pages, while the result page may lead on to a full scan. On load an
 * unregistered copy first shows a trial form, then a background worker checks for a newer version.
 * The finish page can call Init again to rebuild all the steps.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DataRecovery.Classes;
using DataRecovery.Classes.Enums;
using DataRecovery.Forms.Trial;
using DataRecovery.Splash;
using DataRecovery.Steps;
using CommonLibrary.BaseClasses;
using CommonLibrary.BaseForms;
using CommonLibrary.Classes;
using CommonLibrary.Forms;
using CommonLibrary.Helpers;
using Extractor.HardDrive;

namespace DataRecovery
{
    public class MainForm :  BaseWizardForm
    {
        /// <summary>
        /// Static, so it is shared by all instances and survives reruns of Init; the registration
        /// and drive handlers branch on it, and the drive handler can overwrite it with
        /// RawRecovery.
        /// </summary>
        public static ProgrammMode ProgrammMode;
        public StepWelcome stepWelcome;
        public StepRegistration stepRegistration;
        public StepLostFileDrives stepDrives;
        public StepImageBrowse stepImage;
        public StepLostFileScan stepFastScan;
        public StepRawFileScan stepFullScan;
        public StepRawFileType stepRawType;
        public DataRecovery.Steps.StepLostFileResult stepResult;
        public CommonLibrary.Components.Steps.ucExplorerStep<CopyDamagedFileRecord> stepDamagedExplorer;
        public CommonLibrary.Components.Steps.ucTargetFolderStep stepDamagedTarget;
        public StepCopyDamagedSettings stepDamagedSettings;
        public StepCopyDamagedProgress stepDamagedProgress;
        public CommonLibrary.Components.Steps.ucFinishStep stepFinish;
        /// <summary>
        /// Created and started in OnLoad, not in the constructor.
        /// </summary>
        private System.ComponentModel.BackgroundWorker checkForUpdates;

        public MainForm()
        {
            InitializeComponent();
            ProgrammSettingsRSAKey =
                "<RSAKeyValue><Modulus>2/sFFZrjCK+PpWgrVNDK6bqA8AAqFope2nHQ2i8K2JEtKqFWWHvqqhbyxTLGM1JtiYJLaxBw7hxTI2I5n2emorwUxLFdFg09ojBP1AIj3Eo6nXtFOwb2Ob6yqzcXHjEc1qpXgaA8y4CpVGYRYEkBDyXLNuRQcJXTsWoZpi3r+dc=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
            // With the splash enabled, neither CreateSignatureList nor Init is called here; the
            // splash form receives this form and is shown modally, so the constructor does not
            // return until it closes.
            if (BaseSettings<Settings>.GetSettings().IsShowSplash)
            {
                 var frm = new SplashForm(this);
                frm.ShowDialog(this);
            }
            else
            {
                CreateSignatureList();
                Init();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            
            // An unregistered copy shows the trial form modally, so the update check below only
            // starts after that form closes.
            if(!RSA.isRegistered)
            {
                using (var frm = new frmTrial())
                {
                    frm.ShowDialog(this);
                }
            }
            
            // The worker is created on the UI thread, so RunWorkerCompleted, which opens the
            // new-version form, runs on that thread, while the download in DoWork does not.
            checkForUpdates = new System.ComponentModel.BackgroundWorker();
            checkForUpdates.DoWork += checkForUpdates_DoWork;
            checkForUpdates.RunWorkerCompleted += checkForUpdates_RunWorkerCompleted;
            checkForUpdates.RunWorkerAsync();
            base.OnLoad(e);
        }

        /// <summary>
        /// Runs after DoWork, whose Result is the server reply or an empty string; an empty reply,
        /// an error from DoWork or any exception here shows nothing.
        /// </summary>
        private void checkForUpdates_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {
                    var newVersion = e.Result.ToString();
                    if (!string.IsNullOrEmpty(newVersion))
                    {
                        var currentPart = 0;
                        var newPart = 0;
                        var currentParts = ProgrammInfo.Instance.Version.Split('.');
                        var newParts = newVersion.Split('.');
                        // A reply equal to the stored skipped version string is ignored; only an
                        // exact string match counts, so any other text is still compared part by
                        // part.
                        var skipVersion = VersionSettings.GetSettings().SkipVersion;
                        if (newVersion != skipVersion)
                        {
                            // The numeric parts are compared in order up to the first that
                            // differs; a missing part or one that does not parse counts 0. For
                            // example, a current "1.9.0" and a reply of "2.0.1" differ first in 1
                            // against 2, so the new-version form is shown.
                            for (var i = 0; i < Math.Max(currentParts.Length, newParts.Length) && newPart == currentPart; i++)
                            {
                                if (i >= currentParts.Length || !Int32.TryParse(currentParts[i], out currentPart)) currentPart = 0;
                                if (i >= newParts.Length || !Int32.TryParse(newParts[i], out newPart)) newPart = 0;
                            }
                            // Equal versions leave both parts equal when the loop runs out, so no
                            // form appears; an older reply ends with newPart below currentPart and
                            // is also ignored.
                            if (newPart > currentPart)
                            {
                                // Shown modeless with this form as owner, so the wizard stays
                                // usable behind it.
                                var frm = new NewVersionForm(newVersion);
                                frm.Show(this);
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Runs on a worker thread. The query joins product and version with an underscore, so
        /// product P at version 1.2 sends version=P_1.2; a failed download or an empty body leaves
        /// the result as an empty string.
        /// </summary>
        private void checkForUpdates_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            var result = "";
            try
            {
                using (var wc = new System.Net.WebClient())
                {
                    var url = UrlHelper.GetUrl(UrlHelper.UrlType.DataRecovery) + "/system/CheckForUpdates" +
                              string.Format("?version={0}_{1}",
                                  ProgrammInfo.Instance.Product, ProgrammInfo.Instance.Version);
                    var response = wc.DownloadString(url);
                    if (!string.IsNullOrEmpty(response))
                    {
                        result = response;
                    }
                }
            }
            catch
            {

            }
            e.Result = result;
        }

        /// <summary>
        /// Поддерживаемые сигнатуры
        /// </summary>
        public void CreateSignatureList()
        {
            // Keeps only the signatures whose extension appears in the semicolon-separated
            // Extensions.extension list, keyed by ID; Dictionary.Add throws if two kept signatures
            // share an ID.
            Dictionary<Int32, Signatures.FileSignatures> supportedSignatures = new Dictionary<Int32, Signatures.FileSignatures>();
            foreach (var signature in Signatures.SignaturesList.Values)
            {
                // A missing extension becomes a space, which matches only a "*. ;" entry; other
                // extensions are lowercased, so list entries must be lowercase to match.
                var ext = string.IsNullOrEmpty(signature.extension) ? " " : signature.extension.ToLower();
                // The appended semicolon lets the last entry match too: with a list of
                // "*.jpg;*.png" the searched text is "*.jpg;*.png;", which contains "*.png;" for
                // png but not "*.pn;" for pn.
                if ((Extensions.extension + ";").Contains("*." + ext + ";"))
                {
                    supportedSignatures.Add(signature.ID, signature);
                }
            }

            SignaturesHelper.Init(supportedSignatures);


        }

        /// <summary>
        /// Builds the wizard from scratch: loads extensions if needed, loads signatures, resets the
        /// recovered flag, creates fresh step instances, links them and replaces the wizard's
        /// steps. It runs from the constructor's direct path and again through ReInitApp, so each
        /// call yields new step objects carrying only the handlers attached here.
        /// </summary>
        public void Init()
        {
            // Extensions are loaded only while the helper reports it is not initialised; later
            // runs reuse the list already loaded.
            if (!ExtensionsHelper.isInit)
            {
                ExtensionsHelper.LoadExtensions();
            }
            // The same extension list as in CreateSignatureList, so the loaded set and the
            // supported set agree.
            Signatures.LoadSignatures(new List<String>(Extensions.extension.Split(';')));

            Recovery.isRecovered = false;
            SignaturesHelper.Init(null);
            #region steps

            /*Welcome*/
            stepWelcome = new StepWelcome
            {
                Name = "stepWelcome",
            };
            /*Registration*/
            stepRegistration = new StepRegistration
            {
                Name = "stepRegistration"
            };
            /*LostFiles*/
            stepDrives = new StepLostFileDrives
            {
                Name = "stepDrives",
                StepTitle = Strings.STEPLOSTFILES_STEP1_TITLEDES,
                StepBottomText = Strings.STEPLOSTFILES_STEP1_BOTTOMTEXT
            };
            stepImage = new StepImageBrowse
            {
                Name = "stepImage",
                StepTitle = Strings.STEPWELCOME_ACT3_TITLE,
                StepTitleDescription = Strings.IMAGEFILES_STEP1_TITLEDES
            };
            /*CopyDamaged*/
            stepDamagedExplorer = new CommonLibrary.Components.Steps.ucExplorerStep<CopyDamagedFileRecord>(true, false, "*.*", false)
            {
                Name = "stepDamagedExplorer"
            };
            stepFastScan = new StepLostFileScan
            {
                Name = "stepFastScan",
                StepTitle = Strings.STEPLOSTFILES_STEP2_TITLEDES,
                StepBottomText = Strings.STEPLOSTFILES_STEP2_BOTTOMTEXT
            };
            stepResult = new StepLostFileResult
            {
                Name = "stepResult",
                StepTitle = Strings.STEPLOSTFILES_STEP3_TITLEDES,
                StepBottomText = Strings.STEPLOSTFILES_STEP3_BOTTOMTEXT,
                modelType = LostFileResultModel.ModelType.Explorer,
                ShowBottomLine = false,
                SplashType = CommonLibrary.Components.Wizard.ucWizardVerticalSplash.SplashType.Small
            };
            stepFullScan = new StepRawFileScan
            {
                Name = "stepFullScan",
                StepTitle = Strings.STEPRAWFILES_STEP2_TITLEDES,
                StepBottomText = Strings.STEPRAWFILES_STEP2_BOTTOMTEXT
            };
            stepRawType = new StepRawFileType
            {
                Name = "stepRawType",
                StepTitle = Strings.STEPRAWFILES_STEP1_TITLEDES
            };

            stepDamagedTarget = new CommonLibrary.Components.Steps.ucTargetFolderStep(false, false)
            {
                Name = "stepDamagedTarget"
            };
            stepDamagedSettings = new StepCopyDamagedSettings
            {
                Name = "stepDamagedSettings"
            };
            stepDamagedProgress = new StepCopyDamagedProgress
            {
                Name = "stepDamagedProgress"
            };
            
            stepFinish = new CommonLibrary.Components.Steps.ucFinishStep
            {
                Name = "stepFinish"
            };

            
            #endregion

            #region Step properties

            // These NextStep and BackStep values are defaults; the BeforeStepChange handlers
            // attached below rewrite several of them before each move, depending on ProgrammMode
            // and the chosen drive.
            stepWelcome.NextStep = stepRegistration.Name;
            stepWelcome.StepTitleDescription = "www.vendor-site.example";

            stepRegistration.BackStep = stepWelcome.Name;
            stepRegistration.NextStep = stepDrives.Name;
            // This handler picks the real next page from ProgrammMode, so stepDrives above is only
            // the default.
            stepRegistration.BeforeStepChange += StepRegistration_BeforeStepChange;

            stepDrives.BackStep = stepRegistration.Name;
            // Replaced in StepDrives_BeforeStepChange by the fast scan or the file-type page.
            stepDrives.NextStep = stepFastScan.Name;
            stepDrives.BeforeStepChange += StepDrives_BeforeStepChange;
            
            // The image path skips the drive page: Back goes straight to registration and Next to
            // the file types before a full scan.
            stepImage.BackStep = stepRegistration.Name;
            stepImage.NextStep = stepRawType.Name;
            stepImage.BeforeStepChange += StepImage_BeforeStepChange;

            stepFastScan.BackStep = stepDrives.Name;
            stepFastScan.NextStep = stepResult.Name;
            stepFastScan.BeforeStepChange += StepFastScan_BeforeStepChange;

            // The result page gets no fixed Back or Next; its handler chooses Next on each move.
            stepResult.BeforeStepChange +=StepResult_BeforeStepChange;

            // Every path to the full scan passes the file types page, whose Back its handlers set.
            stepRawType.NextStep = stepFullScan.Name;
            stepFullScan.BackStep = stepRawType.Name;
            stepFullScan.NextStep = stepResult.Name;
            stepFullScan.BeforeStepChange += StepFullScan_BeforeStepChange;

            stepDamagedExplorer.StepTitle = Strings.STEPWELCOME_ACT4_TITLE;
            stepDamagedExplorer.StepTitleDescription = Strings.STEPCOPYDAMAGED_STEP1_TITLEDES;
            // Damaged-drive copying runs its own chain: explorer, target folder, settings,
            // progress, then finish.
            stepDamagedExplorer.BackStep = stepRegistration.Name;
            stepDamagedExplorer.NextStep = stepDamagedTarget.Name;

            stepDamagedTarget.StepTitle = Strings.STEPWELCOME_ACT4_TITLE;
            stepDamagedTarget.StepTitleDescription = Strings.STEPCOPYDAMAGED_STEP2_TITLEDES;
            stepDamagedTarget.BackStep = stepDamagedExplorer.Name;
            stepDamagedTarget.NextStep = stepDamagedSettings.Name;

            stepDamagedSettings.StepTitle = Strings.STEPWELCOME_ACT4_TITLE;
            stepDamagedSettings.StepTitleDescription = Strings.STEPCOPYDAMAGED_STEP3_TITLEDES;
            stepDamagedSettings.BackStep = stepDamagedTarget.Name;
            stepDamagedSettings.NextStep = stepDamagedProgress.Name;
            stepDamagedSettings.BeforeStepChange += StepDamagedSettings_BeforeStepChange;

            stepDamagedProgress.StepTitle = Strings.STEPWELCOME_ACT4_TITLE;
            stepDamagedProgress.StepTitleDescription = Strings.STEPCOPYDAMAGED_STEP4_TITLEDES;
            stepDamagedProgress.BackStep = stepDamagedSettings.Name;
            stepDamagedProgress.NextStep = stepFinish.Name;

            stepFinish.StepTitle = Strings.STEPLOSTFILES_STEP4_TITLEDES;
            stepFinish.StepBottomText = "";
            // Only the default; the registration handler sets it to the result page or the
            // damaged-progress page by mode.
            stepFinish.BackStep = stepResult.Name;
            // Next on the finish page returns to the welcome page, and its ReInitApp event
            // rebuilds every step.
            stepFinish.NextStep = stepWelcome.Name;
            stepFinish.ReInitApp += ReInitApp;

            #endregion

            // Clearing first keeps a rerun of Init from leaving old steps behind. Navigation
            // stores these pages' Name strings, and every page named above is added here, the
            // full-scan pair last.
            Wizard.Clear();
            Wizard.AddStep(stepWelcome);

            Wizard.AddStep(stepRegistration);
            Wizard.AddStep(stepDrives);
            Wizard.AddStep(stepImage);


            Wizard.AddStep(stepFastScan);
            Wizard.AddStep(stepResult);

            Wizard.AddStep(stepDamagedExplorer);
            Wizard.AddStep(stepDamagedTarget);
            Wizard.AddStep(stepDamagedSettings);
            Wizard.AddStep(stepDamagedProgress);

            Wizard.AddStep(stepFinish);

            Wizard.AddStep(stepFullScan);
            Wizard.AddStep(stepRawType);
        }

        private void StepDamagedSettings_BeforeStepChange(CommonLibrary.Components.Steps.ucStep step, bool next, ref bool cancel)
        {
            if (next)
            {
                // Only on Next: the explorer's files, the target folder as read from the stored
                // TargetFolderSettings rather than from the target page itself, and the chosen
                // preset are handed to the progress page before it shows.
                stepDamagedProgress.Files = stepDamagedExplorer.Files;
                stepDamagedProgress.TargetFolder = BaseSettings<CommonLibrary.Components.Steps.TargetFolderSettings>.GetSettings().TargetFolder;
                stepDamagedProgress.Preset = stepDamagedSettings.GetPreset();
            }
        }

        private void StepImage_BeforeStepChange(CommonLibrary.Components.Steps.ucStep step, bool next, ref bool cancel)
        {
            if (next)
            {
                // fileName is filled by StepImageBrowse's own handler, which was subscribed in its
                // constructor and so runs before this one on the same cancel flag.
                if (System.IO.File.Exists(stepImage.fileName))
                {
                    // The image file is wrapped as a drive for the full scan, and the file-type
                    // page's Back is pointed at the image page.
                    stepFullScan.drive = new ImageDrive(stepImage.fileName);
                    stepRawType.BackStep = stepImage.Name;
                }
                else
                {
                    cancel = true;
                }
            }
        }

        private void StepRegistration_BeforeStepChange(CommonLibrary.Components.Steps.ucStep step, bool next, ref bool cancel)
        {
            // A mode outside these cases leaves NextStep and the finish page's Back unchanged.
            switch (ProgrammMode)
            {
                case ProgrammMode.LostRecovery:
                case ProgrammMode.RawRecovery:
                        // Lost and raw recovery both go to the drive page; the drive handler
                        // splits them later.
                        step.NextStep = stepDrives.Name;
                        stepFinish.BackStep = stepResult.Name;
                        break;
                case ProgrammMode.ImageRecovery:
                    step.NextStep = stepImage.Name;
                    stepFinish.BackStep = stepResult.Name;
                    break;
                case ProgrammMode.DamagedDrive:
                    step.NextStep = stepDamagedExplorer.Name;
                    // Back from the finish page must return into the copy chain, which never
                    // visits the result page.
                    stepFinish.BackStep = stepDamagedProgress.Name;
                    break;
            }

        }

        /// <summary>
        /// Wired to the finish page; Init clears the wizard and creates new steps, and GC.Collect
        /// then forces a collection so the dropped step instances can be reclaimed.
        /// </summary>
        private void ReInitApp(object sender, EventArgs e)
        {
            Init();
            GC.Collect();
        }
        private void StepResult_BeforeStepChange(CommonLibrary.Components.Steps.ucStep step, bool next, ref bool cancel)
        {
            // There is no next check, so this runs on Back as well. With no fullScan result on the
            // selected drive's file system, Next leads to the file-type page and a full scan of
            // that same drive, whose Back returns here; otherwise Next goes to the finish page.
            if (stepResult.selectedDrive.fileSystem.fullScan == null)
            {
                /*Запус полного сканирования*/
                stepFullScan.drive = stepResult.selectedDrive;
                stepResult.NextStep = stepRawType.Name;
                stepRawType.BackStep = stepResult.Name;
            }
            else
            {
                stepResult.NextStep = stepFinish.Name;
            }
        }

        private void StepDrives_BeforeStepChange(CommonLibrary.Components.Steps.ucStep step, bool next, ref bool cancel)
        {
            if (next)
            {
                var drive = stepDrives.SelectedDrive;
                if (drive != null)
                {

                    //Опраделяем файловую систему драйвое
                    drive.fileSystem = FileSystem.GetFileSystem(drive.GetPath(), Convert.ToInt64(drive.StartingOffset), Convert.ToInt64(drive.Size), false);
                    if (drive.fileSystem == null || drive.fileSystem is UnknownFS)
                    {
                        ProgrammMode = ProgrammMode.RawRecovery;
                    }
                    // Other modes leave NextStep as it was.
                    switch (ProgrammMode)
                    {
                        case ProgrammMode.LostRecovery:
                            stepFastScan.drive = drive;
                            stepDrives.NextStep = stepFastScan.Name;
                            break;
                        case ProgrammMode.RawRecovery:
                            stepFullScan.drive = drive;
                            stepDrives.NextStep = stepRawType.Name;
                            stepRawType.BackStep = stepDrives.Name;
                            break;
                    }

                }
                else
                {
                    // With no drive selected the move is cancelled.
                    cancel = true;
                }
            }
        }

        private void StepFastScan_BeforeStepChange(CommonLibrary.Components.Steps.ucStep step, bool next, ref bool cancel)
        {
            // Runs in either direction; the result page is told to show the fast scan's drive in
            // explorer form.
            stepResult.modelType = LostFileResultModel.ModelType.Explorer;
            stepResult.selectedDrive = stepFastScan.drive;
        }
        private void StepFullScan_BeforeStepChange(CommonLibrary.Components.Steps.ucStep step, bool next, ref bool cancel)
        {
            // The same hand-off after a full scan, but the result page shows its results by file
            // type.
            stepResult.modelType = LostFileResultModel.ModelType.FileTypes;
            stepResult.selectedDrive = stepFullScan.drive;
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose call, when disposing is true.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.SuspendLayout();
            // 
            // Wizard
            // 
            this.Wizard.LeftSplashBottomColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(245)))), ((int)(((byte)(233)))));
            this.Wizard.LeftSplashBottomColorSmall = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(245)))), ((int)(((byte)(233)))));
            this.Wizard.LeftSplashImageBgTile = global::DataRecovery.Properties.Resources.Tile_PHOTO;
            this.Wizard.LeftSplashImageBottomSmall = global::DataRecovery.Properties.Resources.SmallLeftSplash_PHOTO;
            this.Wizard.LeftSplashImageCenterNormal = global::DataRecovery.Properties.Resources.LeftSplash_PHOTO;
            this.Wizard.LeftSplashTopColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(245)))), ((int)(((byte)(233)))));
            this.Wizard.LeftSplashTopColorSmall = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(245)))), ((int)(((byte)(233)))));
            this.Wizard.Size = new System.Drawing.Size(784, 562);
            this.Wizard.StepControlsBorderColorDark = System.Drawing.SystemColors.ActiveBorder;
            this.Wizard.StepHeadBackgroundImage = global::DataRecovery.Properties.Resources.paper_fibers_white;
            this.Wizard.StepHeadColor = System.Drawing.Color.White;
            this.Wizard.StepHeaderBorderColor = System.Drawing.Color.Orange;
            this.Wizard.StepHeadTextColor = System.Drawing.Color.DimGray;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 562);
            this.Icon = global::DataRecovery.Properties.Resources.app_PHOTO;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Total Photo Recovery";
            this.ResumeLayout(false);

        }

        #endregion
    }

}
