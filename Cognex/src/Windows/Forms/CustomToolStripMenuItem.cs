/*
 * Runs the static pre-click callback from LiveImagePauser, then the normal click handling, then
 * the post-click callback, skipping either callback when it is unset.
 */
using System;
using System.Windows.Forms;

namespace Cognex.Windows.Forms
{
    /// <summary>
    /// This type of menu item will halt live image display during selection
    /// </summary>
    public class CustomToolStripMenuItem : ToolStripMenuItem
    {
        public CustomToolStripMenuItem()
        {
        }

        protected override void OnClick(EventArgs e)
        {
            if (LiveImagePauser.PreEventDelegate != null)
            {
                LiveImagePauser.PreEventDelegate();
            }

            // Raising Click here means subscribed handlers run between the two callbacks.
            base.OnClick(e);

            if (LiveImagePauser.PostEventDelegate != null)
            {
                LiveImagePauser.PostEventDelegate();
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }
    }
}
