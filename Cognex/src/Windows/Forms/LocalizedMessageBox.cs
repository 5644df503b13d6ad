/*
 * Shows a modal message box whose button captions and layout come from localized resources. It
 * keeps a process-wide count of how many such boxes are open. The constructor takes the full
 * button grid built by InitializeComponent and strips out the columns the chosen MessageBoxButtons
 * value does not use. It then wires AcceptButton and CancelButton, and sets the icon and system
 * sound. Every ShowDialog path raises the static counter through NewShow for the duration of the
 * modal loop, which lets IsMessageBoxShown report whether any box is still open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Cognex.Utilities;

namespace Cognex.Windows.Forms {
    /// <summary>
    /// LocalizedMessageBox works just like Windows Form's MessageBox except that
    /// the outcome buttons (OK, Cancel, Yes, and No) take their strings from the localized resources.
    /// </summary>
    public class LocalizedMessageBox : FormBase {
        /// <summary>
        /// Counts currently open boxes across all instances; nested modal boxes each add one, so
        /// the value can exceed 1.
        /// </summary>
        private static int showingMessageBoxCount_= 0;

        /// <summary>
        /// Construct the messageBox. If you subclass this to customize the messageBox, your
        /// programmers will expect a public ShowDialog() method so they don't have to cast
        /// the objects returned by LocalizedMessageBox.Show().
        /// </summary>
        protected LocalizedMessageBox(){
            InitializeComponent();
        }
        
        /// <summary>
        /// The buttons sit in row 2 of tblMain_ (Yes column 1, No 2, OK 3, Cancel 4). Removing a
        /// button and forcing its column to zero absolute width collapses the gap it would leave.
        /// </summary>
        private void HideColumns(params int[] indices){
            foreach(int index in indices){
                var button = tblMain_.GetControlFromPosition(index, 2) as Button;
                tblMain_.Controls.Remove(button);
                tblMain_.ColumnStyles[index] = new ColumnStyle(SizeType.Absolute, 0);
            }
        }
        /// <summary>
        /// This version takes all parameters in a single call.
        /// </summary>
        public LocalizedMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) : this() {
            Text = caption;
            lblText_.Text = text;
            // Each case keeps only the columns for the requested buttons, e.g. OK hides 1, 2 and 4
            // so only column 3 remains. The CancelButton choice decides which result Esc produces;
            // the OK case sets none.
            switch(buttons){
            case MessageBoxButtons.OK:
                HideColumns(1, 2, 4);
                AcceptButton = cmdOK_;
                break;
            case MessageBoxButtons.OKCancel:
                HideColumns(1, 2);
                // Button1 selects OK; Button2 and Button3 both fall through to Cancel.
                AcceptButton = (defaultButton==MessageBoxDefaultButton.Button1) ? 
                    (IButtonControl)cmdOK_ :
                    (IButtonControl)cmdCancel_;
                CancelButton=cmdCancel_;
                break;
            case MessageBoxButtons.YesNo:
                HideColumns(3, 4);
                AcceptButton = (defaultButton==MessageBoxDefaultButton.Button1) ? 
                    (IButtonControl)cmdYes_ :
                    (IButtonControl)cmdNo_;
                CancelButton=cmdNo_;
                break;
            case MessageBoxButtons.YesNoCancel:
                HideColumns(3);
                // Button1 maps to Yes, Button2 to No, and any other value to Cancel.
                AcceptButton = 
                    (defaultButton==MessageBoxDefaultButton.Button1) ? cmdYes_ :
                    (defaultButton==MessageBoxDefaultButton.Button2) ? (IButtonControl)cmdNo_ :
                    (IButtonControl)cmdCancel_;
                CancelButton=cmdCancel_;
                break;
            }
            // MessageBoxIcon.Information, Stop, Error and Warning share values with Asterisk, Hand
            // and Exclamation, so these cases also cover those names.
            switch (icon) {
            case MessageBoxIcon.None:
                pictureBox1.Visible = false;
                System.Media.SystemSounds.Beep.Play();
                break;
            case MessageBoxIcon.Asterisk: //aka Information
                pictureBox1.Image = SystemIcons.Asterisk.ToBitmap();
                System.Media.SystemSounds.Asterisk.Play();
                break;
            case MessageBoxIcon.Hand: //aka Stop, Error
                pictureBox1.Image = SystemIcons.Error.ToBitmap();
                System.Media.SystemSounds.Hand.Play();
                break;
            case MessageBoxIcon.Exclamation: //aka Warning 
                pictureBox1.Image = SystemIcons.Exclamation.ToBitmap();
                System.Media.SystemSounds.Exclamation.Play();
                break;
            case MessageBoxIcon.Question:
                pictureBox1.Image = SystemIcons.Question.ToBitmap();
                System.Media.SystemSounds.Question.Play();
                break;
            }
        }
        /// <summary>
        /// Returns a disposable that marks a modal dialog's lifetime,
        /// for use with utilities like IsMessageBoxShown.
        /// </summary>
        IDisposable NewShow{
            // Each read increments the counter, so the caller must dispose the returned object
            // exactly once; a using block does this even if the dialog throws.
            get {
                ++showingMessageBoxCount_;
                return new DisposableAction(delegate{
                    --showingMessageBoxCount_;
                });
            }
        }

        /// <summary>
        /// Shows the modal dialog as would Form.ShowDialog(owner)
        /// and records the dialog's lifetime for IsMessageBoxShown.
        /// </summary>
        public new DialogResult ShowDialog(IWin32Window owner){
            // This hides Form.ShowDialog rather than overriding it, so a call through a Form-typed
            // reference reaches the base method and is not counted.
            using(NewShow)
                return base.ShowDialog(owner);
        }
        /// <summary>
        /// Shows the modal dialog as would Form.ShowDialog()
        /// and records the dialog's lifetime for IsMessageBoxShown.
        /// </summary>
        public new DialogResult ShowDialog(){
            using(NewShow)
                return base.ShowDialog();
        }
        /// <summary>
        /// Reports whether any modal LocalizedMessageBox is currently active.
        /// This is useful when a timer is periodically checking various ui controls:
        /// that it can just return instead of altering any control that might have
        /// a modal messageBox attached to it.
        /// </summary>
        public static bool IsMessageBoxShown{
            get {return showingMessageBoxCount_ > 0;}
        }
        /// <summary>
        /// Shows the localized messageBox with the overridden localized strings, and returns the DialogResult.
        /// </summary>
        /// <returns>The DialogResult.</returns>
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton){
            // The using block disposes the form once the modal loop returns, after its
            // DialogResult has been read.
            using(LocalizedMessageBox mb = new LocalizedMessageBox(text, caption, buttons, icon, defaultButton))
                return mb.ShowDialog(owner);
        }
        #region  Windows Form Designer generated Members 
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        
        //NOTE: The following procedure is required by the Windows Form Designer.
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor
        private System.Windows.Forms.TableLayoutPanel tblMain_;
        /// <summary>
        /// Field names match the keys passed to ApplyResources, so renaming a field also requires
        /// renaming its resource entries.
        /// </summary>
        private System.Windows.Forms.Button cmdOK_;
        private System.Windows.Forms.Button cmdCancel_;
        private System.Windows.Forms.Label lblText_;
        private System.Windows.Forms.Button cmdYes_;
        private System.Windows.Forms.Button cmdNo_;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.PictureBox pictureBox1;
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing){
            // Only managed components are released on an explicit dispose; the base class handles
            // the window handle in both paths.
            if(disposing) {
                if(components != null)
                    components.Dispose();
                if(pictureBox1 != null && pictureBox1.Image != null)
                    pictureBox1.Image.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// ApplyResources loads each control's text, size and position from the resources for the
        /// current UI culture, which is where the localized captions come from. Each button's
        /// DialogResult closes the modal loop with that result when clicked.
        /// </summary>
        private void InitializeComponent(){
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalizedMessageBox));
            this.tblMain_ = new System.Windows.Forms.TableLayoutPanel();
            this.cmdOK_ = new System.Windows.Forms.Button();
            this.cmdCancel_ = new System.Windows.Forms.Button();
            this.cmdYes_ = new System.Windows.Forms.Button();
            this.cmdNo_ = new System.Windows.Forms.Button();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblText_ = new System.Windows.Forms.Label();
            this.tblMain_.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(this.tblMain_, "tblMain_");
            // Column and row styles are set here, not in the resources, which Mono cannot read
            // for a TableLayoutPanel.
            this.tblMain_.ColumnCount = 6;
            this.tblMain_.RowCount = 3;
            foreach (float width in new float[] { 50, 0, 0, 0, 0, 50 })
                this.tblMain_.ColumnStyles.Add(width > 0 ? new ColumnStyle(SizeType.Percent, width) : new ColumnStyle(SizeType.AutoSize));
            this.tblMain_.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            this.tblMain_.RowStyles.Add(new RowStyle(SizeType.Absolute, 8));
            this.tblMain_.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tblMain_.Controls.Add(this.cmdOK_, 3, 2);
            this.tblMain_.Controls.Add(this.cmdCancel_, 4, 2);
            this.tblMain_.Controls.Add(this.cmdYes_, 1, 2);
            this.tblMain_.Controls.Add(this.cmdNo_, 2, 2);
            this.tblMain_.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tblMain_.Name = "tblMain_";
            resources.ApplyResources(this.cmdOK_, "cmdOK_");
            this.cmdOK_.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOK_.Name = "cmdOK_";
            this.cmdOK_.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.cmdCancel_, "cmdCancel_");
            this.cmdCancel_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel_.Name = "cmdCancel_";
            this.cmdCancel_.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.cmdYes_, "cmdYes_");
            this.cmdYes_.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.cmdYes_.Name = "cmdYes_";
            this.cmdYes_.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.cmdNo_, "cmdNo_");
            this.cmdNo_.DialogResult = System.Windows.Forms.DialogResult.No;
            this.cmdNo_.Name = "cmdNo_";
            this.cmdNo_.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            this.tblMain_.SetColumnSpan(this.tableLayoutPanel2, 6);
            this.tableLayoutPanel2.Controls.Add(this.pictureBox1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblText_, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            resources.ApplyResources(this.lblText_, "lblText_");
            this.lblText_.Name = "lblText_";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tblMain_);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LocalizedMessageBox";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.tblMain_.ResumeLayout(false);
            this.tblMain_.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
