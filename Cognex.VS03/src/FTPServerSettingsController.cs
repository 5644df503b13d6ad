/*
 * Connects the FTP settings form's controls to an FtpServerConfiguration and an FtpServer.
 * SetupControls copies stored settings into the controls. Leave, Validated and CheckedChanged
 * handlers copy edits back into the configuration object, which is saved only by OK or by starting
 * the server. Start/stop and OK run ValidateControls first; it throws a ValidateException at the
 * first bad field and reports it with ShowErrorMessage. Editable fields are enabled only while the
 * server is enabled and stopped, and the server's ServerStopped event re-runs the same refresh.
 * For that reason UpdateControlsState and EnableControls move themselves onto the controls' thread
 * when needed.
 */
namespace Cognex.VS03
{
    using System;
    using System.Windows.Forms;
    using System.Text.RegularExpressions;
    using System.IO;
    using Cognex.Utilities;
    using Cognex.Windows.Forms;

    internal class FTPServerSettingsController : ConfigPageControllerBase
    {
        private delegate void SetTextCallback();
        
        private Cognex.Utilities.Platform platform_;
        private Form ServerDialog_;
        private FtpServerConfiguration FTPConfig_;
        private FtpServer FTPServer_;

        private CustomCheckBox cbEnableFTPServer_;
        private CustomButton btnRootDir_;
        private TextBox txtRootDir_;
        private TextBox txtUser_;
        private TableLayoutPanel tblPasswords_;
        private TextBox txtPassword_;
        private TextBox txtPasswordAgain_;
        private CustomNumericUpDown updFTPPort_;
        private Cognex.Windows.Forms.CustomLabel lblRun_;
        private CustomButton btnStartStop_;
        private CustomCheckBox cbStartOnStartup_;
        private FolderBrowserDialog dlgRoot_;
        private CustomButton btnOK_;
        private CustomButton btnCancel_;


        /// <summary>
        /// Only stores the references and subscribes to ServerStopped. Control handlers are
        /// attached later in SetupEventHandlers, and UnsubscribeEventHandlers removes both kinds.
        /// </summary>
        public FTPServerSettingsController(Cognex.Utilities.Platform platform,
                                           Form ServerDialog,
                                           FtpServerConfiguration FTPConfig,
                                           FtpServer FTPServer,
                                           CustomCheckBox cbEnableFTPServer,
                                           CustomButton btnRootDir,
                                           TextBox txtRootDir,
                                           TextBox txtUser,
                                           TableLayoutPanel tblPasswords,
                                           TextBox txtPassword,
                                           TextBox txtPasswordAgain,
                                           CustomNumericUpDown updFTPPort,
                                           Cognex.Windows.Forms.CustomLabel lblRun,
                                           CustomButton btnStartStop,
                                           CustomCheckBox cbStartOnStartup,
                                           FolderBrowserDialog dlgRoot,
                                           CustomButton btnOK,
                                           CustomButton btnCancel)
        {
            this.platform_ = platform;

            this.ServerDialog_ = ServerDialog;
            this.FTPConfig_ = FTPConfig;

            this.FTPServer_ = FTPServer;
            
            this.cbEnableFTPServer_ = cbEnableFTPServer;
            this.btnRootDir_ = btnRootDir;
            this.txtRootDir_ = txtRootDir;
            this.txtUser_ = txtUser;
            this.tblPasswords_ = tblPasswords;
            this.txtPassword_ = txtPassword;
            this.txtPasswordAgain_ = txtPasswordAgain;
            this.updFTPPort_ = updFTPPort;
            this.lblRun_ = lblRun;
            this.btnStartStop_ = btnStartStop;
            this.cbStartOnStartup_ = cbStartOnStartup;
            this.dlgRoot_ = dlgRoot;

            this.btnCancel_ = btnCancel;
            this.btnOK_ = btnOK;

            this.FTPServer_.ServerStopped += this.SetUIForServerStoppedEvent;
        }


        /// <summary>
        /// Must mirror SetupEventHandlers one for one, plus the ServerStopped subscription made in
        /// the constructor; any handler added there but not removed here stays attached to the
        /// controls.
        /// </summary>
        public override void UnsubscribeEventHandlers()
        {
            this.FTPServer_.ServerStopped -= SetUIForServerStoppedEvent;
            this.btnRootDir_.Click -= this.OnRootDirClicked;
            this.btnStartStop_.Click -= this.OnStartStopClicked;
            this.cbEnableFTPServer_.CheckedChanged -= this.OnFTPServerEnabled;
            this.txtRootDir_.Leave -= this.OnRootDirectoryLeaved;
            this.btnRootDir_.Leave -= this.OnRootDirectoryLeaved;
            this.tblPasswords_.Leave -= this.OnPasswordsTableLeaved;
            this.txtPassword_.Leave -= this.OnPasswordLeaved;
            this.updFTPPort_.Validated -= this.OnUpdFTPPortValidated;
            this.txtUser_.Leave -= this.OnUserNameLeaved;
            this.cbStartOnStartup_.CheckedChanged -= this.OnStartOnStartupChanged;
            this.btnOK_.Click -= this.OnOKClicked;
        }


        /// <summary>
        /// Runs whenever the server reports it has stopped, including after a stop from this
        /// dialog. It refreshes the label and button text, re-enables the fields if the server is
        /// still enabled, and calls SummaryChanged on the configuration.
        /// </summary>
        private void SetUIForServerStoppedEvent(object sender, EventArgs e)
        {
            this.UpdateControlsState();
            EnableControls(!this.FTPServer_.IsRunning && this.cbEnableFTPServer_.Checked);
            this.FTPConfig_.SummaryChanged();
        }


        /// <summary>
        /// Writes the stored password into both boxes, so an untouched pair passes the match check
        /// in ValidateControls. The folder browser then opens at the current root directory instead
        /// of the platform default the dialog set.
        /// </summary>
        protected override void SetupControls()
        {
            this.txtRootDir_.Text = this.FTPConfig_.rootDir_;
            this.dlgRoot_.SelectedPath = this.FTPConfig_.rootDir_;
            this.txtUser_.Text = this.FTPConfig_.userName_;
            this.txtPassword_.Text = this.FTPConfig_.password_;
            this.txtPasswordAgain_.Text = this.FTPConfig_.password_;
            this.updFTPPort_.Value = this.FTPConfig_.FTPPort_;
            this.cbStartOnStartup_.Checked = this.FTPConfig_.StartOnStartup;
            this.cbEnableFTPServer_.Checked = this.FTPConfig_.FtpServerEnabled;

            this.UpdateControlsState();
            this.EnableControls(!this.FTPServer_.IsRunning && this.FTPConfig_.FtpServerEnabled);
        }


        protected override void SetupEventHandlers()
        {
            this.btnRootDir_.Click += this.OnRootDirClicked;
            this.btnStartStop_.Click += this.OnStartStopClicked;
            this.cbEnableFTPServer_.CheckedChanged += this.OnFTPServerEnabled;
            this.txtRootDir_.Leave += this.OnRootDirectoryLeaved;
            this.btnRootDir_.Leave += this.OnRootDirectoryLeaved;
            this.tblPasswords_.Leave += this.OnPasswordsTableLeaved;
            this.txtPassword_.Leave += this.OnPasswordLeaved;
            this.updFTPPort_.Validated += this.OnUpdFTPPortValidated;
            this.txtUser_.Leave += this.OnUserNameLeaved;
            this.cbStartOnStartup_.CheckedChanged += this.OnStartOnStartupChanged;
            this.btnOK_.Click += this.OnOKClicked;
        }


        /// <summary>
        /// The flag governs only the editable fields. Start/Stop and start-on-startup follow the
        /// enable checkbox alone, so a running server can still be stopped while its settings are
        /// locked. For example, callers pass !IsRunning &amp;&amp; enabled; a running, enabled
        /// server gives false for the fields but leaves Start/Stop usable.
        /// </summary>
        protected override void EnableControls(bool enable)
        {
            // When called off the thread that owns the controls, the call is re-issued on that
            // thread through Invoke, which waits for it to finish, and this invocation returns.
            if (this.txtRootDir_.InvokeRequired)
            {
                this.txtRootDir_.Invoke(new MethodInvoker(delegate() { this.EnableControls(enable); }));
                return;
            }

            this.txtRootDir_.Enabled = enable;
            this.btnRootDir_.Enabled = enable;
            this.txtUser_.Enabled = enable;
            this.txtPassword_.Enabled = enable;
            this.txtPasswordAgain_.Enabled = enable;
            this.updFTPPort_.Enabled = enable;
            this.btnStartStop_.Enabled = this.cbEnableFTPServer_.Checked;
            this.cbStartOnStartup_.Enabled = this.cbEnableFTPServer_.Checked;
        }


        /// <summary>
        /// The text depends only on IsRunning. A stopped server shows the save-then-start caption,
        /// which matches OnStartStopClicked saving the configuration before it starts the server.
        /// </summary>
        protected void UpdateControlsState()
        {
            // Same thread hand-off as in EnableControls, keyed on the label instead.
            if (this.lblRun_.InvokeRequired)
            {
                this.lblRun_.Invoke(new MethodInvoker(delegate() { this.UpdateControlsState(); }));
                return;
            }

            if (this.FTPServer_.IsRunning)
            {
                this.lblRun_.Text = Properties.Resources.FTPServerIsRunning;
                this.btnStartStop_.Text = Properties.Resources.FTPServerStop;
            }
            else
            {
                this.lblRun_.Text = Properties.Resources.FTPServerIsNotRunning;
                this.btnStartStop_.Text = Properties.Resources.FTPServerSaveThenStart;
            }
        }


        #region Callbacks
        /// <summary>
        /// Clearing the checkbox while the server runs also stops it; checking it never starts the
        /// server here.
        /// </summary>
        private void OnFTPServerEnabled(object sender, EventArgs e)
        {
            this.FTPConfig_.FtpServerEnabled = this.cbEnableFTPServer_.Checked;
            if ((false == this.FTPConfig_.FtpServerEnabled) && (true == this.FTPServer_.IsRunning))
            {
                this.FTPServer_.Stop();
            }
            UpdateControlsState();
            this.EnableControls(!this.FTPServer_.IsRunning && this.cbEnableFTPServer_.Checked);
        }


        /// <summary>
        /// A chosen folder is accepted only if its path matches the platform's write-drive pattern.
        /// Otherwise an error naming the path is shown and the text box keeps its old value. The
        /// text reaches the configuration only when OnRootDirectoryLeaved runs.
        /// </summary>
        private void OnRootDirClicked(object sender, EventArgs e)
        {
            if (this.dlgRoot_.ShowDialog() == DialogResult.OK)
            {
                if (!Regex.IsMatch(this.dlgRoot_.SelectedPath, this.platform_.WriteDriveFilterForLargeFiles))
                {
                    string errorText = string.Format(Cognex.VS03.Properties.Resources.DirectoryReadOnlyError, this.dlgRoot_.SelectedPath);
                    MessageBox.Show(errorText, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                else
                {
                    this.txtRootDir_.Text = this.dlgRoot_.SelectedPath;
                }
            }
        }


        /// <summary>
        /// Shared by the text box and the browse button, so a folder picked through the dialog is
        /// stored once focus leaves the button. Typed text is stored as it is; whether the folder
        /// exists is checked only in ValidateControls.
        /// </summary>
        private void OnRootDirectoryLeaved(object sender, EventArgs e) 
        {
            this.FTPConfig_.rootDir_ = this.txtRootDir_.Text;
        }


        private void OnUserNameLeaved(object sender, EventArgs e) 
        {
            this.FTPConfig_.userName_ = this.txtUser_.Text;
        }


        /// <summary>
        /// Convert.ToUInt16 rejects values above 65535; the spinner's 1 to 65535 range keeps the
        /// value inside what the conversion accepts.
        /// </summary>
        private void OnUpdFTPPortValidated(object sender, EventArgs e) 
        {
            this.FTPConfig_.FTPPort_ = System.Convert.ToUInt16(this.updFTPPort_.Value);
        }


        private void OnStartOnStartupChanged(object sender, EventArgs e) 
        {
            this.FTPConfig_.StartOnStartup = this.cbStartOnStartup_.Checked;
        }


        /// <summary>
        /// Fires when focus leaves the whole password table and copies the first box when it is
        /// not empty. The confirmation box is never stored; ValidateControls only compares it with
        /// the first.
        /// </summary>
        private void OnPasswordsTableLeaved(object sender, EventArgs e) 
        {
            if (string.IsNullOrEmpty(this.txtPassword_.Text) == false)
            {
                this.FTPConfig_.password_ = this.txtPassword_.Text;
            }
        }


        private void OnPasswordLeaved(object sender, EventArgs e) 
        {
            // We don't want to store an empty password as an empty password
            // is not valid.
            if (string.IsNullOrEmpty(this.txtPassword_.Text) == false)
            {
                this.FTPConfig_.password_ = this.txtPassword_.Text;
            }
        }


        /// <summary>
        /// While the server runs, validation returns true at once and the click stops the server.
        /// While it is stopped, the configuration is saved and then StartWithNewSettings is called.
        /// Any exception from the start is reported in a message box and is not rethrown. The
        /// button text, field state and summary are refreshed in every case except failed
        /// validation.
        /// </summary>
        private void OnStartStopClicked(object sender, EventArgs e)
        {
            if (!this.ValidateControls())
            {
                return;
            }
            if (this.FTPServer_.IsRunning)
            {
                this.FTPServer_.Stop();
            }
            else
            {
                this.FTPConfig_.Save();
                try
                {
                    this.FTPServer_.StartWithNewSettings();
                }
                catch (System.Exception)
                {
                    string errorText = Cognex.VS03.Properties.Resources.FTPServerCouldNotStart;
                    string title = Cognex.VS03.Properties.Resources.FTPServerStartup;
                    MessageBoxButtons existingOKButton = MessageBoxButtons.OK;
                    MessageBoxIcon warning = MessageBoxIcon.Exclamation;
                    MessageBoxDefaultButton okAsDefault = MessageBoxDefaultButton.Button1;

                    MessageBox.Show(errorText, title, existingOKButton, warning, okAsDefault);
                }
            }

            this.UpdateControlsState();
            this.EnableControls(!this.FTPServer_.IsRunning && this.cbEnableFTPServer_.Checked);
            this.FTPConfig_.SummaryChanged();
        }


        /// <summary>
        /// Saves and closes with OK when validation passes or when the server is disabled. The
        /// disabled case needs its own test because ValidateControls returns false for it. After
        /// failed validation the dialog stays open; setting DialogResult on a modal form closes it.
        /// </summary>
        private void OnOKClicked(object sender, EventArgs e) 
        {
            if (this.ValidateControls() || !this.cbEnableFTPServer_.Checked)
            {
                this.FTPConfig_.Save();
                this.ServerDialog_.DialogResult = DialogResult.OK;
            }
        }
        #endregion


        #region Validation

        /// <summary>
        /// Carries the message, and the control the message is about, from a failed check to the
        /// catch block in ValidateControls.
        /// </summary>
        internal class ValidateException : Exception
        {
            public ValidateException(string ErrorText, Control ctrl)
            {
                this.ErrorText_= ErrorText;
                this.Ctrl_ = ctrl;
            }

            public string ErrorText
            {
                get { return this.ErrorText_; }
            }

            public Control Ctrl
            {
                get { return this.Ctrl_; }
            }

            private string ErrorText_;
            private Control Ctrl_;
        }


        /// <summary>
        /// Returns the code of the first character outside printable ASCII (32 to 126), or 0 when
        /// every character is inside that range. For "tomé" the loop passes t, o and m, then
        /// returns 233 for é. A space (32) and a tilde (126) are both accepted.
        /// </summary>
        private int UserNameHasNonAllowedCharacters()
        {
            // From RFC 959: 3. FILE TRANSFER PROTOCOL (FTP) 3.1.1. USER NAME
            // ----------------------------------------------------------
            // The user-name is used to identify the user to the server.
            // In the case where an account must be provided in addition 
            // to a user-name, server FTP's response to a USER command may
            // require that the client send a following ACCT command to
            // complete the login process.  (Note that the server MAY choose
            // to give user-name / account / password privileges based on
            // the user-name only, in which case the client need not send an
            // ACCT command unless it wants to change identity to an account
            // other than the default.)  Thus, clients (human and otherwise)
            // should be prepared for the possibility of a "command
            // incomplete" response to the USER command.  We recommend that
            // servers exercise the option of responding to a USER command
            // with "command incomplete" (when after timely perusal of the
            // source of the request, such a response is deemed appropriate)
            // in order to provide such users a chance to specify accounting
            // information.
            // The user-name and password exchange sequence is allowed up to
            // 3 incorrect tries before the FTP process exits, breaking the 
            // FTP link. 
            //
            // Server FTP processes should send replies in a timely manner so
            // that client FTP processes are not left in a non-responding state.
            // In particular, the server process must refuse the connection
            // after the client's 3rd try at logging in (with error 421).

            // From why not to use UTF8 for sending FTP user names
            // ----------------------------------------------------------
            // At a closer look, it will be evident that(except for the really obsolete RFC959)
            // all the standards requires USER commands with a user-name containing only ASCII
            // characters, i.e. characters that have only 1 byte presentation
            // in UTF8 and are identical to the ASCII character set.
            // ----------------------------------------------------------
            // Another input source of this topic is RFC1738(Uniform Resource Locators)
            // that talks about what characters are allowed to be in a USER, PASS.
            string UserName = this.txtUser_.Text;
            for (int i = 0; i < UserName.Length; ++i)
            {
                int ch = System.Convert.ToInt32(UserName[i]);
                if ((ch < 32) || (ch > 126))
                {
                    return ch;
                }
            }
            return 0;
        }


        /// <summary>
        /// A running server passes with no checks, and a disabled server or a focused Cancel button
        /// gives false with no message. Otherwise the checks run in this order: the root folder
        /// exists, the passwords are non-empty and equal, the user name is non-empty, and its
        /// characters are allowed. The first failure throws, so only one error shows at a time.
        /// This method only ever sets AreControlsDataValid to true; the result is whatever value
        /// ShowErrorMessage leaves in it.
        /// </summary>
        public override bool ValidateControls()
        {
            this.AreControlsDataValid = true;
            
            if (this.FTPServer_.IsRunning)
            {
                return true;
            }

            if (!this.cbEnableFTPServer_.Checked || this.btnCancel_.Focused)
            {
                // Don't validate if FTP server is not turned on or cancel button is pressed
                return false;
            }

            try
            {
                if (!Directory.Exists(this.txtRootDir_.Text))
                {
                    throw new ValidateException(Properties.Resources.FTPErrorRootDir, this.txtRootDir_);
                }

                if ((string.IsNullOrEmpty(this.txtPassword_.Text)) || (this.txtPassword_.Text != this.txtPasswordAgain_.Text))
                {
                    // It is an error if the password is empty.
                    throw new ValidateException(Properties.Resources.FTPErrorPasswords, this.txtPassword_);
                }

                if (string.IsNullOrEmpty(this.txtUser_.Text))
                {
                    throw new ValidateException(Properties.Resources.FTPUserMustBeNonEmpty, this.txtUser_);
                }

                int ch = this.UserNameHasNonAllowedCharacters();
                if (0 < ch)
                {
                    // ch is positive here, so ToChar turns the code back into the offending
                    // character for the message.
                    throw new ValidateException(string.Format(Properties.Resources.FTPErrorNonAllowedCharactersInUserName, System.Convert.ToChar(ch)), this.txtUser_);
                }
            }
            catch (ValidateException ex)
            {
                ShowErrorMessage(ex.Ctrl, ex.ErrorText);
            }

            return this.AreControlsDataValid;
        }
        #endregion
    }
}
