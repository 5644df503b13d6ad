/*
 * Edits a detector's name: assigning a detector shows its name, Enter or validation commits valid
 * text, invalid text brings a warning, and Escape restores the stored name.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Cognex.Utilities;
using Cognex.VS03;

namespace Cognex.VS03
{
	// Detailed detector name
	public class DetectorName : TextBox {
		Detector detector_;
		public Detector Detector {
			get { return detector_; }
			set { 
				detector_ = value;
				if(detector_ != null) Text = detector_.Name;
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e) {
			if(e.KeyChar == '\r') {
				// pressed return - validate the contents on the box
				OnValidating(new CancelEventArgs());
				e.Handled = true;
			} else if(e.KeyChar == 27) {
				// pressed esc - restore the name
				if(detector_ != null) Text = detector_.Name;
				e.Handled = true;
			} else 
				base.OnKeyPress (e);
		}

		protected override void OnValidating(CancelEventArgs e) {
			// Without a detector, any text is accepted and nothing is stored.
			if(detector_ == null) return;
			// On Enter the cancel flag set here is discarded, so only the warning shows.
			if(!detector_.NameValid(Text)) {
				e.Cancel = true;
				Utility.ShowMessageBox(this, VS03.Properties.Resources.InvalidName, 
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			} else {
				detector_.Name = Text;
			}
		}
	}
}
