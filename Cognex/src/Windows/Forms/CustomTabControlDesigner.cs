/*
 * At design time, treats a click on a tab as belonging to the control: the screen point is
 * converted to client coordinates and hit-tested without changing the selection.
 */
using System.Drawing;

namespace Cognex.Windows.Forms
{
    /// <summary>
    ///   Designer functionality for the CustomTabControl that lets clicks on
    ///   the tabs reach the control at design time.
    /// </summary>
    internal class CustomTabControlDesigner : StackedControlContainerDesigner
    {
        // Clicks on a tab are handled by the control itself
        //
        protected override bool GetHitTest(Point point)
        {
            CustomTabControl tabControl = Control as CustomTabControl;
            return tabControl.DoMouseDown(Control.PointToClient(point), false);
        }
    }
}
