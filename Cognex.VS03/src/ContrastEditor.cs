using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Cognex.Utilities;
using Cognex.Windows.Forms;
using Cognex.VS03Shared;
using Cognex.VS03;

namespace Cognex.VS03
{
	public partial class ContrastEditor : UserControl, IDetectorEditor
	{
		public ContrastEditor()
		{
			InitializeComponent();
		}
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(bc_ != null) bc_.Dispose();
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		public ContrastEditor(ContrastDetector detector, UndoBuffer<Document> undoBuffer)
		{
			InitializeComponent();

			// Create a BindingController that we'll use to connect the low-level controls
			// in this editor to the detector object. 
			bc_ = new BindingController();
			
			// Remember our detector object, and its undo buffer (so we can implement undo/redo).
			contrastDetector_ = detector;
			txtName_.Detector = detector;
			undoBuffer_ = undoBuffer;

			thermometer_.Subject = detector;
			thermometer_.UndoBuffer = undoBuffer;

			// Connect each low-level control to the appropriate detector property
			bc_.BindTwoWay( chkInvert_, "Checked", detector, "InvertOutput");
			bc_.BindTwoWay(trackBarSensitivity_, "Value", detector, "Sensitivity");
			bc_.BindTwoWay(radioListShapeType_, "Value", contrastDetector_, "Shape");
			bc_.BindTwoWay(chkIsFixtured_, "Checked", detector, "IsFixtured");
			bc_.BindTwoWay(chkIsFixtured_, "Enabled", detector.Document, "PartFinderEnabled");
		}

		private void OnSensitivityMouseDown(object sender, MouseEventArgs e)
		{
			oldSensitivity_ = contrastDetector_.Sensitivity;
			
			// We suspend the undo buffer while the user edits the trackbar control. 
			// We allow each trackbar value change to propagate to the detector object. 
			// However, instead of pushing the undo buffer with the initial detector state, 
			// and then with the new detector state for EVERY value change, we wait until
			// the user is done editing, and we just push the undo buffer once. 
			undoBuffer_.Suspend();
		}

		private void OnSensitivityMouseUp(object sender, MouseEventArgs e)
		{
			// Resume the undo buffer. 
			undoBuffer_.Resume();

			// If the value changed from when the user began the edit, push it onto the undo buffer. 
			if(contrastDetector_.Sensitivity != oldSensitivity_)
			{
				undoBuffer_.Push(contrastDetector_.Document);
			}
		}

		private void OnDeleteClick(object sender, EventArgs e)
		{
			contrastDetector_.Document.Detectors.Remove(contrastDetector_);
		}

		public bool ShowValueToolTips
		{
			get { return thermometer_.ShowToolTip; }
			set { 
				thermometer_.ShowToolTip = trackBarSensitivity_.ShowToolTip = value;
			}
		}
	}
}
