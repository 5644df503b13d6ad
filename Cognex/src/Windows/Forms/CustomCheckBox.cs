using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;


namespace Cognex.Windows.Forms
{
	/// <summary>
	/// A modified version of the standard check box.
	/// </summary>
	public class CustomCheckBox : CheckBox
	{
        /// <summary>
        /// Creates an instance of the custom checkbox class.
        /// </summary>
		public CustomCheckBox()
		{
        }

    }
}
