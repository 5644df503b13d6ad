/*
 * A dialog with no control box that stacks an LCD-style text display (row 0) above a progress bar
 * (row 1) in a table layout.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cognex.VS03
{
    public class JobTranslationProgress : Cognex.Windows.Forms.FormBase
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Public, so other code can set the bar's value directly.
        /// </summary>
        public System.Windows.Forms.ProgressBar progressBar_;
        private Cognex.Windows.Forms.CustomTableLayoutPanel customTableLayoutPanel1;
        private Cognex.Windows.Forms.CustomMultilineLcd customMultilineLcd1;

        public JobTranslationProgress()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal, not during finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JobTranslationProgress));
            this.progressBar_ = new System.Windows.Forms.ProgressBar();
            this.customTableLayoutPanel1 = new Cognex.Windows.Forms.CustomTableLayoutPanel();
            this.customMultilineLcd1 = new Cognex.Windows.Forms.CustomMultilineLcd();
            this.customTableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // progressBar_
            // 
            resources.ApplyResources(this.progressBar_, "progressBar_");
            this.progressBar_.Name = "progressBar_";
            // 
            // customTableLayoutPanel1
            // 
            this.customTableLayoutPanel1.BackColor = System.Drawing.Color.FromArgb(150, 153, 155);
            resources.ApplyResources(this.customTableLayoutPanel1, "customTableLayoutPanel1");
            this.customTableLayoutPanel1.Controls.Add(this.progressBar_, 0, 1);
            this.customTableLayoutPanel1.Controls.Add(this.customMultilineLcd1, 0, 0);
            this.customTableLayoutPanel1.Name = "customTableLayoutPanel1";
            // 
            // customMultilineLcd1
            // 
            resources.ApplyResources(this.customMultilineLcd1, "customMultilineLcd1");
            this.customMultilineLcd1.Name = "customMultilineLcd1";
            // 
            // JobTranslationProgress
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImage = Properties.Resources.DiamondPlate;
            this.ControlBox = false;
            this.Controls.Add(this.customTableLayoutPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "JobTranslationProgress";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.customTableLayoutPanel1.ResumeLayout(false);
            this.customTableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }

}
