/*
 * The plain custom controls that the forms and designers name: a button, a radio button, a
 * multiline LCD, a numeric spinner on doubles, and the LED surround styles.
 */
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Cognex.Utilities;
using Cognex.Utilities.Properties;

namespace Cognex.Windows.Forms
{
    public class CustomButton : Button
    {
    }

    public class CustomRadioButton : RadioButton
    {
        /// <summary>
        /// The value that a click gives the button; RadioButtonList clears it on a cancelled change.
        /// </summary>
        [DefaultValue(false)]
        public bool MouseDownValue { get; set; }

        public SizeF ShadowOffset { get; set; }
    }

    public class CustomMultilineLcd : CustomLcd
    {
    }

    public enum LedSurroundStyle { Bezel, InHole, None }

    /// <summary>
    /// A NumericUpDown whose value and limits are doubles.
    /// </summary>
    public class CustomNumericUpDown : NumericUpDown
    {
        public new double Value { get { return (double)base.Value; } set { base.Value = (decimal)value; } }
        public new double Minimum { get { return (double)base.Minimum; } set { base.Minimum = (decimal)value; } }
        public new double Maximum { get { return (double)base.Maximum; } set { base.Maximum = (decimal)value; } }
        public new double Increment { get { return (double)base.Increment; } set { base.Increment = (decimal)value; } }

        /// <summary>
        /// Whether a number that fails ValidateNumber is reported in a message box.
        /// </summary>
        [DefaultValue(false)]
        public bool ValidationMessageBox { get; set; }

        /// <summary>
        /// True when the text is a number between Minimum and Maximum.
        /// </summary>
        public bool ValidateNumber()
        {
            double number;
            bool valid = double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out number)
                && number >= Minimum && number <= Maximum;
            if (!valid && ValidationMessageBox)
                Utility.ShowMessageBox(this, Resources.InvalidNumber + " " +
                    string.Format(CultureInfo.CurrentCulture, Resources.NumberBetween, Minimum, Maximum));
            return valid;
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            e.Cancel = !ValidateNumber();
            base.OnValidating(e);
        }
    }
}
