/*
 * Loads the grab and move colour cursors from the resources on the first read of each property,
 * then keeps returning that same cached Cursor.
 */
using System.Windows.Forms;
using Cognex.Utilities;
using Cognex.Utilities.Properties;

namespace Cognex.Windows.Forms
{
    /// <summary>The grab and move cursors of this library's resources.</summary>
    public static class XCursors
    {
        private static Cursor grab_;
        private static Cursor move_;

        public static Cursor Grab { get { return grab_ ?? (grab_ = Utility.LoadColorCursor(Resources.grab)); } }
        public static Cursor Move { get { return move_ ?? (move_ = Utility.LoadColorCursor(Resources.move)); } }
    }
}
