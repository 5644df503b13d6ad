/*
 * Editor panel where the user chooses between adding and removing counted colours, sees matching
 * instructions, and confirms with Done. Toggling the add button refreshes the instruction text and
 * raises IsAddModeChanged. Clicking Done raises Done. Hosts read IsAddMode to learn which mode is
 * active.
 */
using Cognex.Utilities;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Cognex.Windows.Forms;

namespace Cognex.VS03
{
    public class ColorAdvancedEditor : UserControl
    {
        /// <summary>
        /// Raised after the add button's checked state changes, and only once the instruction text
        /// has been updated.
        /// </summary>
        public event System.EventHandler IsAddModeChanged;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Add-mode button. It starts checked, and only its CheckedChanged is wired, so both
        /// checking and unchecking it run OnColorAddModeChecked; radioSquare_ has no handler of its
        /// own.
        /// </summary>
        private Cognex.Windows.Forms.CustomRadioButton radioCircle_;
        private Cognex.Windows.Forms.CustomButton cmdDone_;
        private Cognex.Windows.Forms.CustomRadioButton radioSquare_;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Cognex.Windows.Forms.CustomMultilineLcd lcdSelectCountableColorsInstructions_;
        /// <summary>
        /// Starts at a threshold of 25 with its text and tooltip hidden, and spans rows 1 and 2 of
        /// the layout.
        /// </summary>
        private Cognex.Windows.Forms.CustomThreshometer _similarityThreshold;

        public ColorAdvancedEditor()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because it reads radioCircle_ and writes the
            // instruction display, and both are null until the designer code creates them.
            RefreshInstructions();
        }

        /// <summary>
        /// Refreshes the instructions right after the controls are built, so the label matches the
        /// add button, which starts checked.
        /// </summary>
        public ColorAdvancedEditor(ColorDetector detector, Cognex.Utilities.UndoBuffer<Document> undoBuffer)
        {
            InitializeComponent();

            RefreshInstructions();
        }

        // Events
        public event System.EventHandler Done;

        private void OnDone(object sender, System.EventArgs e)
        {
            EventExtensions.Raise(Done, this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Handles radioCircle_.CheckedChanged. The text is updated before IsAddModeChanged is
        /// raised, so listeners already see the new instructions.
        /// </summary>
        private void OnColorAddModeChecked(object sender, System.EventArgs e)
        {
            RefreshInstructions();
            EventExtensions.Raise(IsAddModeChanged, this, System.EventArgs.Empty);
        }

        /// <summary>
        /// True while radioCircle_ is checked; every other state counts as remove mode.
        /// </summary>
        public bool IsAddMode
        {
            get
            {
                return radioCircle_.Checked;
            }
        }

        private void RefreshInstructions()
        {
            // Picks one of two fixed sentences from the live checked state; for example, once
            // radioCircle_ is unchecked the remove sentence is shown.
            lcdSelectCountableColorsInstructions_.Text = (IsAddMode
                ? "Add colors to be counted by clicking on areas in the image."
                : "Remove colors from those counted by clicking on areas in the image.");
        }

        #region Component Designer
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Lays out a 6-column, 3-row table. The instructions run across columns 0 to 2 of row 0,
        /// the add and remove buttons sit in columns 0 and 1 of row 1, the threshold is in column
        /// 2, and Done is in column 4 of row 0. Column 3 is a fixed 20-pixel gap and the last
        /// column takes the spare width. radioCircle_.Checked is set before its CheckedChanged
        /// handler is attached, so construction raises no IsAddModeChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.lcdSelectCountableColorsInstructions_ = new Cognex.Windows.Forms.CustomMultilineLcd();
            this.radioCircle_ = new Cognex.Windows.Forms.CustomRadioButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.radioSquare_ = new Cognex.Windows.Forms.CustomRadioButton();
            this._similarityThreshold = new Cognex.Windows.Forms.CustomThreshometer();
            this.cmdDone_ = new Cognex.Windows.Forms.CustomButton();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lcdSelectCountableColorsInstructions_
            // 
            this.lcdSelectCountableColorsInstructions_.AutoSize = true;
            this.lcdSelectCountableColorsInstructions_.BackColor = System.Drawing.Color.Yellow;
            this.tableLayoutPanel1.SetColumnSpan(this.lcdSelectCountableColorsInstructions_, 3);
            this.lcdSelectCountableColorsInstructions_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lcdSelectCountableColorsInstructions_.ForeColor = System.Drawing.Color.Black;
            this.lcdSelectCountableColorsInstructions_.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lcdSelectCountableColorsInstructions_.Location = new System.Drawing.Point(0, 0);
            this.lcdSelectCountableColorsInstructions_.Margin = new System.Windows.Forms.Padding(0);
            this.lcdSelectCountableColorsInstructions_.MaximumSize = new System.Drawing.Size(250, 0);
            this.lcdSelectCountableColorsInstructions_.Name = "lcdSelectCountableColorsInstructions_";
            this.lcdSelectCountableColorsInstructions_.Size = new System.Drawing.Size(250, 45);
            this.lcdSelectCountableColorsInstructions_.TabIndex = 1;
            // 
            // radioCircle_
            // 
            this.radioCircle_.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.radioCircle_.Checked = true;
            this.radioCircle_.Image = Properties.Resources.color_add;
            this.radioCircle_.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioCircle_.Location = new System.Drawing.Point(0, 45);
            this.radioCircle_.Margin = new System.Windows.Forms.Padding(0);
            this.radioCircle_.MouseDownValue = false;
            this.radioCircle_.Name = "radioCircle_";
            this.radioCircle_.ShadowOffset = new System.Drawing.SizeF(1F, 1F);
            this.radioCircle_.Size = new System.Drawing.Size(28, 28);
            this.radioCircle_.TabIndex = 4;
            this.radioCircle_.TabStop = true;
            this.radioCircle_.CheckedChanged += new System.EventHandler(this.OnColorAddModeChecked);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 6;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lcdSelectCountableColorsInstructions_, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.radioSquare_, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.radioCircle_, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._similarityThreshold, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.cmdDone_, 4, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(402, 150);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // radioSquare_
            // 
            this.radioSquare_.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.radioSquare_.Image = Properties.Resources.color_subtract;
            this.radioSquare_.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioSquare_.Location = new System.Drawing.Point(28, 45);
            this.radioSquare_.Margin = new System.Windows.Forms.Padding(0);
            this.radioSquare_.MouseDownValue = false;
            this.radioSquare_.Name = "radioSquare_";
            this.radioSquare_.ShadowOffset = new System.Drawing.SizeF(1F, 1F);
            this.radioSquare_.Size = new System.Drawing.Size(28, 28);
            this.radioSquare_.TabIndex = 7;
            // 
            // _similarityThreshold
            // 
            this._similarityThreshold.Cursor = System.Windows.Forms.Cursors.Hand;
            this._similarityThreshold.CursorStyle = Cognex.Windows.Forms.CustomThreshometer.CursorStyleValue.Arrow;
            this._similarityThreshold.Dock = System.Windows.Forms.DockStyle.Top;
            this._similarityThreshold.HighColor = System.Drawing.Color.Empty;
            this._similarityThreshold.Location = new System.Drawing.Point(59, 50);
            this._similarityThreshold.LowColor = System.Drawing.Color.FromArgb(40, 251, 96);
            this._similarityThreshold.Margin = new System.Windows.Forms.Padding(3, 5, 0, 0);
            this._similarityThreshold.Name = "_similarityThreshold";
            this.tableLayoutPanel1.SetRowSpan(this._similarityThreshold, 2);
            this._similarityThreshold.ShowText = false;
            this._similarityThreshold.ShowToolTip = false;
            this._similarityThreshold.Size = new System.Drawing.Size(191, 30);
            this._similarityThreshold.TabIndex = 8;
            this._similarityThreshold.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._similarityThreshold.Threshold = 25F;
            // 
            // cmdDone_
            // 
            this.cmdDone_.AutoSize = true;
            this.cmdDone_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.cmdDone_.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmdDone_.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cmdDone_.Location = new System.Drawing.Point(273, 3);
            this.cmdDone_.Name = "cmdDone_";
            this.cmdDone_.Size = new System.Drawing.Size(49, 29);
            this.cmdDone_.TabIndex = 9;
            this.cmdDone_.Text = "Done";
            this.cmdDone_.Click += new System.EventHandler(this.OnDone);
            // 
            // ColorAdvancedEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ColorAdvancedEditor";
            this.Size = new System.Drawing.Size(402, 150);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
