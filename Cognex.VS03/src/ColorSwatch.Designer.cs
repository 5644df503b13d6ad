namespace Cognex.VS03
{
    partial class ColorSwatch
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel selectedBorder_;
        private System.Windows.Forms.FlowLayoutPanel colorSample_;
        private System.Windows.Forms.TrackBar rangeSlider_;
        private Cognex.Windows.Forms.CustomButton deleteSwatch_;
        private System.Windows.Forms.Panel swatchView_;
        private System.Windows.Forms.LinkLabel expander_;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.selectedBorder_ = new System.Windows.Forms.Panel();
            this.colorSample_ = new System.Windows.Forms.FlowLayoutPanel();
            this.rangeSlider_ = new System.Windows.Forms.TrackBar();
            this.deleteSwatch_ = new Cognex.Windows.Forms.CustomButton();
            this.swatchView_ = new System.Windows.Forms.Panel();
            this.expander_ = new System.Windows.Forms.LinkLabel();
            this.selectedBorder_.SuspendLayout();
            this.colorSample_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rangeSlider_)).BeginInit();
            this.swatchView_.SuspendLayout();
            this.SuspendLayout();
            // 
            // selectedBorder_
            // 
            this.selectedBorder_.AutoSize = true;
            this.selectedBorder_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.selectedBorder_.BackColor = System.Drawing.Color.Yellow;
            this.selectedBorder_.Controls.Add(this.colorSample_);
            this.selectedBorder_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selectedBorder_.Location = new System.Drawing.Point(0, 0);
            this.selectedBorder_.Margin = new System.Windows.Forms.Padding(0);
            this.selectedBorder_.Name = "selectedBorder_";
            this.selectedBorder_.Padding = new System.Windows.Forms.Padding(1);
            this.selectedBorder_.Size = new System.Drawing.Size(171, 24);
            this.selectedBorder_.TabIndex = 9;
            // 
            // colorSample_
            // 
            this.colorSample_.AutoSize = true;
            this.colorSample_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.colorSample_.BackColor = System.Drawing.Color.MediumVioletRed;
            this.colorSample_.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.colorSample_.Controls.Add(this.swatchView_);
            this.colorSample_.Controls.Add(this.rangeSlider_);
            this.colorSample_.Controls.Add(this.deleteSwatch_);
            this.colorSample_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.colorSample_.Location = new System.Drawing.Point(1, 1);
            this.colorSample_.Margin = new System.Windows.Forms.Padding(0);
            this.colorSample_.Name = "colorSample_";
            this.colorSample_.Size = new System.Drawing.Size(169, 22);
            this.colorSample_.TabIndex = 7;
            this.colorSample_.WrapContents = false;
            // 
            // rangeSlider_
            // 
            this.rangeSlider_.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.rangeSlider_.AutoSize = false;
            this.rangeSlider_.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.rangeSlider_.LargeChange = 20;
            this.rangeSlider_.Location = new System.Drawing.Point(20, 0);
            this.rangeSlider_.Margin = new System.Windows.Forms.Padding(0);
            this.rangeSlider_.Maximum = 180;
            this.rangeSlider_.MaximumSize = new System.Drawing.Size(126, 20);
            this.rangeSlider_.MinimumSize = new System.Drawing.Size(126, 20);
            this.rangeSlider_.Name = "rangeSlider_";
            this.rangeSlider_.Size = new System.Drawing.Size(126, 20);
            this.rangeSlider_.TabIndex = 5;
            this.rangeSlider_.TickStyle = System.Windows.Forms.TickStyle.None;
            // 
            // deleteSwatch_
            // 
            this.deleteSwatch_.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.deleteSwatch_.Image = global::Cognex.VS03.Properties.Resources.Delete;
            this.deleteSwatch_.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.deleteSwatch_.Location = new System.Drawing.Point(146, 0);
            this.deleteSwatch_.Margin = new System.Windows.Forms.Padding(0, 0, 1, 0);
            this.deleteSwatch_.MaximumSize = new System.Drawing.Size(20, 20);
            this.deleteSwatch_.MinimumSize = new System.Drawing.Size(20, 20);
            this.deleteSwatch_.Name = "deleteSwatch_";
            this.deleteSwatch_.Size = new System.Drawing.Size(20, 20);
            this.deleteSwatch_.TabIndex = 4;
            this.deleteSwatch_.UseVisualStyleBackColor = true;
            // 
            // swatchView_
            // 
            this.swatchView_.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.swatchView_.BackgroundImage = global::Cognex.VS03.Properties.Resources.add;
            this.swatchView_.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.swatchView_.Controls.Add(this.expander_);
            this.swatchView_.Location = new System.Drawing.Point(0, 0);
            this.swatchView_.Margin = new System.Windows.Forms.Padding(0);
            this.swatchView_.MaximumSize = new System.Drawing.Size(20, 20);
            this.swatchView_.MinimumSize = new System.Drawing.Size(20, 20);
            this.swatchView_.Name = "swatchView_";
            this.swatchView_.Size = new System.Drawing.Size(20, 20);
            this.swatchView_.TabIndex = 6;
            // 
            // expander_
            // 
            this.expander_.BackColor = System.Drawing.Color.Transparent;
            this.expander_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.expander_.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.expander_.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.expander_.Location = new System.Drawing.Point(0, 0);
            this.expander_.Margin = new System.Windows.Forms.Padding(0);
            this.expander_.Name = "expander_";
            this.expander_.Size = new System.Drawing.Size(20, 20);
            this.expander_.TabIndex = 0;
            this.expander_.TabStop = true;
            this.expander_.Text = "»";
            this.expander_.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ColorSwatch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.selectedBorder_);
            this.Name = "ColorSwatch";
            this.Size = new System.Drawing.Size(171, 24);
            this.selectedBorder_.ResumeLayout(false);
            this.selectedBorder_.PerformLayout();
            this.colorSample_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.rangeSlider_)).EndInit();
            this.swatchView_.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
