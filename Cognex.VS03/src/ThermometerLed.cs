/*
 * A user control that shows one Gadget through a CustomThreshometer and a RealisticLed. Setting
 * Subject binds the threshometer's Value and Threshold two-way to the gadget's AnalogOut and
 * Threshold and copies Pass into the led. After that, PropertyChanged keeps the led current. When
 * an UndoBuffer is set, a drag on the threshometer suspends undo on mouse down. On mouse up it
 * resumes undo and pushes the document once if the threshold moved, so a whole drag becomes one
 * undo step.
 */
namespace Cognex.VS03 {
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Cognex.Utilities;
using Cognex.Windows.Forms;

///<summary> Threshometer with a led: shows a gadget's AnalogOut and Pass and edits its Threshold. </summary>
public class ThermometerLed : UserControl {
	RealisticLed led_;
	CustomThreshometer threshometer_;
	BindingController bc_ = new BindingController();
	Gadget subject_;
	int oldThreshold_;
	UndoBuffer<Document> undo_;

	public ThermometerLed() {
		led_ = new RealisticLed();
		led_.Location = new Point(308, 10);
		led_.Size = new Size(24, 24);
		threshometer_ = new CustomThreshometer();
		threshometer_.Size = new Size(300, 43);
		threshometer_.ShowToolTip = false;
		threshometer_.MouseDown += OnThermometerMouseDown;
		threshometer_.MouseUp += OnThermometerMouseUp;
		Controls.Add(led_);
		Controls.Add(threshometer_);
		Size = new Size(334, 43);
	}

	protected override void Dispose(bool disposing) {
		if (disposing) {
			bc_.Dispose();
			// Detaching here stops the gadget's event from holding on to a disposed control.
			if (subject_ != null) {subject_.PropertyChanged -= OnPropertyChanged;}
		}
		base.Dispose(disposing);
	}

	[DefaultValue(null),Browsable(false)]
	public Gadget Subject {
		get {return subject_;}
		set {
			// Returning on the same gadget keeps the bindings and the handler from being added
			// twice.
			if (value == subject_) {return;}
			// The old gadget's bindings and handler go before the new ones are made, so no gadget
			// stays tied to this control.
			if (subject_ != null) {
				subject_.PropertyChanged -= OnPropertyChanged;
				bc_.RemoveTwoWay(threshometer_, "Value", subject_, "AnalogOut");
				bc_.RemoveTwoWay(threshometer_, "Threshold", subject_, "Threshold");
			}
			subject_ = value;
			if (subject_ != null) {
				bc_.BindTwoWay(threshometer_, "Value", subject_, "AnalogOut");
				bc_.BindTwoWay(threshometer_, "Threshold", subject_, "Threshold");
				led_.Value = subject_.Pass;
				subject_.PropertyChanged += OnPropertyChanged;
			}
		}
	}

	void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
		if (e.PropertyName == "Pass") {led_.Value = subject_.Pass;}
	}

	/// <summary>
	/// With an UndoBuffer set, Subject must also be set, because Threshold is read here. The event
	/// is passed on so that listeners of this control also see presses on the child.
	/// </summary>
	void OnThermometerMouseDown(object sender, MouseEventArgs e) {
		if (undo_ != null) {
			undo_.Suspend();
			oldThreshold_ = subject_.Threshold;
		}
		OnMouseDown(e);
	}

	void OnThermometerMouseUp(object sender, MouseEventArgs e) {
		if (undo_ != null) {
			undo_.Resume();
			// Example: a threshold of 50 at press and 62 at release gives one push; dragging back
			// to 50 gives none.
			if (subject_.Threshold != oldThreshold_) {undo_.Push(subject_.Document);}
		}
		OnMouseUp(e);
	}

	[Browsable(false), DefaultValue(null)]
	public UndoBuffer<Document> UndoBuffer {
		get {return undo_;}
		set {undo_ = value;}
	}

	public bool ShowToolTip {
		get {return threshometer_.ShowToolTip;}
		set {threshometer_.ShowToolTip = value;}
	}
}}
