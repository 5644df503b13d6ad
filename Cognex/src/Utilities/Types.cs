/*
 * Delegates and enums that Utilities and its callers share.
 */
using System.Windows.Forms;

namespace Cognex.Utilities
{
    public delegate T Evaluate<T>();

    public delegate void InvokePaintCallback(Control control, PaintEventArgs e);

    public enum ImageWrapperType { Unknown, ImageType_Gray8, ImageType_Bayer8_BGGR, ImageType_PlanarRGB8, Compressed, Uncompressed }

    public enum RunnerPlatform { Windows, WindowsPhone, FactoryFloor, VE03 }
}
