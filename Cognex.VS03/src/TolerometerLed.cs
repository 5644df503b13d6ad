namespace Cognex.VS03 {
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Cognex.Utilities;
using Cognex.Windows.Forms;

///<summary> Tolerometer with leds. </summary>
//==============================================================================
/// <include file='../../.Doc/TolerometerLed.xmldoc' path='comments/*' />
//==============================================================================
[Designer(typeof(HorizontalResizeDesigner))]
public class TolerometerLed : UserControl {
	///<summary> Led. </summary>
	RealisticLed led_;
	///<summary> Tolerometer. </summary>
	CustomTolerometer tolerometer_;
	private System.ComponentModel.Container components = null;
	///<summary> Binding controller. </summary>
	BindingController bc_;
	///<summary> Subject. </summary>
	MeasurementDetector subject_;
	///<summary> Threshold before user drag with mouse. </summary>
	int oldThreshold_;
	///<summary> HiThreshold before user drag with mouse. </summary>
	int oldHiThreshold_;
	///<summary> Undo buffer. </summary>
	UndoBuffer<Document> undo_ = null;

	//==========================================================================
	/// <summary>
	/// Default ctor.
	/// </summary>
	//==========================================================================
	public TolerometerLed(): base() {
		this.InitializeComponent();
		bc_ = new BindingController();
	}

	//==========================================================================
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	//==========================================================================
	protected override void Dispose(bool disposing) {
		if (disposing) {
			if (bc_ != null) {bc_.Dispose();}
			if (subject_ != null) {subject_.PropertyChanged -= new PropertyChangedEventHandler(this.OnPropertyChanged);}
			if (components != null) {components.Dispose();}
		}
		base.Dispose(disposing);
	}

	//==========================================================================
	/// <summary>
	/// See tolerometer.
	/// </summary>
	//==========================================================================
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),Browsable(true)]
	public bool ShowText {
		get {return tolerometer_.ShowText;}
		set {
			if (value != tolerometer_.ShowText) {
				tolerometer_.ShowText = value;
				base.Invalidate();
			}
		}
	}

	//==========================================================================
	/// <summary>
	/// See tolerometer.
	/// </summary>
	//==========================================================================
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),Browsable(true)]
	public override string Text {get{return tolerometer_.Text;} set {tolerometer_.Text = value;}}

	//==========================================================================
	/// <summary>
	/// See tolerometer.
	/// </summary>
	//==========================================================================
	public CustomTolerometer Tolerometer {get {return tolerometer_;}}

	//==========================================================================
	/// <summary>
	/// Subject being monitored.
	/// </summary>
	//==========================================================================
	[DefaultValue(null),Browsable(false)]
	public MeasurementDetector Subject {
		get {return subject_;}
		set {
			if (value != subject_) {
				// remove bindings to previous detector
				if (subject_ != null) {
					subject_.PropertyChanged -= new PropertyChangedEventHandler(this.OnPropertyChanged);
					bc_.RemoveTwoWay(tolerometer_, "Value", subject_, "AnalogOut");
					if ((subject_ as Detector)?.InvertOutput == true) {OnInvertOutputChanged(null, null);}
				}
				subject_ = value;
				// bind to new detector
				if (subject_ != null) {
					bc_.BindTwoWay(tolerometer_, "Value", subject_, "AnalogOut");
					OnPassChanged(null, null);
					//note the "?." syntax is shorthand for, if value is not null then value.
					//We do this here as we need to actually figure out the type first before casting it.
					Detector detector = subject_ as Detector;
					if (detector?.InvertOutput == true) {
						OnInvertOutputChanged(null, null);
					}
					subject_.PropertyChanged += new PropertyChangedEventHandler(this.OnPropertyChanged);
				}
			}
		}
	}

	//==========================================================================
	/// <summary>
	/// Called when the value of the subject's Pass property has changed.
	/// </summary>
	//==========================================================================
	void OnPassChanged(object sender, EventArgs e) {
		led_.Value = subject_.Pass;
	}

	//==========================================================================
	/// <summary>
	/// Called when the subject's InvertOutput property has changed
	/// </summary>
	//==========================================================================
	void OnInvertOutputChanged(object sender, EventArgs e) {
		Color tempColor = tolerometer_.LowColor;
		tolerometer_.LowColor = tolerometer_.HighColor;
		tolerometer_.HighColor = tempColor;
	}

	//==========================================================================
	/// <summary>
	/// Called when the value of the subject's property has changed.
	/// </summary>
	//==========================================================================
	void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
		switch (e.PropertyName) {
			case "InvertOutput" : this.OnInvertOutputChanged(sender, EventArgs.Empty); break;
			case "Pass" : this.OnPassChanged(sender, EventArgs.Empty); break;
			default: break;
		}
	}

	//==========================================================================
	/// <summary>
	/// Mouse tracking in the user control.
	/// </summary>
	//==========================================================================
	void OnThermometerMouseDown(object sender, MouseEventArgs e) {
		if (undo_ != null) {
			undo_.Suspend();
			oldThreshold_ = subject_.Threshold;
			oldHiThreshold_ = subject_.ThresholdHigh;
		}
		OnMouseDown(e);
	}

	//==========================================================================
	/// <summary>
	/// Mouse tracking in the user control.
	/// </summary>
	//==========================================================================
	void OnThermometerMouseUp(object sender, MouseEventArgs e) {
		if (undo_ != null) {
			undo_.Resume();
			if ( (subject_.Threshold != oldThreshold_) ||
				 (subject_.ThresholdHigh != oldHiThreshold_) ) {
				undo_.Push(subject_.Document);
			}
		}
		OnMouseUp(e);
	}

	//==========================================================================
	/// <summary>
	/// Undo buffer.
	/// </summary>
	//==========================================================================
	[Browsable(false), DefaultValue(null)]
	public UndoBuffer<Document> UndoBuffer {
		get {return undo_;}
		set {undo_ = value;}
	}

	//==========================================================================
	/// <summary>
	/// Control whether the thermometer shows tool tips.
	/// </summary>
	//==========================================================================
	public bool ShowToolTip {
		get {return tolerometer_.ShowToolTip; }
		set {tolerometer_.ShowToolTip = value; }
	}

	//==========================================================================
	/// <summary>
	/// Scalar that is applied when reporting values in tool tips.
	/// </summary>
	//==========================================================================
	public float ToolTipValueScalingFactor {
		get {return tolerometer_.ToolTipValueScalingFactor; }
		set {tolerometer_.ToolTipValueScalingFactor = value; }
	}


	#region Component Designer generated code

	//==========================================================================
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	//==========================================================================
	private void InitializeComponent() {
		this.led_ = new Cognex.Windows.Forms.RealisticLed();
		this.tolerometer_ = new Cognex.Windows.Forms.CustomTolerometer();
		this.SuspendLayout();
		// 
		// led_
		// 
		this.led_.Location = new System.Drawing.Point(308, 10);
		this.led_.Name = "led_";
		this.led_.Size = new System.Drawing.Size(24, 24);
		this.led_.TabIndex = 34;
		this.led_.ToolTipText = null;
		// 
		// tolerometer_
		// 
		this.tolerometer_.HighColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(251)))), ((int)(((byte)(96)))));
		this.tolerometer_.Location = new System.Drawing.Point(0, 0);
		this.tolerometer_.LowColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(17)))), ((int)(((byte)(23)))));
		this.tolerometer_.MaxCursorValue = 70F;
		this.tolerometer_.MinCursorValue = 30F;
		this.tolerometer_.Name = "tolerometer_";
		this.tolerometer_.RangeMin = 0F;
		this.tolerometer_.ShowToolTip = false;
		this.tolerometer_.Size = new System.Drawing.Size(300, 43);
		this.tolerometer_.TabIndex = 33;
		this.tolerometer_.TextAlign = System.Drawing.ContentAlignment.TopLeft;
		this.tolerometer_.ToolTipValueScalingFactor = 1F;
		this.tolerometer_.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnThermometerMouseDown);
		this.tolerometer_.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnThermometerMouseUp);
		// 
		// TolerometerLed
		// 
		this.Controls.Add(this.led_);
		this.Controls.Add(this.tolerometer_);
		this.Name = "TolerometerLed";
		this.Size = new System.Drawing.Size(334, 43);
		this.ResumeLayout(false);
	}
	#endregion
}}
