  using System.ComponentModel;
  using System.Windows.Forms;
  using Cognex.CheckMate;
  using Cognex.Windows.Forms;
  
  
  namespace Cognex.VS03
  {
      partial class PartFinderEditor
      {
          /// <summary> 
          /// Required designer variable.
          /// </summary>
          private IContainer components;
  
          #region Component Designer generated code
  
          /// <summary> 
          /// Required method for Designer support - do not modify 
          /// the contents of this method with the code editor.
          /// </summary>
          private void InitializeComponent()
          {
              this.components = new System.ComponentModel.Container();
              System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(PartFinderEditor));
              this.inlayImage_ = new Cognex.Windows.Forms.CustomInlayPanel();
              this.pictureBoxImage_ = new System.Windows.Forms.PictureBox();
              this.tblPatternEditor_ = new System.Windows.Forms.TableLayoutPanel();
              this.thermometer_ = new ThermometerLed();
              this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
              this.chkTrainable_ = new Cognex.Windows.Forms.CustomCheckButton();
              this.cmdDelete_ = new Cognex.Windows.Forms.CustomButton();
              this.cgbPartFinderControls_ = new Cognex.Windows.Forms.CustomGroupBox();
              this.toolTip_ = new System.Windows.Forms.ToolTip(this.components);
              this.inlayImage_.SuspendLayout();
              ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage_)).BeginInit();
              this.tblPatternEditor_.SuspendLayout();
              this.tableLayoutPanel2.SuspendLayout();
              this.cgbPartFinderControls_.SuspendLayout();
              this.SuspendLayout();
              // 
              // inlayImage_
              // 
              resources.ApplyResources(this.inlayImage_, "inlayImage_");
              this.tblPatternEditor_.SetColumnSpan(this.inlayImage_, 4);
              this.inlayImage_.Controls.Add(this.pictureBoxImage_);
              this.inlayImage_.Name = "inlayImage_";
              this.tblPatternEditor_.SetRowSpan(this.inlayImage_, 3);
              // 
              // pictureBoxImage_
              // 
              resources.ApplyResources(this.pictureBoxImage_, "pictureBoxImage_");
              this.pictureBoxImage_.Name = "pictureBoxImage_";
              this.pictureBoxImage_.TabStop = false;
              this.toolTip_.SetToolTip(this.pictureBoxImage_, resources.GetString("pictureBoxImage_.ToolTip"));
              // 
              // tblPatternEditor_
              // 
              resources.ApplyResources(this.tblPatternEditor_, "tblPatternEditor_");
              // The resx's LayoutSettings, which Mono refuses: the model image's columns and rows have sizes of their own.
              for (int i = 0; i < 4; i++)
                  this.tblPatternEditor_.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 52F));
              this.tblPatternEditor_.RowStyles.Add(new System.Windows.Forms.RowStyle());
              for (int i = 0; i < 3; i++)
                  this.tblPatternEditor_.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
              this.tblPatternEditor_.Controls.Add(this.thermometer_, 0, 0);
              this.tblPatternEditor_.Controls.Add(this.inlayImage_, 0, 1);
              this.tblPatternEditor_.Controls.Add(this.tableLayoutPanel2, 5, 0);
              this.tblPatternEditor_.Name = "tblPatternEditor_";
              this.toolTip_.SetToolTip(this.tblPatternEditor_, resources.GetString("tblPatternEditor_.ToolTip"));
              // 
              // thermometer_
              // 
              resources.ApplyResources(this.thermometer_, "thermometer_");
              this.tblPatternEditor_.SetColumnSpan(this.thermometer_, 4);
              this.thermometer_.Name = "thermometer_";
              this.thermometer_.ShowToolTip = false;
              // 
              // tableLayoutPanel2
              // 
              resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
              this.tableLayoutPanel2.Controls.Add(this.chkTrainable_, 0, 2);
              this.tableLayoutPanel2.Controls.Add(this.cmdDelete_, 0, 3);
              this.tableLayoutPanel2.Name = "tableLayoutPanel2";
              this.tblPatternEditor_.SetRowSpan(this.tableLayoutPanel2, 4);
              // 
              // chkTrainable_
              // 
              resources.ApplyResources(this.chkTrainable_, "chkTrainable_");
              this.chkTrainable_.Image = global::Cognex.VS03.Properties.Resources.ExternalRetrain;
              this.chkTrainable_.Name = "chkTrainable_";
              this.toolTip_.SetToolTip(this.chkTrainable_, resources.GetString("chkTrainable_.ToolTip"));
              this.chkTrainable_.UseVisualStyleBackColor = true;
              // 
              // cmdDelete_
              // 
              resources.ApplyResources(this.cmdDelete_, "cmdDelete_");
              this.cmdDelete_.Image = global::Cognex.VS03.Properties.Resources.Delete;
              this.cmdDelete_.Name = "cmdDelete_";
              this.toolTip_.SetToolTip(this.cmdDelete_, resources.GetString("cmdDelete_.ToolTip"));
              this.cmdDelete_.UseVisualStyleBackColor = true;
              // 
              // cgbPartFinderControls_
              // 
              this.cgbPartFinderControls_.Controls.Add(this.tblPatternEditor_);
              resources.ApplyResources(this.cgbPartFinderControls_, "cgbPartFinderControls_");
              this.cgbPartFinderControls_.Name = "cgbPartFinderControls_";
              this.cgbPartFinderControls_.TabStop = false;
              // 
              // PartFinderEditor
              // 
              resources.ApplyResources(this, "$this");
              this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
              this.BackColor = System.Drawing.SystemColors.Control;
              this.Controls.Add(this.cgbPartFinderControls_);
              this.Name = "PartFinderEditor";
              this.inlayImage_.ResumeLayout(false);
              this.inlayImage_.PerformLayout();
              ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage_)).EndInit();
              this.tblPatternEditor_.ResumeLayout(false);
              this.tblPatternEditor_.PerformLayout();
              this.tableLayoutPanel2.ResumeLayout(false);
              this.tableLayoutPanel2.PerformLayout();
              this.cgbPartFinderControls_.ResumeLayout(false);
              this.cgbPartFinderControls_.PerformLayout();
              this.ResumeLayout(false);
          }
          private CustomInlayPanel inlayImage_;
          private PictureBox pictureBoxImage_;
          private TableLayoutPanel tblPatternEditor_;
          private CustomGroupBox cgbPartFinderControls_;
          private CustomCheckButton chkTrainable_;
          private ThermometerLed thermometer_;
          private CustomButton cmdDelete_;
          private TableLayoutPanel tableLayoutPanel2;
          private ToolTip toolTip_;
          #endregion
      }
  }
