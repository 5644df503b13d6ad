/*
 * Provides an editing panel for one pattern detector. InitializeComponent builds a table holding a
 * thermometer, an image inlay, a name field, three checkboxes and a delete button. The
 * detector-taking constructor then binds these controls to the detector through a single
 * BindingController. The checkboxes are bound two-way to detector and document properties. The
 * picture box is bound one-way to a thumbnail that an evaluator computes, with the detector's
 * Pattern and the table's Size given as its sources. Disposing the control disposes that
 * controller along with the designer components.
 */
namespace Cognex.VS03 {
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Cognex.Windows.Forms;

//==============================================================================
/// <summary>
/// PatternEditor user control can be embedded in any container control.
/// The control supports system.componentmodel.designer service and can
/// (almost) be placed in any visual studio designer surface.
/// </summary>
//==============================================================================
/// <include file='../../.Doc/TemplateEditor.xmldoc' path='comments/*' />
///
public class TemplateEditor : System.Windows.Forms.UserControl, IDetectorEditor {

	//==========================================================================
	/// <summary>
	/// Initializes a new instance of the PatternEditor/> class.
	/// </summary>
	//==========================================================================
	/// <include file='../../.Doc/TemplateEditor.xmldoc' path='comments/ctor/*' />
	public TemplateEditor() : base() {
		// The detector constructor chains here through this(), so every child control exists
		// before any binding touches it.
		this.InitializeComponent();
	}

	//==========================================================================
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	//==========================================================================
	protected override void Dispose(bool disposing) {
		if (disposing) {
			// bc_ holds all bindings created by the detector constructor, so it is disposed
			// together with the designer components.
			if (bc_ != null) bc_.Dispose();
			if (components != null) components.Dispose();
		}
		base.Dispose(disposing);
	}
	//==========================================================================

	///<summary> Pattern being edited </summary>
	//==========================================================================
	RsiPatternDetector patternDetector_;
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.PictureBox pictureBoxImage_;
	private CustomGroupBox customGroupBox1;
	///<summary> TableLayoutPanel </summary>
	private System.Windows.Forms.TableLayoutPanel tblPatternEditor_;
	private ThermometerLed thermometer_;
	private System.Windows.Forms.Label label5;
	private DetectorName txtName_;
	///<summary> Button to delete the current image detector </summary>
	private CustomButton cmdDelete_;
	///<summary> Checkbox for Invert </summary>
	private CustomCheckBox chkInvert_;
	///<summary> ImageArea inlaypanel in the editor </summary>
	private CustomInlayPanel inlayImage_;
	///<summary> Checkbox for Trainer </summary>
	private CustomCheckBox chkTrainable_;
	///<summary> Tooltip. </summary>
	private System.Windows.Forms.ToolTip toolTip1;
	private CustomCheckBox chkIsFixtured_;
	//==========================================================================

	///<summary> Bindings controller </summary>
	//==========================================================================
	private readonly BindingController bc_ = new BindingController();
	//==========================================================================

	//==========================================================================
	/// <summary>
	/// Initializes a new instance bound to the given pattern detector.
	/// </summary>
	//==========================================================================
	public TemplateEditor(RsiPatternDetector detector, Cognex.Utilities.UndoBuffer<Document> undoBuffer) : this() {
		// This is stored first because both the bindings below and the thumbnail evaluator read
		// patternDetector_ rather than the detector parameter.
		patternDetector_ = detector;
		txtName_.Detector = detector;
		thermometer_.Subject = detector;
		thermometer_.UndoBuffer = undoBuffer;
		bc_.BindTwoWay(chkInvert_, "Checked", patternDetector_, "InvertOutput");
		bc_.BindTwoWay(chkTrainable_, "Checked", patternDetector_, "Trainable");
		// The picture box image is not the pattern itself but a scaled copy from the evaluator,
		// with Pattern and the table's Size named as the values it depends on.
		bc_.BindOneWayWithSourceOverride(pictureBoxImage_, "Image",
			new ObjectPropertyPairs(patternDetector_, "Pattern", tblPatternEditor_, "Size"), 
			new Evaluator(
				delegate {
					Cognex.Utilities.GrayImage gi = patternDetector_.Pattern;
					// Without a pattern there is nothing to scale, so the evaluator yields no
					// image.
					if (gi == null) {return null;}
					// Row 0 holds the thermometer, so the image can use the table height minus
					// that row and the inlay's own margin and padding.
					int availPatternHeight = tblPatternEditor_.Height - tblPatternEditor_.GetRowHeights()[0] - inlayImage_.Margin.Vertical - inlayImage_.Padding.Vertical;
					// Subtracting columns 1 to 3 from the table width leaves roughly column 0,
					// where the image inlay sits.
					int availPatternWidth = tblPatternEditor_.Width - tblPatternEditor_.GetColumnWidths()[1] - tblPatternEditor_.GetColumnWidths()[2] - tblPatternEditor_.GetColumnWidths()[3] - inlayImage_.Margin.Horizontal - inlayImage_.Padding.Horizontal;
					double ratioW = (double)availPatternWidth/(double)gi.Width;
					double ratioH = (double)availPatternHeight/(double)gi.Height;
					// The smaller ratio keeps the whole pattern inside both limits while
					// preserving its aspect. For example, an available 200x100 and a pattern
					// 100x100 give ratioW 2 and ratioH 1, so ratio is 1 and the thumbnail is
					// 100x100.
					double ratio = (ratioW < ratioH) ? ratioW : ratioH;
					// The side that decided the ratio keeps the full available size, and the other
					// side is scaled and floored.
					availPatternWidth = (int)((ratio == ratioW)? availPatternWidth : Math.Floor(gi.Width*ratio));
					availPatternHeight = (int)((ratio == ratioH)? availPatternHeight : Math.Floor(gi.Height*ratio));
					// The converted bitmap is only a temporary source; GetThumbnailImage returns a
					// separate image, so disposing the bitmap does not affect the result.
					using (Bitmap bitmap = gi.ToBitmap()) {
						return bitmap.GetThumbnailImage(availPatternWidth, availPatternHeight, null, IntPtr.Zero);
					}
				}));
		bc_.BindTwoWay(chkIsFixtured_, "Checked", patternDetector_, "IsFixtured");
		// The fixtured checkbox is enabled only while the document's PartFinderEnabled is true.
		bc_.BindTwoWay(chkIsFixtured_, "Enabled", detector.Document, "PartFinderEnabled");
	}
	//==========================================================================

	//==========================================================================
	/// <summary>
	/// Delete this image detector from the cognex vision software engine.
	/// </summary>
	//==========================================================================
	void OnDeleteClick(object sender, EventArgs e) {
		// Removing the detector from its document's collection is all this handler does; it does
		// not dispose this editor.
		patternDetector_.Document.Detectors.Remove(patternDetector_);
	}
	//==========================================================================

	//==========================================================================
	/// <summary>
	/// Some detectors allow to show the value in a tooltip when hovering over.
	/// </summary>
	//==========================================================================
	public bool ShowValueToolTips {
		// The value tooltips belong to the thermometer, and this property just forwards to it.
		get {return thermometer_.ShowToolTip; }
		set {thermometer_.ShowToolTip = value; }
	}
	//==========================================================================
	#region Designer generated code

	//==========================================================================
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	//==========================================================================
	private void InitializeComponent() {
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TemplateEditor));
		this.pictureBoxImage_ = new System.Windows.Forms.PictureBox();
		this.customGroupBox1 = new CustomGroupBox();
		this.tblPatternEditor_ = new System.Windows.Forms.TableLayoutPanel();
		this.thermometer_ = new ThermometerLed();
		this.cmdDelete_ = new CustomButton();
		this.inlayImage_ = new CustomInlayPanel();
		this.label5 = new System.Windows.Forms.Label();
		this.txtName_ = new DetectorName();
		this.chkTrainable_ = new CustomCheckBox();
		this.chkInvert_ = new CustomCheckBox();
		this.chkIsFixtured_ = new CustomCheckBox();
		this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
		((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage_)).BeginInit();
		this.customGroupBox1.SuspendLayout();
		this.tblPatternEditor_.SuspendLayout();
		this.inlayImage_.SuspendLayout();
		this.SuspendLayout();
		// 
		// pictureBoxImage_
		// 
		resources.ApplyResources(this.pictureBoxImage_, "pictureBoxImage_");
		this.pictureBoxImage_.Name = "pictureBoxImage_";
		this.pictureBoxImage_.TabStop = false;
		this.toolTip1.SetToolTip(this.pictureBoxImage_, resources.GetString("pictureBoxImage_.ToolTip"));
		// 
		// customGroupBox1
		// 
		this.customGroupBox1.Controls.Add(this.tblPatternEditor_);
		resources.ApplyResources(this.customGroupBox1, "customGroupBox1");
		this.customGroupBox1.Name = "customGroupBox1";
		this.customGroupBox1.TabStop = false;
		// 
		// tblPatternEditor_
		// 
		resources.ApplyResources(this.tblPatternEditor_, "tblPatternEditor_");
		this.tblPatternEditor_.Controls.Add(this.thermometer_, 0, 0);
		this.tblPatternEditor_.Controls.Add(this.cmdDelete_, 3, 2);
		this.tblPatternEditor_.Controls.Add(this.inlayImage_, 0, 1);
		this.tblPatternEditor_.Controls.Add(this.label5, 1, 2);
		this.tblPatternEditor_.Controls.Add(this.txtName_, 2, 2);
		this.tblPatternEditor_.Controls.Add(this.chkTrainable_, 1, 1);
		this.tblPatternEditor_.Controls.Add(this.chkInvert_, 3, 0);
		this.tblPatternEditor_.Controls.Add(this.chkIsFixtured_, 3, 1);
		this.tblPatternEditor_.Name = "tblPatternEditor_";
		// 
		// thermometer_
		// 
		this.tblPatternEditor_.SetColumnSpan(this.thermometer_, 3);
		resources.ApplyResources(this.thermometer_, "thermometer_");
		this.thermometer_.Name = "thermometer_";
		this.thermometer_.ShowToolTip = false;
		// 
		// cmdDelete_
		// 
		resources.ApplyResources(this.cmdDelete_, "cmdDelete_");
		this.cmdDelete_.Name = "cmdDelete_";
		this.cmdDelete_.UseVisualStyleBackColor = true;
		this.cmdDelete_.Click += new System.EventHandler(this.OnDeleteClick);
		// 
		// inlayImage_
		// 
		resources.ApplyResources(this.inlayImage_, "inlayImage_");
		this.inlayImage_.Controls.Add(this.pictureBoxImage_);
		this.inlayImage_.Name = "inlayImage_";
		this.tblPatternEditor_.SetRowSpan(this.inlayImage_, 2);
		// 
		// label5
		// 
		resources.ApplyResources(this.label5, "label5");
		this.label5.Name = "label5";
		// 
		// txtName_
		// 
		resources.ApplyResources(this.txtName_, "txtName_");
		this.txtName_.Detector = null;
		this.txtName_.Name = "txtName_";
		// 
		// chkTrainable_
		// 
		resources.ApplyResources(this.chkTrainable_, "chkTrainable_");
		this.tblPatternEditor_.SetColumnSpan(this.chkTrainable_, 2);
		this.chkTrainable_.Name = "chkTrainable_";
		this.toolTip1.SetToolTip(this.chkTrainable_, resources.GetString("chkTrainable_.ToolTip"));
		this.chkTrainable_.UseVisualStyleBackColor = true;
		// 
		// chkInvert_
		// 
		resources.ApplyResources(this.chkInvert_, "chkInvert_");
		this.chkInvert_.Name = "chkInvert_";
		this.toolTip1.SetToolTip(this.chkInvert_, resources.GetString("chkInvert_.ToolTip"));
		this.chkInvert_.UseVisualStyleBackColor = true;
		// 
		// chkIsFixtured_
		// 
		resources.ApplyResources(this.chkIsFixtured_, "chkIsFixtured_");
		this.chkIsFixtured_.Name = "chkIsFixtured_";
		this.toolTip1.SetToolTip(this.chkIsFixtured_, resources.GetString("chkIsFixtured_.ToolTip"));
		this.chkIsFixtured_.UseVisualStyleBackColor = true;
		// 
		// TemplateEditor
		// 
		resources.ApplyResources(this, "$this");
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		this.BackColor = System.Drawing.SystemColors.Control;
		this.Controls.Add(this.customGroupBox1);
		this.Name = "TemplateEditor";
		((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage_)).EndInit();
		this.customGroupBox1.ResumeLayout(false);
		this.customGroupBox1.PerformLayout();
		this.tblPatternEditor_.ResumeLayout(false);
		this.tblPatternEditor_.PerformLayout();
		this.inlayImage_.ResumeLayout(false);
		this.inlayImage_.PerformLayout();
		this.ResumeLayout(false);

	}
	#endregion
	//==========================================================================
}

/// <summary>The TemplateEditor as RsiPatternDetector creates it.</summary>
public class RsiTemplateEditor : TemplateEditor {
	public RsiTemplateEditor(RsiPatternDetector detector, Cognex.Utilities.UndoBuffer<Document> undoBuffer, Display display)
		: base(detector, undoBuffer) {
	}
}}
