using System.Drawing;

namespace Cognex.Checker.SDK.UserInterface.resources
{
    /// <summary>
    /// The icons that the gadgets draw at a region's corner (blank placeholders, embedded next to this file).
    /// </summary>
    static class Images
    {
        static Image Get(string name)
        {
            return Image.FromStream(typeof(Images).Assembly.GetManifestResourceStream("Cognex.Checker.SDK.UserInterface.resources." + name + ".png"));
        }

        public static readonly Image pattern = Get("pattern"), patternposition = Get("patternposition"), bright = Get("bright"),
            contrast = Get("contrast"), edge = Get("edge"), blob = Get("blob"), color = Get("color");
    }
}
