/*
 * Shows and edits a contour part finder: a thumbnail of its model image, a sensitivity bar bound
 * to its coarseness, a trainable switch, a rotation range split over two number boxes, and a
 * delete button. The constructor wires each control to the detector through one BindingController.
 * Dispose releases that controller and the detector's change handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cognex.Utilities;
using Cognex.Windows.Forms;

namespace Cognex.VS03
{
  /// <summary>
  /// Editor for the PFContourPartFinder.
  /// </summary>
  public class PfContourPartFinderEditor : UserControl, IDetectorEditor
  {
    private PfContourPartFinder detector_;
    private System.ComponentModel.IContainer components;
    private CustomInlayPanel inlayImage_;
    private PictureBox pictureBoxImage_;
    private TableLayoutPanel tblPatternEditor_;
    private CustomGroupBox contourSensorGroupBox_;
    private CustomNumericUpDown numRMin_;
    private CustomNumericUpDown numRMax_;
    private Label lblAngleRange;
    private CustomCheckButton chkTrainable_;
    private ThermometerLed thermometer_;
    private CustomButton cmdDelete_;
    private TableLayoutPanel tblCommands_;
    private ToolTip toolTip_;
    private TableLayoutPanel pnlAngleRange_;
    private TableLayoutPanel tblMinMax_;
    private CustomSensitivityBar csbSensitivity_;

    private BindingController bc_ = new BindingController();

    public PfContourPartFinderEditor()
    {
      InitializeComponent();
    }

    public PfContourPartFinderEditor(PfContourPartFinder detector, UndoBuffer<Document> undoBuffer)
      : this()
    {
      detector_ = detector;
      thermometer_.Subject = detector;
      thermometer_.UndoBuffer = undoBuffer;

      // Six ticks with the coarse ruling replace the three set in the designer.
      const int COARSETICKS = 6;
      csbSensitivity_.UseCoarseTenRuling();
      csbSensitivity_.Ticks = COARSETICKS;

      this.bc_.BindTwoWay(chkTrainable_, "Checked", detector_, "Trainable");
      this.bc_.BindTwoWay(csbSensitivity_, "Value", detector_, "Coarseness");

      //hook up image
      ObjectPropertyPairs sources = new ObjectPropertyPairs(detector_, "Model", tblPatternEditor_, "Size");
      // The thumbnail is rebuilt whenever the detector's Model or the pattern table's Size
      // changes, since both are sources of this binding.
      Evaluator eval_ThumbNail = delegate
      {
        return ThumbNail( detector_.Model, this.tblPatternEditor_, this.inlayImage_); 
      };
      bc_.BindOneWayWithSourceOverride(pictureBoxImage_, "Image", sources, eval_ThumbNail);
     
      // Each box's limit follows the other end of the range, so the minimum cannot be set above
      // the current maximum, nor the maximum below the minimum; with a range of -30 to 45,
      // numRMin_ stops at 45 and numRMax_ at -30.
      bc_.BindOneWayWithSourceOverride(this.numRMin_, "Maximum", detector_, "Rotation", delegate { return detector_.RotationRange.max; });
      bc_.BindOneWayWithSourceOverride(this.numRMax_, "Minimum", detector_, "Rotation", delegate { return detector_.RotationRange.min; });
      
      numRMin_.Value = detector_.RotationRange.min; //there is an uninvestigated bug in the binding than causes a problem
      // An edit of the minimum writes a new range made of the box's value and the unchanged
      // maximum, and the box shows back only the range's minimum; setting it to 10 on -30..45
      // gives 10..45.
      bc_.BindTwoWayWithBothOverride(this.numRMin_, "Value", delegate { return new RangeD(numRMin_.Value, detector_.RotationRange.max); }, detector_, "RotationRange", delegate { return detector_.RotationRange.min; });
      
      numRMax_.Value = detector_.RotationRange.max; //there is an uninvestigated bug in the binding than causes a problem
      bc_.BindTwoWayWithBothOverride(this.numRMax_, "Value", delegate { return new RangeD(detector_.RotationRange.min, numRMax_.Value); }, detector_, "RotationRange", delegate { return detector_.RotationRange.max; });
      // The free ends of the two boxes stay at ±180 degrees; their other ends come from the
      // bindings above.
      numRMax_.Maximum = 180;
      numRMin_.Minimum = -180;

      this.cmdDelete_.Click += new System.EventHandler(this.OnDeleteClick);

      detector_.PropertyChanged += new PropertyChangedEventHandler(detector__PropertyChanged);
    }
    #region Event handlers

    private Image ThumbNail(GrayImage pattern, TableLayoutPanel panel, CustomInlayPanel inlay)
    {
      Image thumbnail = null;
      if (pattern != null)
      {
        // Room for the image is the table less its first row vertically and less columns 1 to 4
        // horizontally, each also less the inlay's margin and padding.
        int widthForImage = panel.Height - panel.GetRowHeights()[0] - inlay.Margin.Vertical - inlay.Padding.Vertical;
        int excessWidthInTable = panel.GetColumnWidths()[1] + panel.GetColumnWidths()[2] + panel.GetColumnWidths()[3] + panel.GetColumnWidths()[4];
        int heightForImage = panel.Width - excessWidthInTable - inlay.Margin.Horizontal - inlay.Padding.Horizontal;

        double scaleWidth = (double)heightForImage / pattern.Width;
        double scaleHeight = (double)widthForImage / pattern.Height;
        // The smaller ratio fits the whole pattern both ways, and only the other side is shrunk to
        // keep the aspect: with 200 by 100 of room and a 400 by 100 pattern the ratios are 0.5 and
        // 1, so the thumbnail is 200 by 50.
        double scale = (scaleWidth < scaleHeight) ? scaleWidth : scaleHeight;
        heightForImage = (scale == scaleWidth) ? heightForImage : (int)System.Math.Floor(pattern.Width * scale);
        widthForImage = (scale == scaleHeight) ? widthForImage : (int)System.Math.Floor(pattern.Height * scale);
        // The thumbnail is a separate image, so the temporary bitmap can be disposed once it is
        // made; a null model gives a null thumbnail.
        using (Bitmap b = pattern.ToBitmap())
        {
          thumbnail = b.GetThumbnailImage(heightForImage,
                    widthForImage,
                    null, IntPtr.Zero);
        }
      }

      return thumbnail;
    }

    #endregion

    private void detector__PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
    }

    #region Helpers

    /// <summary>
    /// Returns the position of the first item whose range lies within 0.5 of value, or the item
    /// count when none does; for ranges 0, 15 and 30 and a value of 14.7 it returns 1.
    /// </summary>
    private static int GetIndexOfDofRange(ComboBox cb, double value)
    {
      int index = 0;
      foreach (object o in cb.Items)
      {
        DofItem item = o as DofItem;
        if (System.Math.Abs(item.range - value) < .5)
        {
          return index;
        }
        index++;
      }
      return index;
    }
    #endregion

    #region Event handlers

    private void rotation__SelectedValueChanged(object sender, EventArgs e)
    {
    }
    private void OnDeleteClick(object sender, EventArgs e)
    {
      detector_.Document.PartFinder = null;
    }
    #endregion

    #region Public Interface

    public Boolean ShowValueToolTips
    {
      get
      {
        return thermometer_.ShowToolTip;
      }
      // Only the thermometer's setting is read back, though both it and the sensitivity bar are
      // set.
      set
      {
        thermometer_.ShowToolTip = value;
        csbSensitivity_.ShowToolTip = value;
      }
    }

    #endregion

    #region Windows Forms Stuff

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        bc_.Dispose();
        // detector_ stays null when the parameterless constructor alone built the control.
        if (detector_ != null)
        {
          detector_.PropertyChanged -= new PropertyChangedEventHandler(detector__PropertyChanged);
        }
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PfContourPartFinderEditor));
      this.inlayImage_ = new Cognex.Windows.Forms.CustomInlayPanel();
      this.pictureBoxImage_ = new System.Windows.Forms.PictureBox();
      this.tblPatternEditor_ = new System.Windows.Forms.TableLayoutPanel();
      this.csbSensitivity_ = new Cognex.Windows.Forms.CustomSensitivityBar();
      this.pnlAngleRange_ = new System.Windows.Forms.TableLayoutPanel();
      this.lblAngleRange = new System.Windows.Forms.Label();
      this.tblMinMax_ = new System.Windows.Forms.TableLayoutPanel();
      this.numRMin_ = new Cognex.Windows.Forms.CustomNumericUpDown();
      this.numRMax_ = new Cognex.Windows.Forms.CustomNumericUpDown();
      this.tblCommands_ = new System.Windows.Forms.TableLayoutPanel();
      this.chkTrainable_ = new Cognex.Windows.Forms.CustomCheckButton();
      this.cmdDelete_ = new Cognex.Windows.Forms.CustomButton();
      this.contourSensorGroupBox_ = new Cognex.Windows.Forms.CustomGroupBox();
      this.toolTip_ = new System.Windows.Forms.ToolTip(this.components);
      this.thermometer_ = new Cognex.VS03.ThermometerLed();
      this.inlayImage_.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage_)).BeginInit();
      this.tblPatternEditor_.SuspendLayout();
      this.pnlAngleRange_.SuspendLayout();
      this.tblMinMax_.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numRMin_)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numRMax_)).BeginInit();
      this.tblCommands_.SuspendLayout();
      this.contourSensorGroupBox_.SuspendLayout();
      this.SuspendLayout();
      // 
      // inlayImage_
      // 
      resources.ApplyResources(this.inlayImage_, "inlayImage_");
      this.inlayImage_.Controls.Add(this.pictureBoxImage_);
      this.inlayImage_.Name = "inlayImage_";
      this.tblPatternEditor_.SetRowSpan(this.inlayImage_, 2);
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
      this.tblPatternEditor_.Controls.Add(this.csbSensitivity_, 1, 1);
      this.tblPatternEditor_.Controls.Add(this.thermometer_, 0, 0);
      this.tblPatternEditor_.Controls.Add(this.inlayImage_, 0, 1);
      this.tblPatternEditor_.Controls.Add(this.pnlAngleRange_, 3, 1);
      this.tblPatternEditor_.Controls.Add(this.tblCommands_, 4, 0);
      this.tblPatternEditor_.Name = "tblPatternEditor_";
      this.toolTip_.SetToolTip(this.tblPatternEditor_, resources.GetString("tblPatternEditor_.ToolTip"));
      // 
      // csbSensitivity_
      // 
      this.csbSensitivity_.BarColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(75)))), ((int)(((byte)(126)))));
      this.tblPatternEditor_.SetColumnSpan(this.csbSensitivity_, 2);
      resources.ApplyResources(this.csbSensitivity_, "csbSensitivity_");
      this.csbSensitivity_.Name = "csbSensitivity_";
      this.csbSensitivity_.RangeMin = 1F;
      this.csbSensitivity_.ShowToolTip = true;
      this.csbSensitivity_.TextAlign = System.Drawing.ContentAlignment.TopLeft;
      this.csbSensitivity_.Ticks = 3;
      // 
      // pnlAngleRange_
      // 
      this.pnlAngleRange_.AccessibleRole = System.Windows.Forms.AccessibleRole.Equation;
      resources.ApplyResources(this.pnlAngleRange_, "pnlAngleRange_");
      this.pnlAngleRange_.Controls.Add(this.lblAngleRange, 0, 0);
      this.pnlAngleRange_.Controls.Add(this.tblMinMax_, 0, 1);
      this.pnlAngleRange_.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
      this.pnlAngleRange_.Name = "pnlAngleRange_";
      // 
      // lblAngleRange
      // 
      resources.ApplyResources(this.lblAngleRange, "lblAngleRange");
      this.pnlAngleRange_.SetColumnSpan(this.lblAngleRange, 2);
      this.lblAngleRange.Name = "lblAngleRange";
      // 
      // tblMinMax_
      // 
      resources.ApplyResources(this.tblMinMax_, "tblMinMax_");
      this.tblMinMax_.Controls.Add(this.numRMin_, 0, 0);
      this.tblMinMax_.Controls.Add(this.numRMax_, 1, 0);
      this.tblMinMax_.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
      this.tblMinMax_.Name = "tblMinMax_";
      // 
      // numRMin_
      // 
      this.numRMin_.Increment = 1;
      resources.ApplyResources(this.numRMin_, "numRMin_");
      this.numRMin_.Maximum = 180;
      this.numRMin_.Minimum = -180;
      this.numRMin_.Name = "numRMin_";
      this.numRMin_.ValidationMessageBox = true;
      this.numRMin_.Value = -180;
      // 
      // numRMax_
      // 
      this.numRMax_.Increment = 1;
      resources.ApplyResources(this.numRMax_, "numRMax_");
      this.numRMax_.Maximum = 180;
      this.numRMax_.Minimum = -180;
      this.numRMax_.Name = "numRMax_";
      this.numRMax_.ValidationMessageBox = true;
      this.numRMax_.Value = 0;
      // 
      // tblCommands_
      // 
      resources.ApplyResources(this.tblCommands_, "tblCommands_");
      this.tblCommands_.Controls.Add(this.chkTrainable_, 0, 2);
      this.tblCommands_.Controls.Add(this.cmdDelete_, 0, 3);
      this.tblCommands_.Name = "tblCommands_";
      this.tblPatternEditor_.SetRowSpan(this.tblCommands_, 3);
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
      // contourSensorGroupBox_
      // 
      this.contourSensorGroupBox_.Controls.Add(this.tblPatternEditor_);
      resources.ApplyResources(this.contourSensorGroupBox_, "contourSensorGroupBox_");
      this.contourSensorGroupBox_.Name = "contourSensorGroupBox_";
      this.contourSensorGroupBox_.TabStop = false;
      // 
      // thermometer_
      // 
      this.tblPatternEditor_.SetColumnSpan(this.thermometer_, 4);
      resources.ApplyResources(this.thermometer_, "thermometer_");
      this.thermometer_.Name = "thermometer_";
      this.thermometer_.ShowToolTip = false;
      // 
      // PfContourPartFinderEditor
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackColor = System.Drawing.SystemColors.Control;
      this.Controls.Add(this.contourSensorGroupBox_);
      this.Name = "PfContourPartFinderEditor";
      this.inlayImage_.ResumeLayout(false);
      this.inlayImage_.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage_)).EndInit();
      this.tblPatternEditor_.ResumeLayout(false);
      this.tblPatternEditor_.PerformLayout();
      this.pnlAngleRange_.ResumeLayout(false);
      this.pnlAngleRange_.PerformLayout();
      this.tblMinMax_.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.numRMin_)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numRMax_)).EndInit();
      this.tblCommands_.ResumeLayout(false);
      this.tblCommands_.PerformLayout();
      this.contourSensorGroupBox_.ResumeLayout(false);
      this.contourSensorGroupBox_.PerformLayout();
      this.ResumeLayout(false);
    }


    #endregion Windows Form Designer generated code
  }//class PfContourPartFinderEditor
}//namespace
