/*
 * Lets the user pick a new personality, and an I/O mode when the sensor supports switching between
 * I/O mode and encoder, from radio buttons built at run time from the lists the sensor reports.
 * The sensor-taking constructor takes a snapshot of the sensor's current values, builds the
 * buttons and wires OK. Each toggle records the chosen name and decides again whether OK may be
 * enabled. OK sends both selections to the sensor in one call, and the caller reads RebootNeeded
 * afterwards to learn what that call returned.
 */
namespace Cognex.VS03
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Select Personality dialog box.
    /// </summary>
    public class SelectPersonalityForm : Cognex.Windows.Forms.FormBase
    {
        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager( typeof( SelectPersonalityForm ) );
            this.customPanel1 = new Cognex.Windows.Forms.CustomPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblSelectIOMode_ = new Cognex.Windows.Forms.CustomMultilineLcd();
            this.grpIOMode_ = new Cognex.Windows.Forms.CustomGroupBox();
            this.tblIOModeChoice_ = new System.Windows.Forms.TableLayoutPanel();
            this.grpNewPersonality_ = new Cognex.Windows.Forms.CustomGroupBox();
            this.tblNewPersonality_ = new System.Windows.Forms.TableLayoutPanel();
            this.tblSelectPersonalityInfo_ = new System.Windows.Forms.TableLayoutPanel();
            this.lblSelectPersonalityInfo_ = new Cognex.Windows.Forms.CustomMultilineLcd();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonOK_ = new Cognex.Windows.Forms.CustomButton();
            this.buttonCancel_ = new Cognex.Windows.Forms.CustomButton();
            this.customPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.grpIOMode_.SuspendLayout();
            this.grpNewPersonality_.SuspendLayout();
            this.tblSelectPersonalityInfo_.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this.customPanel1, "customPanel1");
            this.customPanel1.Controls.Add(this.tableLayoutPanel1);
            this.customPanel1.InsetDepth = 0F;
            this.customPanel1.Name = "customPanel1";
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.Controls.Add(this.lblSelectIOMode_, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.grpIOMode_, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.grpNewPersonality_, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tblSelectPersonalityInfo_, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            resources.ApplyResources(this.lblSelectIOMode_, "lblSelectIOMode_");
            this.lblSelectIOMode_.MaximumSize = new System.Drawing.Size(325, 0);
            this.lblSelectIOMode_.Name = "lblSelectIOMode_";
            resources.ApplyResources(this.grpIOMode_, "grpIOMode_");
            this.tableLayoutPanel1.SetColumnSpan(this.grpIOMode_, 2);
            this.grpIOMode_.Controls.Add(this.tblIOModeChoice_);
            this.grpIOMode_.Name = "grpIOMode_";
            this.grpIOMode_.TabStop = false;
            resources.ApplyResources(this.tblIOModeChoice_, "tblIOModeChoice_");
            this.tblIOModeChoice_.Name = "tblIOModeChoice_";
            resources.ApplyResources(this.grpNewPersonality_, "grpNewPersonality_");
            this.tableLayoutPanel1.SetColumnSpan(this.grpNewPersonality_, 2);
            this.grpNewPersonality_.Controls.Add(this.tblNewPersonality_);
            this.grpNewPersonality_.Name = "grpNewPersonality_";
            this.grpNewPersonality_.TabStop = false;
            resources.ApplyResources(this.tblNewPersonality_, "tblNewPersonality_");
            this.tblNewPersonality_.Name = "tblNewPersonality_";
            resources.ApplyResources(this.tblSelectPersonalityInfo_, "tblSelectPersonalityInfo_");
            this.tableLayoutPanel1.SetColumnSpan(this.tblSelectPersonalityInfo_, 2);
            this.tblSelectPersonalityInfo_.Controls.Add(this.lblSelectPersonalityInfo_, 1, 0);
            this.tblSelectPersonalityInfo_.Name = "tblSelectPersonalityInfo_";
            resources.ApplyResources(this.lblSelectPersonalityInfo_, "lblSelectPersonalityInfo_");
            this.lblSelectPersonalityInfo_.MaximumSize = new System.Drawing.Size(325, 0);
            this.lblSelectPersonalityInfo_.Name = "lblSelectPersonalityInfo_";
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 2);
            this.tableLayoutPanel2.Controls.Add(this.buttonOK_, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.buttonCancel_, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            resources.ApplyResources(this.buttonOK_, "buttonOK_");
            this.buttonOK_.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK_.Name = "buttonOK_";
            resources.ApplyResources(this.buttonCancel_, "buttonCancel_");
            this.buttonCancel_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel_.Name = "buttonCancel_";
            this.AcceptButton = this.buttonOK_;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = Properties.Resources.DiamondPlate;
            this.CancelButton = this.buttonCancel_;
            this.Controls.Add(this.customPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectPersonalityForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.customPanel1.ResumeLayout(false);
            this.customPanel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.grpIOMode_.ResumeLayout(false);
            this.grpIOMode_.PerformLayout();
            this.grpNewPersonality_.ResumeLayout(false);
            this.grpNewPersonality_.PerformLayout();
            this.tblSelectPersonalityInfo_.ResumeLayout(false);
            this.tblSelectPersonalityInfo_.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private Cognex.Windows.Forms.CustomPanel customPanel1;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private Cognex.Windows.Forms.CustomButton buttonOK_;
        private Cognex.Windows.Forms.CustomButton buttonCancel_;
        private Cognex.Windows.Forms.CustomGroupBox grpNewPersonality_;
        private TableLayoutPanel tblNewPersonality_;
        private TableLayoutPanel tblSelectPersonalityInfo_;
        private Cognex.Windows.Forms.CustomMultilineLcd lblSelectPersonalityInfo_;
        /// <summary>
        /// Source of the lists and current values, and target of the change; RefreshOKButtonEnable
        /// and OnOKClicked dereference it, so only the sensor-taking constructor prepares the form
        /// for those calls.
        /// </summary>
        private readonly Sensor sensor_;
        private string[] personalities_;
        private string currentPersonality_;
        /// <summary>
        /// Name of the checked personality button, or null until the user checks one; the initial
        /// check made at construction does not set it.
        /// </summary>
        private string selectedPersonality_;
        private string[] supportedIOModes_;
        private string currentIOMode_;
        /// <summary>
        /// Works like selectedPersonality_, but stays null whenever the I/O mode group is never
        /// built.
        /// </summary>
        private string selectedIOMode_;
        /// <summary>
        /// False until OK is clicked, then holds what SetIOModeAndPersonality returned.
        /// </summary>
        private bool rebootNeeded_;
        private Cognex.Windows.Forms.CustomGroupBox grpIOMode_;
        private TableLayoutPanel tblIOModeChoice_;
        private Cognex.Windows.Forms.CustomMultilineLcd lblSelectIOMode_;

        /// <summary>
        /// Initialize this dialog box.
        /// </summary>
        /// <param name="sensor">The underlying Sensor object.</param>
        public SelectPersonalityForm( Sensor sensor )
            : this()
        {
            if( sensor == null )
            {
                throw new ArgumentNullException( "sensor" );
            }

            this.sensor_ = sensor;
            // These four values are read once here; every later comparison uses these snapshots
            // rather than asking the sensor again.
            this.personalities_ = this.sensor_.Personalities;
            this.currentPersonality_ = this.sensor_.Personality;
            this.currentIOMode_ = this.sensor_.IOMode;
            this.supportedIOModes_ = this.sensor_.SupportedIOModes;

            this.CreatePersonalityRadioButtons();

            // Only here are the I/O mode label and group made visible and filled; without this
            // support selectedIOMode_ stays null and RefreshOKButtonEnable uses its
            // personality-only rule.
            if( this.sensor_.SupportsChangeBetweenIOModeAndEncoder() )
            {
                this.lblSelectIOMode_.Visible = true;
                this.grpIOMode_.Visible = true;
                this.CreateIOModeRadioButtons();
            }

            // When the current personality is null or empty, a blank line and the instructions
            // text are appended to the info label.
            if( string.IsNullOrEmpty( this.currentPersonality_ ) )
            {
                lblSelectPersonalityInfo_.Text += System.Environment.NewLine + System.Environment.NewLine;
                lblSelectPersonalityInfo_.Text += Properties.Resources.HowToModifyPersonality;
            }

            // The form fits what it shows: its height follows the table's rows, the I/O mode
            // group and the longer text among them.
            this.ClientSize += new System.Drawing.Size( 0, this.tableLayoutPanel1.PreferredSize.Height - this.tableLayoutPanel1.Height );

            // Since initial Checked values are set before the handlers attach, no selection exists
            // yet and OK starts disabled under either rule.
            this.RefreshOKButtonEnable();

            // Attached here rather than in InitializeComponent, so only the sensor-taking
            // constructor makes OK change the sensor; the button's DialogResult closes the dialog
            // either way.
            this.buttonOK_.Click += new EventHandler( this.OnOKClicked );
        }

        /// <summary>
        /// Create the radio buttons for the new personalities.
        /// </summary>
        private void CreatePersonalityRadioButtons()
        {
            int newPersonalityRow = 0;
            int newPersonalityCol = 0;

            int numberOfOptions = 0;
            // The table's first and last columns are kept as padding, so a table with N columns
            // holds N minus 2 buttons per row; it needs at least three columns for the modulo
            // below.
            int numberOfNewPersonalityColumns = this.tblNewPersonality_.Controls.Container.ColumnCount - 2; //the amount of columns minus the padding columns

            foreach( string p in this.personalities_ )
            {
                // Null or empty entries are skipped without using a grid cell, because only kept
                // entries advance numberOfOptions.
                if( !string.IsNullOrEmpty( p ) )
                {
                    // Options fill row by row: with 2 usable columns the fourth option (index 3)
                    // gets column 3 % 2 = 1 and row (3 - 1) / 2 = 1, and is then placed at table
                    // column 2 because of the padding offset.
                    newPersonalityCol = numberOfOptions % numberOfNewPersonalityColumns;
                    newPersonalityRow = ( numberOfOptions - newPersonalityCol ) / numberOfNewPersonalityColumns;
                    numberOfOptions++;

                    var btn = new Cognex.Windows.Forms.CustomRadioButton();
                    btn.AutoSize = true;
                    btn.Dock = DockStyle.Fill;
                    btn.MinimumSize = new System.Drawing.Size( 120, 29 );
                    // Name keeps the raw key that the checked-changed handler reports as the
                    // selection; the shown text is that key, made resource-compatible, looked up in
                    // the resources for the current culture.
                    btn.Name = p;
                    btn.Text = Cognex.Utilities.Utility.GetLocalizedString( Properties.Resources.ResourceManager, p );

                    // Checked is set before CheckedChanged is attached, so marking the sensor's
                    // current personality does not record it as a selection.
                    btn.Checked = this.currentPersonality_ == p;
                    btn.CheckedChanged += new EventHandler( this.OnPersonalityCheckedChanged );
                    this.tblNewPersonality_.Controls.Add( btn, 1 + newPersonalityCol, newPersonalityRow );
                }
            }
        }

        /// <summary>
        /// Create the radio buttons for the IO modes.
        /// </summary>
        private void CreateIOModeRadioButtons()
        {
            int newIOModeRow = 0;
            int newIOModeCol = 0;

            int numberOfOptions = 0;
            // Uses the same padding and row-by-row placement as CreatePersonalityRadioButtons,
            // applied to the I/O mode table.
            int numberOfNewIOModeColumns = this.tblIOModeChoice_.Controls.Container.ColumnCount - 2; //the amount of columns minus the padding columns

            foreach( string m in this.supportedIOModes_ )
            {
                if( !string.IsNullOrEmpty( m ) )
                {
                    newIOModeCol = numberOfOptions % numberOfNewIOModeColumns;
                    newIOModeRow = ( numberOfOptions - newIOModeCol ) / numberOfNewIOModeColumns;
                    numberOfOptions++;

                    var btn = new Cognex.Windows.Forms.CustomRadioButton();
                    btn.AutoSize = true;
                    btn.Dock = DockStyle.Fill;
                    btn.MinimumSize = new System.Drawing.Size( 120, 29 );
                    btn.Name = m;
                    btn.Text = Properties.Resources.ResourceManager.GetString( m, System.Globalization.CultureInfo.CurrentCulture );

                    // Pre-checks the sensor's current I/O mode without recording it, for the same
                    // reason as the personality buttons.
                    btn.Checked = this.currentIOMode_ == m;
                    btn.CheckedChanged += new EventHandler( this.OnIOModeCheckedChanged );
                    this.tblIOModeChoice_.Controls.Add( btn, 1 + newIOModeCol, newIOModeRow );
                }
            }
        }

        /// <summary>
        /// Initialize this dialog box. The visual studio compiler
        /// needs to see this public constructor in order to
        /// be able to serialize the form's object.
        /// </summary>
        public SelectPersonalityForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Called when one of the personality radio buttons is toggled.
        /// </summary>
        /// <param name="sender">The radio button.</param>
        /// <param name="e">Event specifics.</param>
        private void OnPersonalityCheckedChanged( object sender, EventArgs e )
        {
            Cognex.Windows.Forms.CustomRadioButton radioButton =
              (Cognex.Windows.Forms.CustomRadioButton)sender;
            // CheckedChanged fires for the button being cleared as well as the one being checked;
            // only the checked one overwrites the selection, so a selection is never reset to null
            // once made.
            if( radioButton.Checked )
            {
                this.selectedPersonality_ = radioButton.Name;
            }
            this.RefreshOKButtonEnable();
        }

        /// <summary>
        /// Called when one of the IO Mode radio buttons is toggled.
        /// </summary>
        /// <param name="sender">The radio button.</param>
        /// <param name="e">Event specifics.</param>
        private void OnIOModeCheckedChanged( object sender, EventArgs e )
        {
            Cognex.Windows.Forms.CustomRadioButton radioButton =
              (Cognex.Windows.Forms.CustomRadioButton)sender;
            if( radioButton.Checked )
            {
                this.selectedIOMode_ = radioButton.Name;
            }
            this.RefreshOKButtonEnable();
        }

        /// <summary>
        /// Enables the OK button only if the current checked radio button
        /// is different from what is currently on the sensor.
        /// </summary>
        private void RefreshOKButtonEnable()
        {
            if( this.sensor_.SupportsChangeBetweenIOModeAndEncoder() )
            {
                //userSelectedBoth: the user has selected an option for both series of radio buttons.
                //sensorHasBoth: the sensor already has both a personality and an IO mode.
                bool userSelectedBoth = this.selectedPersonality_ != null && this.selectedIOMode_ != null;

                // Uses the snapshot strings taken at construction; an empty personality or I/O
                // mode counts as missing.
                bool sensorHasBoth = !string.IsNullOrEmpty( this.currentPersonality_ ) && !string.IsNullOrEmpty( this.currentIOMode_ );

                bool valueIsDifferentFromSensor = ( this.selectedPersonality_ != null && this.selectedPersonality_ != this.currentPersonality_ ) ||
                                                  ( this.selectedIOMode_ != null && this.selectedIOMode_ != this.currentIOMode_ );

                // This equals (userSelectedBoth || sensorHasBoth) && valueIsDifferentFromSensor.
                // Example: the sensor has a personality but an empty I/O mode, and the user picks
                // only a new personality, so both flags are false and OK stays disabled until an
                // I/O mode is also picked; had the sensor held both, the new personality alone
                // would enable OK.
                this.buttonOK_.Enabled = ( !userSelectedBoth && !sensorHasBoth ) ? false : valueIsDifferentFromSensor;
            }
            else
            {
                // OK is enabled only for a chosen personality that differs from the snapshot;
                // reselecting the current one disables it again.
                this.buttonOK_.Enabled = this.selectedPersonality_ != null && this.selectedPersonality_ != this.currentPersonality_;
            }

        }

        /// <summary>
        /// Then OK button has been clicked. Change the sensor's 
        /// personality.
        /// </summary>
        /// <param name="sender">The OK button.</param>
        /// <param name="e">Event specifics.</param>
        private void OnOKClicked( object sender, EventArgs e )
        {
            // Both selections are passed as they stand; either may be null when the user changed
            // only the other or when the I/O mode group was never built.
            if( this.sensor_.SetIOModeAndPersonality( this.selectedPersonality_, this.selectedIOMode_ ) )
            {
                this.rebootNeeded_ = true;
            }
            else
            {
                this.rebootNeeded_ = false;
            }
        }

        /// <summary>
        /// Query whether it is necessary to reboot the sensor.
        /// </summary>
        public bool RebootNeeded
        {
            get
            {
                // Stays false when the dialog is cancelled, since only OnOKClicked assigns the
                // field.
                return this.rebootNeeded_;
            }
        }
    }
}
