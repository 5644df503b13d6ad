/*
 * Builds a fixed-size, non-resizable settings window for the FTP server and hands every editable
 * control to an FTPServerSettingsController, which holds all the behaviour. The constructor loads
 * the saved configuration before it builds the controller. It also points the folder browser at
 * locations the platform supplies. When the form detaches from outside events, it asks the
 * controller to drop its handlers, including the one on the server's ServerStopped event.
 */
namespace Cognex.VS03
{
    using System.Windows.Forms;

    /// <summary>
    /// Beyond construction and cleanup, the form does nothing itself. The controls declared below
    /// respond to the user only through handlers the controller attaches, so a new setting needs a
    /// field here and a matching parameter in the controller.
    /// </summary>
    public class FTPServerSettingsDialog : Cognex.Windows.Forms.FormBase
    {
        private FTPServerSettingsController controller_;
        /// <summary>
        /// A new instance is made for each dialog and filled by Load. The controller writes edits
        /// into it as fields lose focus, and only OK or the Start button call its Save.
        /// </summary>
        private FtpServerConfiguration FTPServerConfiguration_;
        /// <summary>
        /// Passed in from outside. The controller reads IsRunning from it, stops or starts it, and
        /// listens to its ServerStopped event.
        /// </summary>
        private FtpServer FTPServer_;


        /// <summary>
        /// Order matters here. InitializeComponent must create the controls before they are passed
        /// to the controller. Load must fill the configuration first, because the controller's
        /// SetupControls copies its values out of this same FtpServerConfiguration instance.
        /// </summary>
        public FTPServerSettingsDialog(FtpServer FTPServer, Cognex.Utilities.Platform platform)
        {
            this.InitializeComponent();

            this.FTPServer_ = FTPServer;
            this.FTPServerConfiguration_ = new FtpServerConfiguration(this.FTPServer_);

            this.FTPServerConfiguration_.Load();

            // These are only starting points for the browser; the controller's SetupControls later
            // replaces SelectedPath with the stored root directory.
            this.dlgRoot_.RootFolder = platform.FolderBrowserRootFolder;
            this.dlgRoot_.SelectedPath = platform.FolderBrowserInitDirForLargeFiles;

            // Arguments must follow the controller constructor's parameter order, and several go
            // under shorter names there, for example tblFTPPasswords_ as tblPasswords and
            // btnFTPStartStop_ as btnStartStop. Passing this lets the controller close the form by
            // setting DialogResult.
            this.controller_ = new FTPServerSettingsController(platform,
                                                               this,
                                                               this.FTPServerConfiguration_,
                                                               this.FTPServer_,
                                                               this.cbEnableFTPServer_,
                                                               this.btnRootDir_,
                                                               this.txtRootDir_,
                                                               this.txtUser_,
                                                               this.tblFTPPasswords_,
                                                               this.txtFTPPassword_,
                                                               this.txtFTPPasswordAgain_,
                                                               this.updFTPPort_,
                                                               this.lblFTPRun_,
                                                               this.btnFTPStartStop_,
                                                               this.cbStartOnStartup_,
                                                               this.dlgRoot_,
                                                               this.btnOK_,
                                                               this.btnCancel_);
            // Called only after the controller holds every reference it needs, and nowhere else in
            // this form.
            this.controller_.SetupControllerOnce();
        }


        /// <summary>
        /// The server is passed in from outside, and while subscribed its ServerStopped event still
        /// holds the controller and calls into these controls.
        /// </summary>
        protected override void UnsubscribeFromExternalEvents()
        {
            this.controller_.UnsubscribeEventHandlers();
        }


        protected override void Dispose(bool disposing) 
        {
            // The container is disposed only on an explicit Dispose, not from a finalizer.
            // base.Dispose still runs for both values of disposing.
            if (disposing && (components != null)) 
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }


        /// <summary>
        /// Lays out the controls in nested table panels, with sizes and text taken from the form's
        /// resources. The port spinner is limited to 1 to 65535. Only Cancel has a DialogResult, so
        /// OK closes the form only when the controller sets one.
        /// </summary>
        private void InitializeComponent() 
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FTPServerSettingsDialog));
            this.FTPSettingsTableLayout_ = new System.Windows.Forms.TableLayoutPanel();
            this.cbEnableFTPServer_ = new Cognex.Windows.Forms.CustomCheckBox();
            this.lblFTPRoot_ = new System.Windows.Forms.Label();
            this.lblUser_ = new System.Windows.Forms.Label();
            this.txtUser_ = new System.Windows.Forms.TextBox();
            this.tblFTPPasswords_ = new System.Windows.Forms.TableLayoutPanel();
            this.txtFTPPassword_ = new System.Windows.Forms.TextBox();
            this.txtFTPPasswordAgain_ = new System.Windows.Forms.TextBox();
            this.lblFTPPassword_ = new System.Windows.Forms.Label();
            this.lblFTPPasswordAgain_ = new System.Windows.Forms.Label();
            this.tblFTPServerProperties_ = new System.Windows.Forms.TableLayoutPanel();
            this.lblFTPPort_ = new Cognex.Windows.Forms.CustomLabel();
            this.updFTPPort_ = new Cognex.Windows.Forms.CustomNumericUpDown();
            this.lblFTPRun_ = new Cognex.Windows.Forms.CustomLabel();
            this.btnFTPStartStop_ = new Cognex.Windows.Forms.CustomButton();
            this.cbStartOnStartup_ = new Cognex.Windows.Forms.CustomCheckBox();
            this.tblOKCancel_ = new System.Windows.Forms.TableLayoutPanel();
            this.btnOK_ = new Cognex.Windows.Forms.CustomButton();
            this.btnCancel_ = new Cognex.Windows.Forms.CustomButton();
            this.tblFTPRootDir_ = new System.Windows.Forms.TableLayoutPanel();
            this.txtRootDir_ = new System.Windows.Forms.TextBox();
            this.btnRootDir_ = new Cognex.Windows.Forms.CustomButton();
            this.FTPServerSettingsInlay_ = new Cognex.Windows.Forms.CustomInlayPanel();
            this.FTPServerSettingsPanel_ = new Cognex.Windows.Forms.CustomPanel();
            this.dlgRoot_ = new System.Windows.Forms.FolderBrowserDialog();
            this.FTPSettingsTableLayout_.SuspendLayout();
            this.tblFTPPasswords_.SuspendLayout();
            this.tblFTPServerProperties_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.updFTPPort_)).BeginInit();
            this.tblOKCancel_.SuspendLayout();
            this.tblFTPRootDir_.SuspendLayout();
            this.FTPServerSettingsInlay_.SuspendLayout();
            this.FTPServerSettingsPanel_.SuspendLayout();
            this.SuspendLayout();
            // 
            // FTPSettingsTableLayout_
            // 
            resources.ApplyResources(this.FTPSettingsTableLayout_, "FTPSettingsTableLayout_");
            this.FTPSettingsTableLayout_.Controls.Add(this.cbEnableFTPServer_, 0, 0);
            this.FTPSettingsTableLayout_.Controls.Add(this.lblFTPRoot_, 0, 1);
            this.FTPSettingsTableLayout_.Controls.Add(this.lblUser_, 0, 3);
            this.FTPSettingsTableLayout_.Controls.Add(this.txtUser_, 0, 4);
            this.FTPSettingsTableLayout_.Controls.Add(this.tblFTPPasswords_, 0, 5);
            this.FTPSettingsTableLayout_.Controls.Add(this.tblFTPServerProperties_, 0, 6);
            this.FTPSettingsTableLayout_.Controls.Add(this.tblOKCancel_, 0, 7);
            this.FTPSettingsTableLayout_.Controls.Add(this.tblFTPRootDir_, 0, 2);
            this.FTPSettingsTableLayout_.MaximumSize = new System.Drawing.Size(380, 500);
            this.FTPSettingsTableLayout_.Name = "FTPSettingsTableLayout_";
            // 
            // cbEnableFTPServer_
            // 
            resources.ApplyResources(this.cbEnableFTPServer_, "cbEnableFTPServer_");
            this.cbEnableFTPServer_.Name = "cbEnableFTPServer_";
            this.cbEnableFTPServer_.UseVisualStyleBackColor = true;
            // 
            // lblFTPRoot_
            // 
            resources.ApplyResources(this.lblFTPRoot_, "lblFTPRoot_");
            this.lblFTPRoot_.Name = "lblFTPRoot_";
            // 
            // lblUser_
            // 
            resources.ApplyResources(this.lblUser_, "lblUser_");
            this.lblUser_.Name = "lblUser_";
            // 
            // txtUser_
            // 
            resources.ApplyResources(this.txtUser_, "txtUser_");
            this.txtUser_.Name = "txtUser_";
            // 
            // tblFTPPasswords_
            // 
            resources.ApplyResources(this.tblFTPPasswords_, "tblFTPPasswords_");
            this.tblFTPPasswords_.Controls.Add(this.txtFTPPassword_, 0, 1);
            this.tblFTPPasswords_.Controls.Add(this.txtFTPPasswordAgain_, 1, 1);
            this.tblFTPPasswords_.Controls.Add(this.lblFTPPassword_, 0, 0);
            this.tblFTPPasswords_.Controls.Add(this.lblFTPPasswordAgain_, 1, 0);
            this.tblFTPPasswords_.Name = "tblFTPPasswords_";
            // 
            // txtFTPPassword_
            // 
            resources.ApplyResources(this.txtFTPPassword_, "txtFTPPassword_");
            this.txtFTPPassword_.Name = "txtFTPPassword_";
            // 
            // txtFTPPasswordAgain_
            // 
            resources.ApplyResources(this.txtFTPPasswordAgain_, "txtFTPPasswordAgain_");
            this.txtFTPPasswordAgain_.Name = "txtFTPPasswordAgain_";
            // 
            // lblFTPPassword_
            // 
            resources.ApplyResources(this.lblFTPPassword_, "lblFTPPassword_");
            this.lblFTPPassword_.Name = "lblFTPPassword_";
            // 
            // lblFTPPasswordAgain_
            // 
            resources.ApplyResources(this.lblFTPPasswordAgain_, "lblFTPPasswordAgain_");
            this.lblFTPPasswordAgain_.Name = "lblFTPPasswordAgain_";
            // 
            // tblFTPServerProperties_
            // 
            resources.ApplyResources(this.tblFTPServerProperties_, "tblFTPServerProperties_");
            this.tblFTPServerProperties_.Controls.Add(this.lblFTPPort_, 0, 0);
            this.tblFTPServerProperties_.Controls.Add(this.updFTPPort_, 0, 1);
            this.tblFTPServerProperties_.Controls.Add(this.lblFTPRun_, 0, 2);
            this.tblFTPServerProperties_.Controls.Add(this.btnFTPStartStop_, 0, 3);
            this.tblFTPServerProperties_.Controls.Add(this.cbStartOnStartup_, 1, 3);
            this.tblFTPServerProperties_.Name = "tblFTPServerProperties_";
            // 
            // lblFTPPort_
            // 
            resources.ApplyResources(this.lblFTPPort_, "lblFTPPort_");
            this.lblFTPPort_.Name = "lblFTPPort_";
            // 
            // updFTPPort_
            // 
            resources.ApplyResources(this.updFTPPort_, "updFTPPort_");
            this.updFTPPort_.Increment = 1D;
            this.updFTPPort_.Maximum = 65535D;
            this.updFTPPort_.Minimum = 1D;
            this.updFTPPort_.Name = "updFTPPort_";
            this.updFTPPort_.ValidationMessageBox = false;
            this.updFTPPort_.Value = 1D;
            // 
            // lblFTPRun_
            // 
            resources.ApplyResources(this.lblFTPRun_, "lblFTPRun_");
            this.tblFTPServerProperties_.SetColumnSpan(this.lblFTPRun_, 2);
            this.lblFTPRun_.Name = "lblFTPRun_";
            // 
            // btnFTPStartStop_
            // 
            resources.ApplyResources(this.btnFTPStartStop_, "btnFTPStartStop_");
            this.btnFTPStartStop_.Name = "btnFTPStartStop_";
            this.btnFTPStartStop_.UseVisualStyleBackColor = true;
            // 
            // cbStartOnStartup_
            // 
            resources.ApplyResources(this.cbStartOnStartup_, "cbStartOnStartup_");
            this.cbStartOnStartup_.Name = "cbStartOnStartup_";
            this.cbStartOnStartup_.UseVisualStyleBackColor = true;
            // 
            // tblOKCancel_
            // 
            resources.ApplyResources(this.tblOKCancel_, "tblOKCancel_");
            this.tblOKCancel_.Controls.Add(this.btnOK_, 0, 0);
            this.tblOKCancel_.Controls.Add(this.btnCancel_, 1, 0);
            this.tblOKCancel_.Name = "tblOKCancel_";
            // 
            // btnOK_
            // 
            resources.ApplyResources(this.btnOK_, "btnOK_");
            this.btnOK_.Name = "btnOK_";
            this.btnOK_.UseVisualStyleBackColor = true;
            // 
            // btnCancel_
            // 
            resources.ApplyResources(this.btnCancel_, "btnCancel_");
            this.btnCancel_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel_.Name = "btnCancel_";
            this.btnCancel_.UseVisualStyleBackColor = true;
            // 
            // tblFTPRootDir_
            // 
            resources.ApplyResources(this.tblFTPRootDir_, "tblFTPRootDir_");
            this.tblFTPRootDir_.Controls.Add(this.txtRootDir_, 0, 0);
            this.tblFTPRootDir_.Controls.Add(this.btnRootDir_, 1, 0);
            this.tblFTPRootDir_.Name = "tblFTPRootDir_";
            // 
            // txtRootDir_
            // 
            resources.ApplyResources(this.txtRootDir_, "txtRootDir_");
            this.txtRootDir_.Name = "txtRootDir_";
            // 
            // btnRootDir_
            // 
            resources.ApplyResources(this.btnRootDir_, "btnRootDir_");
            this.btnRootDir_.Name = "btnRootDir_";
            this.btnRootDir_.UseVisualStyleBackColor = true;
            // 
            // FTPServerSettingsInlay_
            // 
            resources.ApplyResources(this.FTPServerSettingsInlay_, "FTPServerSettingsInlay_");
            this.FTPServerSettingsInlay_.Controls.Add(this.FTPServerSettingsPanel_);
            this.FTPServerSettingsInlay_.Name = "FTPServerSettingsInlay_";
            // 
            // FTPServerSettingsPanel_
            // 
            resources.ApplyResources(this.FTPServerSettingsPanel_, "FTPServerSettingsPanel_");
            this.FTPServerSettingsPanel_.Controls.Add(this.FTPSettingsTableLayout_);
            this.FTPServerSettingsPanel_.InsetDepth = 0F;
            this.FTPServerSettingsPanel_.Name = "FTPServerSettingsPanel_";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImage = global::Cognex.VS03.Properties.Resources.DiamondPlate;
            this.Controls.Add(this.FTPServerSettingsInlay_);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FTPServerSettingsDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FTPSettingsTableLayout_.ResumeLayout(false);
            this.FTPSettingsTableLayout_.PerformLayout();
            this.tblFTPPasswords_.ResumeLayout(false);
            this.tblFTPPasswords_.PerformLayout();
            this.tblFTPServerProperties_.ResumeLayout(false);
            this.tblFTPServerProperties_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.updFTPPort_)).EndInit();
            this.tblOKCancel_.ResumeLayout(false);
            this.tblOKCancel_.PerformLayout();
            this.tblFTPRootDir_.ResumeLayout(false);
            this.tblFTPRootDir_.PerformLayout();
            this.FTPServerSettingsInlay_.ResumeLayout(false);
            this.FTPServerSettingsInlay_.PerformLayout();
            this.FTPServerSettingsPanel_.ResumeLayout(false);
            this.FTPServerSettingsPanel_.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Private Data
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel FTPSettingsTableLayout_;
        private Cognex.Windows.Forms.CustomCheckBox cbEnableFTPServer_;
        private Label lblFTPRoot_;
        private TextBox txtRootDir_;
        private Cognex.Windows.Forms.CustomButton btnRootDir_;
        private Label lblUser_;
        private TextBox txtUser_;
        /// <summary>
        /// Its Leave fires when focus moves out of the whole table. The controller then stores the
        /// first password, even if only the confirmation box was edited.
        /// </summary>
        private TableLayoutPanel tblFTPPasswords_;
        private TextBox txtFTPPassword_;
        private TextBox txtFTPPasswordAgain_;
        private Label lblFTPPassword_;
        private Label lblFTPPasswordAgain_;
        private TableLayoutPanel tblFTPServerProperties_;
        private Cognex.Windows.Forms.CustomLabel lblFTPPort_;
        /// <summary>
        /// The controller copies its value on Validated, not on every change, and converts it to a
        /// 16-bit port number.
        /// </summary>
        private Cognex.Windows.Forms.CustomNumericUpDown updFTPPort_;
        private Cognex.Windows.Forms.CustomLabel lblFTPRun_;
        /// <summary>
        /// The controller rewrites its caption from the server's IsRunning state whenever it
        /// refreshes, replacing any text set here.
        /// </summary>
        private Cognex.Windows.Forms.CustomButton btnFTPStartStop_;
        private Cognex.Windows.Forms.CustomCheckBox cbStartOnStartup_;
        private Cognex.Windows.Forms.CustomInlayPanel FTPServerSettingsInlay_;
        private Cognex.Windows.Forms.CustomPanel FTPServerSettingsPanel_;
        private TableLayoutPanel tblOKCancel_;
        private Cognex.Windows.Forms.CustomButton btnOK_;
        /// <summary>
        /// Closes the form through its DialogResult without saving. While it has focus,
        /// ValidateControls returns false and shows no message.
        /// </summary>
        private Cognex.Windows.Forms.CustomButton btnCancel_;
        /// <summary>
        /// Shared with the controller, which shows it from the root-folder button and checks the
        /// chosen path.
        /// </summary>
        private FolderBrowserDialog dlgRoot_;
        /// <summary>
        /// Puts the root path box and browse button side by side. The controller stores the path on
        /// Leave of either one, so a folder picked through the button reaches the configuration
        /// once focus moves on.
        /// </summary>
        private TableLayoutPanel tblFTPRootDir_;
        #endregion
    }
}
