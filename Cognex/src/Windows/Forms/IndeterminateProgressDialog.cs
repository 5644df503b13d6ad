using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Cognex.Windows.Forms {

	/// <summary>
	/// Indeterminate Progress Dialog.
	/// Use <see cref="Create(Control, string)" /> to create an instance of this object.
	/// </summary>
	public partial class IndeterminateProgressDialog : FormBase {

		private string text_;
		private CancelDelegate cancelDelegate_;
		private readonly ManualResetEvent loaded_ = new ManualResetEvent(false);

		/// <summary>Default Constructor</summary>
		protected IndeterminateProgressDialog() {
			//
			// Required for Windows Form Designer support
			//
            InitializeComponent();
		}

		/// <summary>
		/// ProgressThread implementation.
		/// Note: This method invokes the Application.Run() method.  As a result, the static method will not return
		/// until the IndeterminateProgressDialog form is closed.
		/// </summary>
		private static void ProgressThread(object dialog) {
			var progressDialog = (IndeterminateProgressDialog)dialog;

			// Store parameters
			progressDialog.Text = progressDialog.lblText_.Text = progressDialog.text_;

			// Run the progress dialog
			progressDialog.Load += delegate { progressDialog.loaded_.Set(); };
			Application.Run(progressDialog);
        }

		/// <summary>
		/// Creates the indeterminate progress dialog without a cancel button, centered over the parent control.
		/// </summary>
		public static IndeterminateProgressDialog Create(Control parent, string text) {
			return Create(parent, text, null);
		}

		/// <summary>
		/// Creates the indeterminate progress bar, centered over the parent control.
		/// This method will spawn a thread to run the progress bar.
		/// </summary>
		public static IndeterminateProgressDialog Create(Control parent, string text, CancelDelegate cancelDelegate) {
			//
			// Validate Parameters
			//
			if (parent == null) {
				throw new ArgumentNullException("parent");
			}

			IndeterminateProgressDialog dialog = new IndeterminateProgressDialog();
			dialog.cancelDelegate_ = cancelDelegate;
			dialog.cancelButton_.Visible = (cancelDelegate != null);
			dialog.text_ = text;

			// Position the progress bar
			dialog.Location = new Point(parent.Left + (parent.Width - dialog.Width) / 2, parent.Top + (parent.Height - dialog.Height) / 2);

			// Create a thread to run the indeterminate progress window
			Thread thread = new Thread(ProgressThread);
			thread.Start(dialog);

			// Wait until the dialog is loaded on its own thread
			dialog.loaded_.WaitOne();

			return dialog;
        }

		/// <inheritdoc />
		protected override void Dispose(Boolean disposing) {
			// Mono keeps InvokeRequired true once the dialog's thread has ended and its handle is gone
			if (InvokeRequired && IsHandleCreated) {
				Invoke(new DisposeDelegate(Dispose), new object[] { disposing });
				return;
			}

			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
        }

		private void cancelButton_Click(object sender, EventArgs e) {
			if (cancelDelegate_ != null) {
				cancelDelegate_();
			}

			// Don't allow extra cancelations
			cancelButton_.Enabled = false;
        }
    }
}
