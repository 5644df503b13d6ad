using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using System.Drawing.Drawing2D;
using System.Security.Permissions;

using Cognex.Utilities;
using Cognex.Utilities.Properties;

namespace Cognex.Windows.Forms
{
	/// <summary>
	/// Fast Numeric LCD control (for AnalyzerDemo). Only the text is drawn inside the control.
	/// </summary>
	public class CustomFastNumericLcd : Control
	{
		#region Constructors ***************************************************

		public CustomFastNumericLcd()
		{
			SetStyle(ControlStyles.UserPaint|ControlStyles.AllPaintingInWmPaint|ControlStyles.OptimizedDoubleBuffer, true);
			this.BackColor = Color.FromArgb(2, 75, 126);
			this.ForeColor = Color.White;

			CultureUtility.CultureChanged += new EventHandler(OnCultureChanged);
		}
		#endregion

		#region Default Property Values ****************************************
		[DefaultValue(typeof(Color), "2, 75, 126")]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}

		[DefaultValue(typeof(Color), "White")]
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set { base.ForeColor = value; }
		}
		#endregion

		#region Windows Forms Creation *****************************************
		protected override CreateParams CreateParams
		{
			[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
			get
			{
				CreateParams result = base.CreateParams;
				result.ClassName = "STATIC";
				result.Style |= 0x1001;
				return result;
			}
		}
		#endregion

		#region GDI+ Drawing ***************************************************
		protected override void OnPaint(PaintEventArgs e)
		{
			Size clientSize = this.ClientSize;
			Font font = this.Font;
			int x;
			int y;

			lock(this.lockObject_)
			{
				if(text_ != null)
				{
					Size size = Size.Ceiling(e.Graphics.MeasureString(text_, font,
                        clientSize.Width, StringFormat.GenericDefault));
				
					x = TextAlign ? (clientSize.Width - size.Width - 2) : (clientSize.Width - size.Width) >> 1;
					y = (clientSize.Height - font.Height) / 2;
					using(Brush brush = new SolidBrush(this.ForeColor))
						e.Graphics.DrawString(text_, this.Font, brush, x, y);
				}
			}

			base.OnPaint(e);
		}
		#endregion

		#region Public Methods *************************************************
		/// <summary>
		/// Indicate if the text should be aligned closed to the right side of the control.
		/// If not, the text will be centered. Default is true.
		/// </summary>
		public bool TextAlign
		{
			get
			{
				return textAlign_;
			}
			set
			{
				if(value != textAlign_)
				{
					textAlign_ = value;
				}
			}
		}
	
		private void OnCultureChanged(object sender, EventArgs e)
		{
			lock(this.lockObject_)
			{
				if(formatString_ != null)
				{
					text_ = value_.ToString(formatString_, CultureInfo.CurrentUICulture);
					this.Invalidate();
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			CultureUtility.CultureChanged -= new EventHandler(OnCultureChanged);
			base.Dispose(disposing);
		}

		/// <summary>
		/// Set the value to be displayed.
		/// </summary>
		/// <param name="value">Value to be displayed.</param>
		/// <param name="format">A format string that will be applied to the value.</param>
		public void SetValue(double value, string format)
		{
			lock(this.lockObject_)
			{	
				if(value != value_ || format != formatString_)
				{
					value_ = value;
					formatString_ = format;
					text_ = value_.ToString(formatString_, CultureInfo.CurrentUICulture);
					this.Invalidate();
				}
			}
		}

        /// <summary>
        /// Set two values separated by a Separator to be displayed.
        /// </summary>
        /// <param name="value1">Value1 to be displayed</param>
        /// <param name="value2">Value2 to be displayed</param>
        /// <param name="format">A format string that will be applied to the values</param>
        public void SetValue(double value1, double value2, string format)
        {
            String sep = Resources.NumericSeparator + " ";
            string newText = value1.ToString(format, CultureInfo.CurrentUICulture) + sep + value2.ToString(format, CultureInfo.CurrentUICulture);
            SetText(newText);
        }

        /// <summary>
        /// Set the text to be displayed.
        /// </summary>
        /// <param name="value">Text to be displayed.</param>
        public void SetText(string value)
        {
            lock (this.lockObject_)
            {
                formatString_ = null;
                if (value != text_)
                {
                    text_ = value;
                    this.Invalidate();
                }
            }
        }
	
		/// <summary>
		/// Set the value (without any format) that will be displayed.
		/// </summary>
		/// <param name="value">Value that will be displayed.</param>
		public void SetValue(long value)
		{
			lock(this.lockObject_)
			{	
				formatString_ = null;
				text_ = value.ToString(CultureInfo.CurrentUICulture);
				this.Invalidate();
			}
		}

		/// <summary>
		/// Clear the value displayed, instead of displaying "0", the field is blank.
		/// </summary>
		public void ClearValue()
		{
			lock(this.lockObject_)
			{
				if(text_ != null)
				{
					formatString_ = null;
					text_ = null;
					this.Invalidate();
				}
			}
		}
		#endregion

		#region Private Fields *************************************************
		private double value_;
		private string formatString_;
		private string text_;
		private bool textAlign_ = true;
		private object lockObject_ = new object();
		#endregion
	}
}
