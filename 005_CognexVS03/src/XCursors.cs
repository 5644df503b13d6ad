using System.Resources;
using System.Windows.Forms;
using Cognex.Utilities;

namespace Cognex.Windows.Forms
{
    /// <summary>The grab and move cursors of the Cognex library's resources.</summary>
    public static class XCursors
    {
        private static Cursor grab_;
        private static Cursor move_;

        public static Cursor Grab { get { return grab_ ?? (grab_ = Load("grab")); } }
        public static Cursor Move { get { return move_ ?? (move_ = Load("move")); } }

        private static Cursor Load(string name)
        {
            ResourceManager rm = new ResourceManager("Cognex.Utilities.Properties.Resources", typeof(Utility).Assembly);
            return Utility.LoadColorCursor((byte[])rm.GetObject(name));
        }
    }
}
