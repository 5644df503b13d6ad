using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Cognex.Utilities;
using Cognex.Windows.Forms;
using Cognex.VS03Shared;

namespace Cognex.VS03 {
	public partial class ContrastEditor : System.Windows.Forms.UserControl
	{
		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContrastEditor));
			this.customGroupBox1 = new CustomGroupBox();
			this.tblTop_ = new System.Windows.Forms.TableLayoutPanel();
			this.label5 = new System.Windows.Forms.Label();
			this.thermometer_ = new Cognex.VS03.ThermometerLed();
			this.trackBarSensitivity_ = new CustomSensitivityBar();
			this.txtName_ = new Cognex.VS03.DetectorName();
			this.tblButtonLayout_ = new Cognex.Windows.Forms.CustomTableLayoutPanel();
			this.cmdDelete_ = new CustomButton();
			this.chkInvert_ = new Cognex.Windows.Forms.CustomCheckButton();
			this.chkIsFixtured_ = new Cognex.Windows.Forms.CustomCheckButton();
			this.label4 = new System.Windows.Forms.Label();
			this.radioListShapeType_ = new Cognex.VS03.RadioButtonListOfShapeType();
			this.radioCircle_ = new CustomRadioButton();
			this.radioRectangle_ = new CustomRadioButton();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.customGroupBox1.SuspendLayout();
			this.tblTop_.SuspendLayout();
			this.tblButtonLayout_.SuspendLayout();
			this.radioListShapeType_.SuspendLayout();
			this.SuspendLayout();
			// 
			// customGroupBox1
			// 
			this.customGroupBox1.Controls.Add(this.tblTop_);
			resources.ApplyResources(this.customGroupBox1, "customGroupBox1");
			this.customGroupBox1.Name = "customGroupBox1";
			this.customGroupBox1.TabStop = false;
			// 
			// tblTop_
			// 
			resources.ApplyResources(this.tblTop_, "tblTop_");
			this.tblTop_.Controls.Add(this.label5, 0, 2);
			this.tblTop_.Controls.Add(this.thermometer_, 0, 0);
			this.tblTop_.Controls.Add(this.trackBarSensitivity_, 0, 1);
			this.tblTop_.Controls.Add(this.txtName_, 1, 2);
			this.tblTop_.Controls.Add(this.tblButtonLayout_, 5, 0);
			this.tblTop_.Controls.Add(this.label4, 2, 2);
			this.tblTop_.Controls.Add(this.radioListShapeType_, 3, 2);
			this.tblTop_.Name = "tblTop_";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// thermometer_
			// 
			resources.ApplyResources(this.thermometer_, "thermometer_");
			this.tblTop_.SetColumnSpan(this.thermometer_, 4);
			this.thermometer_.Name = "thermometer_";
			this.thermometer_.ShowToolTip = false;
			// 
			// trackBarSensitivity_
			// 
			this.trackBarSensitivity_.BarColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(75)))), ((int)(((byte)(126)))));
			this.tblTop_.SetColumnSpan(this.trackBarSensitivity_, 4);
			resources.ApplyResources(this.trackBarSensitivity_, "trackBarSensitivity_");
			this.trackBarSensitivity_.MinimumSize = new System.Drawing.Size(0, 47);
			this.trackBarSensitivity_.Name = "trackBarSensitivity_";
			this.trackBarSensitivity_.ShowToolTip = false;
			this.trackBarSensitivity_.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.trackBarSensitivity_.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnSensitivityMouseDown);
			this.trackBarSensitivity_.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnSensitivityMouseUp);
			// 
			// txtName_
			// 
			resources.ApplyResources(this.txtName_, "txtName_");
			this.txtName_.Detector = null;
			this.txtName_.Name = "txtName_";
			// 
			// tblButtonLayout_
			// 
			resources.ApplyResources(this.tblButtonLayout_, "tblButtonLayout_");
			this.tblButtonLayout_.Controls.Add(this.cmdDelete_, 0, 3);
			this.tblButtonLayout_.Controls.Add(this.chkInvert_, 0, 0);
			this.tblButtonLayout_.Controls.Add(this.chkIsFixtured_, 0, 1);
			this.tblButtonLayout_.Name = "tblButtonLayout_";
			this.tblTop_.SetRowSpan(this.tblButtonLayout_, 3);
			// 
			// cmdDelete_
			// 
			resources.ApplyResources(this.cmdDelete_, "cmdDelete_");
			this.cmdDelete_.Image = global::Cognex.VS03.Properties.Resources.Delete;
			this.cmdDelete_.Name = "cmdDelete_";
			this.toolTip1.SetToolTip(this.cmdDelete_, resources.GetString("cmdDelete_.ToolTip"));
			this.cmdDelete_.UseVisualStyleBackColor = true;
			this.cmdDelete_.Click += new System.EventHandler(this.OnDeleteClick);
			// 
			// chkInvert_
			// 
			resources.ApplyResources(this.chkInvert_, "chkInvert_");
			this.chkInvert_.Image = global::Cognex.VS03.Properties.Resources.Invert;
			this.chkInvert_.Name = "chkInvert_";
			this.toolTip1.SetToolTip(this.chkInvert_, resources.GetString("chkInvert_.ToolTip"));
			this.chkInvert_.UseVisualStyleBackColor = true;
			// 
			// chkIsFixtured_
			// 
			resources.ApplyResources(this.chkIsFixtured_, "chkIsFixtured_");
			this.chkIsFixtured_.Image = global::Cognex.VS03.Properties.Resources.Fixture;
			this.chkIsFixtured_.Name = "chkIsFixtured_";
			this.toolTip1.SetToolTip(this.chkIsFixtured_, resources.GetString("chkIsFixtured_.ToolTip"));
			this.chkIsFixtured_.UseVisualStyleBackColor = true;
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// radioListShapeType_
			// 
			resources.ApplyResources(this.radioListShapeType_, "radioListShapeType_");
			this.radioListShapeType_.Controls.Add(this.radioCircle_, 0, 0);
			this.radioListShapeType_.Controls.Add(this.radioRectangle_, 1, 0);
			this.radioListShapeType_.Name = "radioListShapeType_";
			// 
			// radioCircle_
			// 
			resources.ApplyResources(this.radioCircle_, "radioCircle_");
			this.radioListShapeType_.SetAssociatedValue(this.radioCircle_, Cognex.VS03Shared.ShapeType.eCircular);
			this.radioCircle_.AutoCheck = false;
			this.radioCircle_.Image = global::Cognex.VS03.Properties.Resources.circle;
			this.radioCircle_.Name = "radioCircle_";
			this.radioCircle_.ShadowOffset = new System.Drawing.SizeF(1F, 1F);
			this.toolTip1.SetToolTip(this.radioCircle_, resources.GetString("radioCircle_.ToolTip"));
			// 
			// radioRectangle_
			// 
			resources.ApplyResources(this.radioRectangle_, "radioRectangle_");
			this.radioListShapeType_.SetAssociatedValue(this.radioRectangle_, Cognex.VS03Shared.ShapeType.eRectangular);
			this.radioRectangle_.AutoCheck = false;
			this.radioRectangle_.Image = global::Cognex.VS03.Properties.Resources.square;
			this.radioRectangle_.Name = "radioRectangle_";
			this.radioRectangle_.ShadowOffset = new System.Drawing.SizeF(1F, 1F);
			this.toolTip1.SetToolTip(this.radioRectangle_, resources.GetString("radioRectangle_.ToolTip"));
			this.radioRectangle_.UseVisualStyleBackColor = true;
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.customGroupBox1);
			this.Name = "ContrastEditor";
			this.customGroupBox1.ResumeLayout(false);
			this.customGroupBox1.PerformLayout();
			this.tblTop_.ResumeLayout(false);
			this.tblTop_.PerformLayout();
			this.tblButtonLayout_.ResumeLayout(false);
			this.radioListShapeType_.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private int oldSensitivity_;
		private ContrastDetector contrastDetector_;
		private UndoBuffer<Document> undoBuffer_;
		private BindingController bc_;
		private CustomGroupBox customGroupBox1;
		private TableLayoutPanel tblTop_;
        private CustomSensitivityBar trackBarSensitivity_;
		private Label label4;
		private RadioButtonListOfShapeType radioListShapeType_;
		private CustomRadioButton radioCircle_;
		private CustomRadioButton radioRectangle_;
		private Label label5;
		private DetectorName txtName_;
		private CustomTableLayoutPanel tblButtonLayout_;
		private CustomCheckButton chkIsFixtured_;
		private CustomButton cmdDelete_;
		private ThermometerLed thermometer_;
		private CustomCheckButton chkInvert_;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;
	}
}
