/*
 * An empty sealed class with only a parameterless constructor and no state.
 */
using System.Drawing.Drawing2D;
using Cognex.Utilities;

namespace Cognex.Windows.Forms
{
    public sealed class Alma
    {
        public Alma() {} // ctor
    }
}
