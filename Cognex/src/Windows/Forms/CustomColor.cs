/*
 * The named colours of the custom controls, the inlay gradients, and HSL adjustments of a colour.
 */
using System;
using System.Drawing;

namespace Cognex.Windows.Forms
{
    /// <summary>
    /// Fixed colours. Several entries alias others: Pass equals GreenLed, and ButtonInColor equals
    /// CoolGrey120.
    /// </summary>
    public static class CustomColor
    {
        public static readonly Color CoolGrey120 = Color.FromArgb(120, 123, 125);
        public static readonly Color CoolGrey180 = Color.FromArgb(180, 183, 185);
        public static readonly Color CoolGrey210 = Color.FromArgb(210, 213, 215);
        public static readonly Color CoolGrey240 = Color.FromArgb(240, 243, 245);
        public static readonly Color BackgroundColor = Color.FromArgb(150, 153, 155);
        public static readonly Color ButtonInColor = CoolGrey120;
        public static readonly Color ButtonOutColor = CoolGrey180;
        public static readonly Color RoundButtonOut = CoolGrey180;
        public static readonly Color ButtonTextGrey = Color.FromArgb(90, 93, 95);
        public static readonly Color ButtonYellow = Color.FromArgb(244, 247, 78);
        public static readonly Color LabelTextYellow = Color.FromArgb(253, 249, 156);
        public static readonly Color LcdBlue = Color.FromArgb(2, 75, 126);
        public static readonly Color GlassBlue = Color.FromArgb(110, 160, 220);
        public static readonly Color GreenLed = Color.FromArgb(73, 192, 42);
        public static readonly Color GreyLed = Color.FromArgb(104, 104, 104);
        public static readonly Color Pass = GreenLed;
        public static readonly Color Fail = Color.FromArgb(220, 40, 30);

        public static readonly InlayColors DiamondPlateInlayColors = new InlayColors(
            Color.FromArgb(70, 72, 74), Color.FromArgb(120, 123, 125), Color.FromArgb(190, 193, 195), Color.FromArgb(150, 153, 155));
        public static readonly InlayColors PanelInlayColors = new InlayColors(
            Color.FromArgb(90, 93, 95), Color.FromArgb(140, 143, 145), Color.FromArgb(210, 213, 215), Color.FromArgb(170, 173, 175));
    }

    /// <summary>
    /// The edge and centre colours of the upper and lower gradients of an inlay.
    /// </summary>
    public class InlayColors
    {
        public InlayColors(Color upper, Color upperCenter, Color lower, Color lowerCenter)
        {
            Upper = upper;
            UpperCenter = upperCenter;
            Lower = lower;
            LowerCenter = lowerCenter;
        }

        public Color Upper { get; private set; }
        public Color UpperCenter { get; private set; }
        public Color Lower { get; private set; }
        public Color LowerCenter { get; private set; }
    }

    public static class ColorSpaceConversion
    {
        /// <summary>
        /// Multiplies the hue, saturation and luminance of color by the factors, clamped to their
        /// ranges; alpha is kept.
        /// </summary>
        public static Color ModifyHsl(Color color, double hue, double saturation, double luminance)
        {
            // Hue is scaled, wrapped with % 360 and turned into a fraction of a turn. Saturation
            // and luminance are capped at 1 but not floored.
            double h = (color.GetHue() * hue) % 360 / 360;
            double s = Math.Min(1, color.GetSaturation() * saturation);
            double l = Math.Min(1, color.GetBrightness() * luminance);
            // HSL-to-RGB: q and p are the upper and lower channel levels for this luminance and
            // saturation. For (240, 243, 245) the saturation is 0.2 and the luminance about 0.951;
            // times 1.1 the luminance is capped at 1, so q = p = 1 and the result is white.
            double q = l < 0.5 ? l * (1 + s) : l + s - l * s;
            double p = 2 * l - q;
            // Red, green and blue sample the hue a third of a turn apart.
            return Color.FromArgb(color.A, Channel(p, q, h + 1.0 / 3), Channel(p, q, h), Channel(p, q, h - 1.0 / 3));
        }

        public static Color ModifyLuminance(Color color, double luminance)
        {
            // Hue and saturation factors of 1 leave those components as they were.
            return ModifyHsl(color, 1, 1, luminance);
        }

        private static int Channel(double p, double q, double t)
        {
            // One wrap is enough, because h lies in [0, 1) and the offsets are ±1/3, so t starts
            // in (−1/3, 4/3).
            t = t < 0 ? t + 1 : t > 1 ? t - 1 : t;
            // Piecewise ramp: rises from p to q over the first sixth, holds q until one half,
            // falls back to p by two thirds, and stays at p after that.
            double v = t < 1.0 / 6 ? p + (q - p) * 6 * t : t < 0.5 ? q : t < 2.0 / 3 ? p + (q - p) * (2.0 / 3 - t) * 6 : p;
            // Clamped to 0–1 before scaling to 0–255; Math.Round sends a .5 result to the even
            // integer.
            return (int)Math.Round(Math.Max(0, Math.Min(1, v)) * 255);
        }
    }
}
