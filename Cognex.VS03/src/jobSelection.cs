using System;
using NetworkConfiguration = Cognex.Checker.SDK.Core.RPC.NetworkConfiguration;
using XmlRpcException = Cognex.Checker.SDK.Core.RPC.XmlRpcException;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using Cognex.Windows.Forms;
using System.Drawing;
using Cognex.Utilities;
using Cognex.VS03;
using Cognex.VS03Shared;
using System.Resources;
using System.Runtime.Versioning;

namespace Cognex.VS03
{
    /// <summary>
    /// Summary description for JobSelection.
    /// </summary>
    public class JobSelection : FormBase
    {
        /// <summary>
        /// Number of the columns we should use when we display job slots.
        /// </summary>
        private const int kColumnCountInOneJobColumn = 3;
        /// <summary>
        /// Width of pictureBox
        /// </summary>
        private const int kImageWidth = 30;

        /// <summary>
        /// List manintaining picture boxes that show whether
        /// corresponding job slot jobs need translation.
        /// </summary>
        List<System.Windows.Forms.PictureBox> pictureBoxes_ = new List<System.Windows.Forms.PictureBox>();

        private JobTranslationProgress progressForm_;
        /// <summary>
        /// Sensor we are bootmanaging
        /// </summary>
        private Sensor sensor_;
        /// <summary>
        /// Settings object containing the personality configuration
        /// </summary>
        private PersonalityConfiguration personalityConfig_;
        private NetworkConfiguration networkConfig_;
        // Directory entries we read from the sensor
        string[] dirEntry_;

        // Status hash table for the jobs in dirEntry_.
        // Key: file name, Value: TranslatableStatus
        System.Collections.Hashtable jobStatus_;

        // Number of job slots in sensor
        private int jobSlotCount_;

        // number of columns we need to put job slot selection combo boxes in
        private int jobColumnsCount_;

        // number of rows in one job slot column.
        private int numberOfRowsInOneColumn_;

        // Job files we can select as a job slot jobs
        private string[] selectableJobs_;
        private bool explicitBootJobEnabled_;
        private string explicitBootJob_;

        /// <summary>
        /// The error bitmap, used to flag irrevocably broken jobs, please invoke
        /// the getter instead of using the field directly.
        /// </summary>
        static Bitmap errorBitmap_;

        /// <summary>
        /// The caution bitmap, used to flag jobs that need translation, please
        /// invoke the getter instead of using the field directly.
        /// </summary>
        static Bitmap cautionBitmap_;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTip1;
        private Cognex.Windows.Forms.TextItemsProvider textItemsProvider_;
        private CustomInlayPanel inlay_;
        private CustomPanel pnlMain_;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private CustomButton cmdCancel_;
        private CustomButton cmdOK_;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableJobs_;
        private System.Windows.Forms.PictureBox picTranslate_;
        private System.Windows.Forms.ComboBox cboJobSlot_;
        private System.Windows.Forms.Label lblSlot_;
        private Cognex.Windows.Forms.CustomMultilineLcd labelDescription_;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private Cognex.Windows.Forms.CustomGroupBox grpBootJob_;
        private System.Windows.Forms.TableLayoutPanel tblBootJob_;
        private System.Windows.Forms.RadioButton radioRunningJob_;
        private System.Windows.Forms.RadioButton radioExplicitJob_;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.ComboBox cboBootJobs_;
        private System.Windows.Forms.PictureBox picTranslateBootJob_;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label19;
        private System.ComponentModel.BackgroundWorker worker_;

        /// <summary>
        /// Enumeration expressing the translation status of the given file.
        /// </summary>
        private enum TranslationStatus
        {
            Okay,
            Failed,
            Canceled,
        }

        // CompatibilityFailureCauses that the user would probably want to override
        // NOTE: Due to FlashFileinfo.xml containing in xml deserialized form, the
        //       order matters here because our list is compared for identicality
        //       to the list in the sensor.  This is an artifact of how the legacy
        //       deserializers used to function.

        private static Cognex.VS03Shared.CompatibilityFailureCause[] knownOkayFailureCauses_ = {
            Cognex.VS03Shared.CompatibilityFailureCause.SENSOR_TOO_SLOW,
            Cognex.VS03Shared.CompatibilityFailureCause.PERSONALITY_DIFFERENCES
        };

        /// <summary>
        /// Constructor used in production mode.
        /// </summary>
        /// <param name="runnerPlatform">Platform the job selection is running on</param>
        public JobSelection(RunnerPlatform runnerPlatform)
        {
            InitializeComponent();

            // The label which explains the purpose of job selection dialog is not needed
            // on the factory floor.
            if (runnerPlatform == RunnerPlatform.FactoryFloor)
            {
                labelDescription_.Visible = false;
            }
        }

        /// <summary>
        /// Constructor used in development mode.
        /// </summary>
        /// <param name="runnerPlatform">Platform the job selection is running on</param>
        /// <param name="sensor">Connected sensor</param>
        /// <param name="sensorTypeName">Sensor display name</param>
        /// <param name="personalityConfig">Personality configuration</param>
        /// <param name="networkConfig">Network configuration</param>
        public JobSelection(RunnerPlatform runnerPlatform, Sensor sensor, string sensorTypeName, PersonalityConfiguration personalityConfig, NetworkConfiguration networkConfig)
        {
            if (sensor == null)
            {
                throw new ArgumentNullException("sensor");
            }

            InitializeComponent();

            // Set up background worker
            worker_.WorkerReportsProgress = true;
            worker_.DoWork += new System.ComponentModel.DoWorkEventHandler(OnBackgroundWorkerDoWork);
            worker_.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(OnBackgroundWorkerRunWorkerCompleted);
            worker_.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(OnWorkerProgressChanged);

            // The label which explains the purpose of job selection dialog is not needed
            // on the factory floor.
            if (runnerPlatform == RunnerPlatform.FactoryFloor)
            {
                labelDescription_.Visible = false;
            }
            else
            {
                // The description in the Ui is templated to hold the product name.
                // Format the description so that it has the product name.
                labelDescription_.Text = String.Format(CultureInfo.CurrentUICulture, labelDescription_.Text, sensorTypeName);
            }

            this.sensor_ = sensor;
            this.personalityConfig_ = personalityConfig;
            this.networkConfig_ = networkConfig;

            this.jobSlotCount_ = sensor.GetNumJobSlots();
            this.pictureBoxes_.Capacity = this.jobSlotCount_;

            if (sensor_.IsSimulator)
            {
                textItemsProvider_.SetSelectedIndex(labelDescription_, 1);
                cmdOK_.Enabled = false;
                tableJobs_.Enabled = false;
            }

            SetupJobSlotTableColumns();
            CreateJobSlotTableControls();

            ResizeFormWidthIfNeeded();
            // Fill in combo boxes after the form has been shown
            Shown += new System.EventHandler(OnFormShown);
        }

        /// <summary>
        /// Called after the form has been shown, we fill in the entries in
        /// our list of files from the sensor.
        /// </summary>
        /// <param name="sender">Object raising this event</param>
        /// <param name="e">Arguments for this event</param>
        [ResourceExposure(ResourceScope.None)]
        [ResourceConsumption(ResourceScope.Machine, ResourceScope.Machine)]
        public void OnFormShown(object sender, EventArgs e)
        {
            if (sensor_.IsSimulator)
            {
                return;
            }

            progressForm_ = new JobTranslationProgress();
            progressForm_.Location = new System.Drawing.Point(Location.X + (this.Width - progressForm_.Width) / 2, Location.Y + (this.Height - progressForm_.Height) / 2);

            BeginInvoke(new MethodInvoker(() =>
            {
                progressForm_.ShowDialog();
                progressForm_.Dispose();
            }));

            // start background worker
            worker_.RunWorkerAsync();
        }

        /// <summary>
        /// Doing main background work.
        /// </summary>
        /// <param name="sender">background worker</param>
        /// <param name="e">event argument: job status</param>
        private void OnBackgroundWorkerDoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Get incompatible jobs' statuses for all jobs in the list.
            CompatibilityStatus[] fileGroupStatuses = sensor_.Rpc.GetAllJobsCompatibility(
                personalityConfig_.SelectedPersonality, personalityConfig_.SelectedIOMode, networkConfig_.FactoryFloorProtocolsEnabled, new Version("7.0.18.0"));

            // Key: file name, Value: TranslatableStatus
            jobStatus_ = new System.Collections.Hashtable();

            List<string> incompatibles = new List<string>();

            int progress = 0;
            bool dummyBool;
            foreach (CompatibilityStatus jobStatus in fileGroupStatuses)
            {
                dummyBool = false;

                Document.TranslatableStatus? translatability = GetOneJobFileTranslationStatus(sensor_, jobStatus, out dummyBool);

                if (translatability != null)
                {
                    jobStatus_.Add(jobStatus.filename, translatability);
                }

                if (dummyBool == true)
                {
                    incompatibles.Add(jobStatus.filename);
                }

                ++progress;
                worker_.ReportProgress(progress * 100 / fileGroupStatuses.Length);
            }

            dirEntry_ = incompatibles.ToArray();
            Array.Sort(dirEntry_);

            selectableJobs_ = personalityConfig_.selectableJobs_[personalityConfig_.SelectedPersonality].jobs_;
            explicitBootJob_ = personalityConfig_.selectableJobs_[personalityConfig_.SelectedPersonality].explicitBootJobName_;
            explicitBootJobEnabled_ = personalityConfig_.selectableJobs_[personalityConfig_.SelectedPersonality].explicitBootJobEnabled_;
        }

        /// <summary>
        /// Called when the background worker finishes background work.
        /// </summary>
        /// <param name="sender">background worker</param>
        /// <param name="e">background worker event argument</param>
        [ResourceExposure(ResourceScope.None)]
        [ResourceConsumption(ResourceScope.Machine, ResourceScope.Machine)]
        private void OnBackgroundWorkerRunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            progressForm_.Close();
            if (e.Error != null)
            {
                Utility.ShowMessageBox(this, e.Error.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                cmdOK_.Enabled = false;
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                return;
            }
            jobStatus_.Add(Cognex.VS03.Properties.Resources.NoJobSelected, Document.TranslatableStatus.NotNeeded);
            // Fill in the job selection combo boxes.
            FillJobComboBoxes();
            Initialize(cboBootJobs_, explicitBootJob_, picTranslateBootJob_, Document.TranslatableStatus.Translatable);

            // Set the default boot job
            radioExplicitJob_.Checked = explicitBootJobEnabled_;
            radioRunningJob_.Checked = !explicitBootJobEnabled_;

            System.Windows.Forms.Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Show downloading progress.
        /// </summary>
        /// <param name="sender">background worker</param>
        /// <param name="e">background worker progress event argument</param>
        private void OnWorkerProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            progressForm_.progressBar_.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Set up job slot table columns. This method sets the position and the row span 
        /// of the job slot selector by putting them into a DLL based table layout panel.
        /// </summary>
        private void SetupJobSlotTableColumns()
        {
            // number of columns we should use is 1 for sensor with 16 or
            // less job slots, and (jobSlotCount_ / 16) for sensor with more
            // than 16 job slots.
            this.jobColumnsCount_ = (this.jobSlotCount_ <= 16) ? 1 : this.jobSlotCount_ / 16;

            // number of rows we should use for one job slot column (note that
            // we assume that job slot count is divisible by 16 if job column
            // has more than one columns).
            this.numberOfRowsInOneColumn_ = this.jobSlotCount_ / this.jobColumnsCount_;

            this.tableJobs_.RowCount = this.numberOfRowsInOneColumn_;
            this.tableJobs_.ColumnCount = kColumnCountInOneJobColumn * this.jobColumnsCount_;

            if (this.jobColumnsCount_ == 1)
            {
                return;
            }

            // border column style is set to a fixed value.
            TableLayoutColumnStyleCollection styles = this.tableJobs_.ColumnStyles;
            for (int i = kColumnCountInOneJobColumn; i < this.tableJobs_.ColumnCount; ++i)
            {
                styles.Add(new ColumnStyle());
            }

            int columnNo = 0;
            foreach (ColumnStyle style in styles)
            {
                if ((columnNo % kColumnCountInOneJobColumn) != (kColumnCountInOneJobColumn - 1))
                {
                    style.SizeType = SizeType.AutoSize;
                }
                else
                {
                    style.SizeType = SizeType.Absolute;
                    style.Width = kImageWidth;
                }
                ++columnNo;
            }
        }

        /// <summary>
        /// Create job label, combo box, picture boxes. Then place
        /// them in proper positions in the table layout panel.
        /// </summary>
        private void CreateJobSlotTableControls()
        {
            // create job label, combo box, picture box for each slot.
            for (int i = 0; i < this.jobColumnsCount_; ++i)
            {
                CreateControlsInOneJobColumn(i, (0 < i) ? true : false);
            }
        }

        /// <summary>
        /// Create controls (label, combo box, picture boxes for job slots)
        /// in one job column. Then place them into the job slot column.
        /// Place them from top to bottom.
        /// </summary>
        /// <param name="jobColumn">The number of the job column we create job label, combo box and picture boxes.</param>
        /// <param name="createFirstRow">
        /// Set to true when we should create all job controls in the column.
        /// Set to false when the first row of the column is initialized in the designer.
        /// </param>
        private void CreateControlsInOneJobColumn(int jobColumn, bool createFirstRow)
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JobSelection));

            // set linear indexes of job slot selectors to pictureBoxes_
            int firstRow = 0;
            // create first column here only when requested by the argument.
            if (createFirstRow == false)
            {
                resources.ApplyResources(this.lblSlot_, this.lblSlot_.Name);
                resources.ApplyResources(this.cboJobSlot_, this.cboJobSlot_.Name);
                resources.ApplyResources(this.picTranslate_, this.picTranslate_.Name);
                this.lblSlot_.Text = string.Format(CultureInfo.CurrentUICulture, resources.GetString("lblSlot_.Text"), jobColumn * this.numberOfRowsInOneColumn_);

                this.pictureBoxes_.Insert(jobColumn * this.numberOfRowsInOneColumn_, this.picTranslate_);

                firstRow = 1;
            }

            // create column row by row.
            for (int rowNo = firstRow; rowNo < this.numberOfRowsInOneColumn_; ++rowNo)
            {
                int linearIndex = jobColumn * this.numberOfRowsInOneColumn_ + rowNo;

                // Job number (or label)
                Label jobLabel = new Label();
                resources.ApplyResources(jobLabel, this.lblSlot_.Name);
                jobLabel.Text = string.Format(CultureInfo.CurrentUICulture, resources.GetString("lblSlot_.Text"), linearIndex);
                jobLabel.Name = this.lblSlot_.Name;

                // Job slot selector (combo box)
                ComboBox jobComboBox = new ComboBox();
                jobComboBox.DrawMode = this.cboJobSlot_.DrawMode;
                jobComboBox.DropDownStyle = this.cboJobSlot_.DropDownStyle;
                resources.ApplyResources(jobComboBox, this.cboJobSlot_.Name);
                jobComboBox.Name = this.cboJobSlot_.Name;
                
                jobComboBox.Tag = "";
                // picture box
                PictureBox jobPictureBox = new PictureBox();
                resources.ApplyResources(jobPictureBox, this.picTranslate_.Name);
                jobPictureBox.Name = this.picTranslate_.Name;
                jobPictureBox.TabStop = false;
                this.toolTip1.SetToolTip(jobPictureBox, resources.GetString("picTranslate_.ToolTip"));

                // the position of the label and the combo box in the job slot table layout
                this.tableJobs_.Controls.Add(jobLabel, kColumnCountInOneJobColumn * jobColumn, rowNo);

                // the position of the combo box in the job slot table layout
                this.tableJobs_.Controls.Add(jobComboBox, kColumnCountInOneJobColumn * jobColumn + 1, rowNo);

                // the position of the picture box in the job slot table layout
                this.tableJobs_.Controls.Add(jobPictureBox, kColumnCountInOneJobColumn * jobColumn + 2, rowNo);

                // set the picture box to the list
                this.pictureBoxes_.Insert(linearIndex, jobPictureBox);
            }
        }

        /// <summary>
        /// Fill the job slot combo boxes with the jobs found on the sensor,
        /// select the job configured for each slot and associate the slot's
        /// picture box and the translation status of the selected job.
        /// </summary>
        private void FillJobComboBoxes()
        {
            for (int j = 0; j < this.jobColumnsCount_; ++j)
            {
                for (int i = 0; i < this.numberOfRowsInOneColumn_; ++i)
                {
                    int linearIndex = j * this.numberOfRowsInOneColumn_ + i;

                    ComboBox combo = this.tableJobs_.GetControlFromPosition(kColumnCountInOneJobColumn * j + 1, i) as ComboBox;
                    
                    string selectedJob = (linearIndex < selectableJobs_.Length) ? this.selectableJobs_[linearIndex] : null;
                    if (string.IsNullOrEmpty(selectedJob))
                    {
                        selectedJob = null;
                    }

                    Document.TranslatableStatus translatability = (string.IsNullOrEmpty(selectedJob) || !jobStatus_.ContainsKey(selectedJob)) ?
                        Document.TranslatableStatus.NotNeeded : (Document.TranslatableStatus)jobStatus_[selectedJob];

                    Initialize(combo, selectedJob, GetPictureBoxByLinearIndex(linearIndex), translatability);
                }
            }
        }

        /// <summary>
        /// Get a job file's translation status against the sensor.
        /// </summary>
        /// <param name="sensor">
        /// Target sensor to check the file against
        /// </param>
        /// <param name="jobStatus">
        /// A compatibility status instance to describe this job
        /// </param>
        /// <param name="compatible">
        /// Return value: if the file is compatible.
        /// </param>
        /// <returns>
        /// <see cref="Document.TranslatableStatus"/>: 
        /// </returns>
        /// <exception cref="Cognex.VS03.XmlRpcException">
        /// Throws <see cref="Cognex.VS03.XmlRpcException"/> exception when there
        /// are crucial errors communicating with the sensor.
        /// </exception>
        private static Document.TranslatableStatus? GetOneJobFileTranslationStatus(Sensor sensor, CompatibilityStatus jobStatus, out bool compatible)
        {
            compatible = false;

            // Check if it is compatible as is.
            bool fileCompatible = jobStatus.isCompatible();
            bool crucialError = false;

            // We might have a special case where the only causes of concern are
            // things that the user could make an informed decision about.  In this
            // case, we do not consider the file to be incompatible, but pop UI to
            // indicate a warning that says it is incompatible.  If the file is no
            // longer compatible with these allowable errors the file is not handed
            // over the the translator.

            if (fileCompatible == false)
            {
                int numberOfWarningCauses = 0;
                foreach (Cognex.VS03Shared.CompatibilityFailureCause cause in knownOkayFailureCauses_)
                {
                    if (jobStatus.CheckFailureCause(cause))
                    {
                        numberOfWarningCauses++;
                    }
                }

                if (jobStatus.compatibilityFailures.Length == numberOfWarningCauses)
                {
                    fileCompatible = true;
                    crucialError = true;
                }
            }

            // If it was compatible, fill out the compatible out parameter and continue.
            if (fileCompatible)
            {
                compatible = true;

                // Due to some of the remapping logic that occurs inside PC-Vision as
                // we go through bootmagic's generation process, its possible we deal
                // with a file that really should be pushed into the translator to make
                // a working file instead of one simply marked as compatible as is.
                return (crucialError == true) ? Document.TranslatableStatus.Translatable : Document.TranslatableStatus.NotNeeded;
            }
            // The file is not compatible as is, we now see if its failures are in the translatable set, when
            // translatable things are in the set, record it in the return out parameter and set the status appropriately.
            else
            {
                if (jobStatus.CheckFailureCause(Cognex.VS03Shared.CompatibilityFailureCause.FLAGS))
                {
                    LoadInfo loadInfo = null;
                    loadInfo = sensor.Rpc.FlashLoad(jobStatus.filename);

                    Document.ContentStatus dummy;
                    bool dummyBoolArg = false;
                    string contents = Document.CheckDocumentContents(null,
                        sensor,
                        loadInfo.FileContents,
                        false, // Do translation
                        false, // Do not show translation progress
                        knownOkayFailureCauses_,
                        null,
                        out dummy,
                        ref dummyBoolArg);

                    if ((contents != null) && (dummy == Document.ContentStatus.Translated))
                    {
                        compatible = true;
                        return (Document.TranslatableStatus?)Document.TranslatableStatus.Translatable;
                    }
                }
                else
                {
                    return (Document.TranslatableStatus?)Document.TranslatableStatus.NotTranslatable;
                }
            }

            // maintainer's note:
            // If these checks failed, we do not add a record for this file in the hash table,
            // which results in ERROR status, which means the config will not be chosen when formatted.
            return null;
        }

        /// <summary>
        /// Test a set of file names of interest to determine translation and/or incompatibility
        /// </summary>
        /// <param name="sensor">
        /// Target sensor to check the file against
        /// </param>
        /// <param name="fStatus">
        /// A list of compatibility status instance to describe jobs of interest
        /// </param>
        /// <returns>
        /// True or False.
        /// </returns>
        public static bool IsIncompatibleJobInList(Sensor sensor, CompatibilityStatus[] fStatus)
        {
            bool compatible;
            foreach (CompatibilityStatus jobStatus in fStatus)
            {
                Document.TranslatableStatus? translatability = GetOneJobFileTranslationStatus(sensor, jobStatus, out compatible);

                if (translatability == Document.TranslatableStatus.NotTranslatable || translatability == Document.TranslatableStatus.Translatable)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check jobs' compatibility on the sensor.
        /// </summary>
        /// <param name="sensor">
        /// Target sensor to check the file against
        /// </param>
        /// <returns>
        /// True or False.
        /// </returns>
        public static bool CheckJobSlotJobsCompatibility(Sensor sensor)
        {
            if (sensor.IsSimulator || sensor.InProductionMode) // nothing to check in simulator mode || in production mode
            {
                return true;
            }

            PersonalityConfiguration personalityConfig_ = new PersonalityConfiguration();
            personalityConfig_.Setup(sensor);
            List<string> jobFileList = new List<string>(personalityConfig_.selectableJobs_[personalityConfig_.SelectedPersonality].jobs_);

            if (personalityConfig_.selectableJobs_[personalityConfig_.SelectedPersonality].explicitBootJobEnabled_)
            {
                jobFileList.Add(personalityConfig_.selectableJobs_[personalityConfig_.SelectedPersonality].explicitBootJobName_);
            }

            // the basic idea is that if a non blank job (in personalityConfig_) is not on the sensor, then production mode is disabled
            jobFileList.RemoveAll(s => s == null || s.CompareTo("") == 0);
            if (jobFileList.Count == 0)
            {
                return true;
            }

            CompatibilityStatus[] statuses = sensor.Rpc.GetAllJobsCompatibility(personalityConfig_.SelectedPersonality, personalityConfig_.SelectedIOMode, sensor.Rpc.GetNetworkConfiguration().FactoryFloorProtocolsEnabled, new Version("7.0.18.0"));
            CompatibilityStatus[] filegroupStatuses = new CompatibilityStatus[jobFileList.Count];

            {
                int index = 0;
                foreach (string jobSlotFile in jobFileList)
                {
                    CompatibilityStatus status = Array.Find(statuses, delegate(CompatibilityStatus item) { return item.filename == jobSlotFile; });
                    if (status != null)
                    {
                        filegroupStatuses[index] = status;
                    }
                    else // default content - considered to be not true compatible
                    {
                        filegroupStatuses[index] = new CompatibilityStatus()
                        {
                            filename = jobSlotFile,
                            compatibilityFailures = new Cognex.VS03Shared.CompatibilityFailureCause[1],
                        };
                    }

                    index++;
                }
            } // index

            if (IsIncompatibleJobInList(sensor, filegroupStatuses))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Initialize job slot combo box and caution/error picture if job is incompatible.
        /// </summary>
        /// <param name="combo">Combo box to initilize</param>
        /// <param name="selected">Selected file name, or null or empty string if no file is selected</param>
        /// <param name="pictureBox">Picture box to be associated</param>
        /// <param name="status">set combo items and picture boxes based on the status</param>
        private void Initialize(ComboBox combo, String selected, PictureBox pictureBox, Document.TranslatableStatus status)
        {
            combo.BeginUpdate();

            // Add a 'hot' entry into the combo box
            combo.Items.Add(Cognex.VS03.Properties.Resources.NoJobSelected);
            combo.SelectedIndex = 0;
            combo.SelectedIndexChanged += new System.EventHandler(OnSelectedIndexChanged);
            combo.DrawItem += new DrawItemEventHandler(comboBoxDrawItem);

            int i = 1;
            foreach (String jobFile in this.dirEntry_)
            {
                combo.Items.Add(jobFile);
                if (!String.IsNullOrEmpty(selected) && selected == jobFile)
                {
                    combo.SelectedIndex = i;
                }
                i++;
            }

            combo.EndUpdate();

            pictureBox.Click += new System.EventHandler(OnPictureBoxClick);

            if (status == Document.TranslatableStatus.Translatable)
            {
                this.toolTip1.SetToolTip(pictureBox, this.toolTip1.GetToolTip(picTranslate_));
            }
            else if (status == Document.TranslatableStatus.NotTranslatable)
            {
                this.toolTip1.SetToolTip(pictureBox, Cognex.VS03.Properties.Resources.JobRequiresDifferentCapabilites);
            }
        }

        /// <summary>
        /// Resize form width if needed to make the job columns width fit
        /// to the contents.
        /// </summary>
        private void ResizeFormWidthIfNeeded()
        {
            if (this.jobColumnsCount_ == 1) // no need to change the width
            {
                return;
            }

            int totalWidth = 0;
            int[] columnWidths = this.tableJobs_.GetColumnWidths();
            for (int i = 0; i < this.tableJobs_.ColumnCount; ++i)
            {
                totalWidth += columnWidths[i];
            }

            this.tableLayoutPanel2.Width = totalWidth + 20; // 2 pixels for left border, 8 pixels for space for both left and right, 2 pixels for left border.
        }

        /// <summary>
        /// Release resources for all dynamic DLL controls (job slot selection
        /// combo box, their labels, and picture boxes).
        /// </summary>
        protected override void DisposeDynamicControls()
        {
            toolTip1.RemoveAll();

            for (int j = 0; j < this.jobColumnsCount_; ++j)
            {
                int firstRow = (0 == j) ? 1 : 0;

                for (int i = firstRow; i < this.numberOfRowsInOneColumn_; ++i)
                {
                    Control lbl = this.tableJobs_.GetControlFromPosition(kColumnCountInOneJobColumn * j, i) as Label;
                    if (lbl != null)
                    {
                        this.tableJobs_.Controls.Remove(lbl);
                        lbl.Dispose();
                    }
                    ComboBox combo = this.tableJobs_.GetControlFromPosition(kColumnCountInOneJobColumn * j + 1, i) as ComboBox;
                    if (combo != null)
                    {
                        combo.SelectedIndexChanged -= new System.EventHandler(OnSelectedIndexChanged);
                        combo.DrawItem -= new DrawItemEventHandler(comboBoxDrawItem);

                        this.tableJobs_.Controls.Remove(combo);
                        combo.Dispose();
                    }
                }

                for (int i = pictureBoxes_.Count - 1; 0 <= i; --i)
                {
                    PictureBox pic = pictureBoxes_[i];
                    pic.Click -= new System.EventHandler(OnPictureBoxClick);
                    pictureBoxes_.RemoveAt(i);
                    pic.Dispose();
                }
            }
        }

        /// <summary>
        /// Onclick event handler for OK button, builds and returns
        /// the set of jobs currently selected.
        /// </summary>
        /// <param name="sender">Object raising this event</param>
        /// <param name="e">Arguments for this event</param>
        private void OnBtnOKClick(object sender, EventArgs e)
        {
            String[] jobs = new String[this.jobSlotCount_];
            for (int i = 0; i < jobs.Length; i++)
            {
                ComboBox comboBox = GetComboBoxByLinearIndex(i);
                if (comboBox.SelectedIndex == 0)
                {
                    jobs[i] = "";
                }
                else
                {
                    jobs[i] = comboBox.SelectedItem.ToString();
                }
            }

            if ( ! personalityConfig_.selectableJobs_.ContainsKey(personalityConfig_.SelectedPersonality) )
            {
                personalityConfig_.selectableJobs_[personalityConfig_.SelectedPersonality] = new SelectableJobs();
            }

            personalityConfig_.selectableJobs_[personalityConfig_.SelectedPersonality].jobs_ = jobs;
            personalityConfig_.selectableJobs_[personalityConfig_.SelectedPersonality].explicitBootJobName_ = (cboBootJobs_.SelectedIndex == 0) ? null : cboBootJobs_.SelectedItem.ToString();
            personalityConfig_.selectableJobs_[personalityConfig_.SelectedPersonality].explicitBootJobEnabled_ = radioExplicitJob_.Checked;
        }

        /// <summary>
        /// Returns combo box control in the given positoin from the 
        /// dynamically created tableJobs_ container.
        /// </summary>
        /// <param name="index"></param>
        /// <returns>Matching combo box control. Returns null when not found.</returns>
        ComboBox GetComboBoxByLinearIndex(int index)
        {
            int j = index / this.numberOfRowsInOneColumn_;
            int i = index % this.numberOfRowsInOneColumn_;
            return this.tableJobs_.GetControlFromPosition(kColumnCountInOneJobColumn * j + 1, i) as ComboBox;
        }

        /// <summary>
        /// Check remaining jobs and make sure that no jobs requires
        /// translation. This is done when the user is attempting to
        /// change the selected job such that there may no longer
        /// be jobs marked as requiring translation.
        /// </summary>
        /// <returns>True means one of the selected jobs require translation.</returns>
        private bool AnyJobsRequireTranslation()
        {
            for (int slotIndex = 0; slotIndex < this.jobSlotCount_; ++slotIndex)
            {
                ComboBox comboBox = GetComboBoxByLinearIndex(slotIndex);
                if (comboBox.SelectedIndex > 0 &&
                    (Document.TranslatableStatus)jobStatus_[comboBox.SelectedItem] == Document.TranslatableStatus.Translatable)
                {
                    return true;
                }
            }

            if (cboBootJobs_.SelectedIndex > 0 &&
                (Document.TranslatableStatus)jobStatus_[cboBootJobs_.SelectedItem] == Document.TranslatableStatus.Translatable)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Attempt to translate and save the filename specified.
        /// Done as a push/pull because how this method originally
        /// worked did not preside well (as a single method call)
        /// With the way the job selection panel now works nested
        /// within a tabbed property sheet.
        /// </summary>
        /// <param name="filename">The filename that should be translated</param>
        /// <returns></returns>
        private TranslationStatus TranslateJob(string filename)
        {
            LoadInfo loadInfo = null;

            loadInfo = sensor_.Rpc.FlashLoad(Path.GetFileName(filename));

            // Get the translated contents of the file.
            Document.ContentStatus translationStatus;
            bool dummyBoolArg = false;
            string content = Document.CheckDocumentContents(base.Owner,
                sensor_,
                loadInfo.FileContents,
                true, // Do translation
                true, // Show translation progress
                null,
                null,
                out translationStatus,
                ref dummyBoolArg);

            // Bail on translation if it was canceled.
            if (translationStatus == Document.ContentStatus.TranslationCanceled)
            {
                return TranslationStatus.Canceled;
            }

            // Bail on translation if it failed.
            if (translationStatus == Document.ContentStatus.TranslationFailed)
            {
                return TranslationStatus.Failed;
            }

            // Bail on translation if no content was returned, which implies there
            // was an error or that whatever was being provided was not serializable.
            if (content == null)
            {
                return TranslationStatus.Failed;
            }

            try
            {
                // Attempt to store the file (note that we use now for timestamp).
                int result = sensor_.Rpc.FlashStore(Path.GetFileName(filename),
                                loadInfo.Attributes,
                                DateTime.Now.Ticks,
                                content);

                if (result != 0)
                {
                    Utility.ShowMessageBox(this, Cognex.VS03.Properties.Resources.NoFreeSpace, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return TranslationStatus.Failed;
                }
            }
            catch (XmlRpcException)
            {
                Utility.ShowMessageBox(this, Cognex.VS03.Properties.Resources.JobControlUpdateFailed, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return TranslationStatus.Failed;
            }

            return TranslationStatus.Okay;
        }

        /// <summary>
        /// Event handler for change on the selections in the combo boxes.
        /// Check to see if not just this but all combo boxes represent jobs
        /// that may need translation or are incompatible with this sensor.
        /// If there is no method to solve the problem, signal the UI.
        /// </summary>
        /// <param name="sender">Object raising this event</param>
        /// <param name="e">Arguments for this event</param>
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Determine which combo box was selected.
            ComboBox combo = sender as ComboBox;

            // Selecting a job's picture box (find which one it is)
            // The 'relevant' caution/error picture is the corresponding
            // picture box in the 'next' column.

            PictureBox pictureBox;

            if (combo == cboBootJobs_)
            {
                pictureBox = picTranslateBootJob_;
            }
            else
            {
                pictureBox = GetPictureBoxByLinearIndex(this.numberOfRowsInOneColumn_ * (this.tableJobs_.GetColumn(combo) / kColumnCountInOneJobColumn) +
                                                         this.tableJobs_.GetRow(combo));
            }

            // Based on the status, we update the combo box, picture box, and tool tip.
            Document.TranslatableStatus status = Document.TranslatableStatus.NotNeeded;
            status = (jobStatus_ != null) ? (Document.TranslatableStatus)jobStatus_[combo.SelectedItem] : Document.TranslatableStatus.NotNeeded;

            // Update the current combo based on the chosen job's translation status.
			if (status != Document.TranslatableStatus.NotNeeded)  
			{
				combo.BackColor = Color.Yellow;
                pictureBox.Visible = true;

                if (status == Document.TranslatableStatus.Translatable)
                {
                    cmdOK_.Enabled = false;

                    pictureBox.Image = CautionBitmap; // CAUTION, this job needs to be translated when you hit OK
                }
                else
                {
                    pictureBox.Image = ErrorBitmap; // this job is not compatible with this sensor
                    this.toolTip1.SetToolTip(pictureBox, Cognex.VS03.Properties.Resources.JobRequiresDifferentCapabilites);
                }
			}
			else
			{
				// If the current combo's slot cannot be trasnlated, then 
				// we go ahead and reset, otherwise we just remove the caution
				// all together (and let the user translate as needed).
				cmdOK_.Enabled = !AnyJobsRequireTranslation();

				combo.BackColor = SystemColors.Window;
				pictureBox.Visible = false;
			}
        }

        /// <summary>
        /// Event handler for mouse click in one of the job slot selection picture boxes.
        /// If the picture has the caution bitmap, we do the translation and save back
        /// to the job slot. Once that is done, we reset the necessary controls so that
        /// the new jobs do not override the user's job selection. When the picuture has
        /// error bitmap, we give the user a message informing that the job is not
        /// compatible.
        /// </summary>
        /// <param name="sender">Object raising this event</param>
        /// <param name="e">Event arguments</param>
		private void OnPictureBoxClick(object sender, EventArgs e)
		{
		    PictureBox pictureBox = sender as PictureBox;
            ComboBox combo = (pictureBox == picTranslateBootJob_) ? 
                cboBootJobs_ : 
                this.tableJobs_.GetControlFromPosition(this.tableJobs_.GetColumn(pictureBox) - 1, this.tableJobs_.GetRow(pictureBox)) as ComboBox;

		    if (pictureBox.Image == CautionBitmap)
	        {
		        // determine corresponding cbo
		        string selectedFile = combo.SelectedItem.ToString();

                TranslationStatus status = TranslateJob(selectedFile);

			    if (status == TranslationStatus.Okay)
			    {
				    jobStatus_[selectedFile] = Document.TranslatableStatus.NotNeeded;
				    combo.BackColor = SystemColors.Window;
				    pictureBox.Visible = false;
				    cmdOK_.Enabled = !AnyJobsRequireTranslation();
  				}
			    else if (status == TranslationStatus.Failed)
			    {
				    // Error translating, leave the combo set so they can redo things.
				    Utility.ShowMessageBox(this, Cognex.VS03.Properties.Resources.ErrorTranslating, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
			    }
                else
                {
                    // Doing nothing in TranslationStatus.Canceled case
                    return;
                }
            }
            else  // caution not displayed
			{
				Utility.ShowMessageBox(this, Cognex.VS03.Properties.Resources.NotCompatible, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

		    // Update all combos of this job, ie. within the job slot set, e.g., all and other slots selecting this job will be reset
            for (int i = 0; i < jobSlotCount_; ++i)
            {
                ComboBox otherCombo = GetComboBoxByLinearIndex(i);

                if (combo.SelectedItem.ToString() == otherCombo.SelectedItem.ToString())
                {
                    otherCombo.BackColor = SystemColors.Window;
                    GetPictureBoxByLinearIndex(i).Visible = false;
                }
            }
            if (cboBootJobs_.SelectedItem.ToString() == combo.SelectedItem.ToString())
            {
                cboBootJobs_.BackColor = SystemColors.Window;
                picTranslateBootJob_.Visible = false;
            }
		}

        /// <summary>
        /// A handler for draw item events that may occur within
        /// the job selection combo boxes. Draw item events are
        /// fired in response to the combo box being selected.
        /// </summary>
        /// <param name="sender">Object raising this event</param>
        /// <param name="e">The event args associated with this event</param>

        void comboBoxDrawItem(object sender, DrawItemEventArgs e)
        {
            ComboBox combo = sender as ComboBox;

            /* Get the brush to use, this depends on the overall
               state of the item and if it is the combo box's
               edit control or a drop down menu item */
            Brush brush;
            SolidBrush ownedBrush = null;

            if ((e.State & DrawItemState.ComboBoxEdit) != 0)
            {
                brush = ownedBrush = new SolidBrush(combo.ForeColor);
                using (SolidBrush backBrush = new SolidBrush(combo.BackColor))
                {
                    e.Graphics.FillRectangle(backBrush, e.Bounds);
                }
            }
            else
            {
                if ((e.State & DrawItemState.Focus) == 0)
                {
                    brush = ownedBrush = new SolidBrush(combo.ForeColor);
                    e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
                }
                else
                {
                    brush = SystemBrushes.HighlightText;
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
                }
            }

            /* Draw the text, note we make sure its
               a valid item (in range) before we try
               to draw it */
            if (e.Index >= 0)
            {
                e.Graphics.DrawString(combo.Items[e.Index].ToString(), combo.Font,
                    brush, e.Bounds);
            }

            if (ownedBrush != null)
            {
                ownedBrush.Dispose();
            }
        }

        /// <summary>
        /// Returns the picture box control identified by the linear index.
        /// </summary>
        /// <param name="row">A linear index for a control</param>
        /// <returns>The control identified by the row given</returns>
        private PictureBox GetPictureBoxByLinearIndex(int row)
        {
            // Return the picture box.
            return this.pictureBoxes_[row];
        }

        // Getter for the ErrorBitmap field
        static Bitmap ErrorBitmap
        {
            get
            {
                if (errorBitmap_ == null)
                {
                    // Cache the error bitmap, since we use it so often.
                    errorBitmap_ = Cognex.VS03.Properties.Resources.Error;
                    errorBitmap_.MakeTransparent(Color.Magenta);
                }

                return errorBitmap_;
            }
        }

        // Getter for the CautionBitmap field
        static Bitmap CautionBitmap
        {
            get
            {
                if (cautionBitmap_ == null)
                {
                    // Cache the warning bitmap, since we use it so often.
                    cautionBitmap_ = Cognex.VS03.Properties.Resources.Caution;
                    cautionBitmap_.MakeTransparent(Color.Magenta);
                }

                return cautionBitmap_;
            }
        }

        /// <summary>
        /// Releases the resources used by the JobSelection.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    DisposeDynamicControls();
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Performs Windows Forms Designer initialization.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JobSelection));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.picTranslate_ = new System.Windows.Forms.PictureBox();
            this.labelDescription_ = new Cognex.Windows.Forms.CustomMultilineLcd();
            this.inlay_ = new Cognex.Windows.Forms.CustomInlayPanel();
            this.pnlMain_ = new Cognex.Windows.Forms.CustomPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableJobs_ = new System.Windows.Forms.TableLayoutPanel();
            this.cboJobSlot_ = new System.Windows.Forms.ComboBox();
            this.lblSlot_ = new System.Windows.Forms.Label();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.cmdOK_ = new Cognex.Windows.Forms.CustomButton();
            this.cmdCancel_ = new Cognex.Windows.Forms.CustomButton();
            this.grpBootJob_ = new Cognex.Windows.Forms.CustomGroupBox();
            this.tblBootJob_ = new System.Windows.Forms.TableLayoutPanel();
            this.radioRunningJob_ = new System.Windows.Forms.RadioButton();
            this.label17 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.radioExplicitJob_ = new System.Windows.Forms.RadioButton();
            this.cboBootJobs_ = new System.Windows.Forms.ComboBox();
            this.picTranslateBootJob_ = new System.Windows.Forms.PictureBox();
            this.label18 = new System.Windows.Forms.Label();
            this.textItemsProvider_ = new Cognex.Windows.Forms.TextItemsProvider(this.components);
            this.worker_ = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.picTranslate_)).BeginInit();
            this.inlay_.SuspendLayout();
            this.pnlMain_.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableJobs_.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.grpBootJob_.SuspendLayout();
            this.tblBootJob_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picTranslateBootJob_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textItemsProvider_)).BeginInit();
            this.SuspendLayout();
            // 
            // picTranslate_
            // 
            resources.ApplyResources(this.picTranslate_, "picTranslate_");
            this.picTranslate_.Name = "picTranslate_";
            this.picTranslate_.TabStop = false;
            this.toolTip1.SetToolTip(this.picTranslate_, resources.GetString("picTranslate_.ToolTip"));
            // 
            // labelDescription_
            // 
            resources.ApplyResources(this.labelDescription_, "labelDescription_");
            this.labelDescription_.Name = "labelDescription_";
            this.textItemsProvider_.GetTextItems(this.labelDescription_).AddRange(new string[] {
            resources.GetString("labelDescription_")});
            // 
            // inlay_
            // 
            resources.ApplyResources(this.inlay_, "inlay_");
            this.inlay_.Controls.Add(this.pnlMain_);
            this.inlay_.Name = "inlay_";
            // 
            // pnlMain_
            // 
            resources.ApplyResources(this.pnlMain_, "pnlMain_");
            this.pnlMain_.Controls.Add(this.tableLayoutPanel2);
            this.pnlMain_.InsetDepth = 0F;
            this.pnlMain_.Name = "pnlMain_";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.labelDescription_, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.tableJobs_, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 0, 2);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // tableJobs_
            // 
            resources.ApplyResources(this.tableJobs_, "tableJobs_");
            this.tableJobs_.Controls.Add(this.picTranslate_, 2, 0);
            this.tableJobs_.Controls.Add(this.cboJobSlot_, 1, 0);
            this.tableJobs_.Controls.Add(this.lblSlot_, 0, 0);
            this.tableJobs_.Name = "tableJobs_";
            // 
            // cboJobSlot_
            // 
            this.cboJobSlot_.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cboJobSlot_.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboJobSlot_, "cboJobSlot_");
            this.cboJobSlot_.Name = "cboJobSlot_";
            this.cboJobSlot_.Tag = "";
            // 
            // lblSlot_
            // 
            resources.ApplyResources(this.lblSlot_, "lblSlot_");
            this.lblSlot_.Name = "lblSlot_";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel1, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.grpBootJob_, 1, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.cmdOK_, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.cmdCancel_, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // cmdOK_
            // 
            resources.ApplyResources(this.cmdOK_, "cmdOK_");
            this.cmdOK_.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOK_.Name = "cmdOK_";
            this.cmdOK_.Click += new System.EventHandler(this.OnBtnOKClick);
            // 
            // cmdCancel_
            // 
            resources.ApplyResources(this.cmdCancel_, "cmdCancel_");
            this.cmdCancel_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel_.Name = "cmdCancel_";
            // 
            // grpBootJob_
            // 
            resources.ApplyResources(this.grpBootJob_, "grpBootJob_");
            this.grpBootJob_.Controls.Add(this.tblBootJob_);
            this.grpBootJob_.Name = "grpBootJob_";
            this.grpBootJob_.TabStop = false;
            // 
            // tblBootJob_
            // 
            resources.ApplyResources(this.tblBootJob_, "tblBootJob_");
            this.tblBootJob_.Controls.Add(this.radioRunningJob_, 0, 1);
            this.tblBootJob_.Controls.Add(this.label17, 1, 1);
            this.tblBootJob_.Controls.Add(this.label19, 0, 0);
            this.tblBootJob_.Controls.Add(this.radioExplicitJob_, 2, 1);
            this.tblBootJob_.Controls.Add(this.cboBootJobs_, 3, 1);
            this.tblBootJob_.Controls.Add(this.picTranslateBootJob_, 4, 1);
            this.tblBootJob_.Controls.Add(this.label18, 0, 2);
            this.tblBootJob_.Name = "tblBootJob_";
            // 
            // radioRunningJob_
            // 
            resources.ApplyResources(this.radioRunningJob_, "radioRunningJob_");
            this.radioRunningJob_.Name = "radioRunningJob_";
            this.radioRunningJob_.TabStop = true;
            this.radioRunningJob_.UseVisualStyleBackColor = true;
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.tblBootJob_.SetColumnSpan(this.label19, 5);
            this.label19.Name = "label19";
            // 
            // radioExplicitJob_
            // 
            resources.ApplyResources(this.radioExplicitJob_, "radioExplicitJob_");
            this.radioExplicitJob_.Name = "radioExplicitJob_";
            this.radioExplicitJob_.TabStop = true;
            this.radioExplicitJob_.UseVisualStyleBackColor = true;
            // 
            // cboBootJobs_
            // 
            this.cboBootJobs_.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cboBootJobs_.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboBootJobs_.FormattingEnabled = true;
            resources.ApplyResources(this.cboBootJobs_, "cboBootJobs_");
            this.cboBootJobs_.Name = "cboBootJobs_";
            // 
            // picTranslateBootJob_
            // 
            resources.ApplyResources(this.picTranslateBootJob_, "picTranslateBootJob_");
            this.picTranslateBootJob_.Name = "picTranslateBootJob_";
            this.picTranslateBootJob_.TabStop = false;
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.tblBootJob_.SetColumnSpan(this.label18, 5);
            this.label18.Name = "label18";
            // 
            // JobSelection
            // 
            this.AcceptButton = this.cmdOK_;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImage = global::Cognex.VS03.Properties.Resources.DiamondPlate;
            this.Controls.Add(this.inlay_);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "JobSelection";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this.picTranslate_)).EndInit();
            this.inlay_.ResumeLayout(false);
            this.inlay_.PerformLayout();
            this.pnlMain_.ResumeLayout(false);
            this.pnlMain_.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableJobs_.ResumeLayout(false);
            this.tableJobs_.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.grpBootJob_.ResumeLayout(false);
            this.grpBootJob_.PerformLayout();
            this.tblBootJob_.ResumeLayout(false);
            this.tblBootJob_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picTranslateBootJob_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textItemsProvider_)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
