using System;
using System.Windows.Forms;

namespace Cognex.Windows.Forms
{
    /// <summary>
    /// An IPv4 address box: Text is the dotted address; a blank or unreadable part counts as 0.
    /// With AllowInternalTab, Tab moves to the next part before it leaves the control.
    /// </summary>
    public class IPAddressControl : TextBox
    {
        public bool AllowInternalTab { get; set; }

        public bool AutoHeight
        {
            get { return AutoSize; }
            set { AutoSize = value; }
        }

        private string[] Parts
        {
            get { return (Text + "...").Split('.'); }
        }

        /// <summary>True when one of the four parts is empty.</summary>
        public bool AnyBlank
        {
            get { return Array.FindIndex(Parts, 0, 4, p => p.Trim().Length == 0) >= 0; }
        }

        public byte[] GetAddressBytes()
        {
            byte[] b = new byte[4];
            string[] parts = Parts;
            for (int i = 0; i < 4; i++)
                byte.TryParse(parts[i].Trim(), out b[i]);
            return b;
        }

        public void SetAddressBytes(byte[] address)
        {
            Text = string.Join(".", Array.ConvertAll(address, b => b.ToString()));
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            e.Handled = !char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.';
            base.OnKeyPress(e);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            int dot = Text.IndexOf('.', SelectionStart + SelectionLength);
            if (keyData == Keys.Tab && AllowInternalTab && dot >= 0)
            {
                int end = Text.IndexOf('.', dot + 1);
                Select(dot + 1, (end < 0 ? Text.Length : end) - dot - 1);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
    }
}
