/*
 * Draws a string into a rectangle in one of four looks: plain, a soft drop shadow, embossed or
 * chiseled. DrawEffects is the entry point. It saves the target Graphics state, picks one private
 * draw method by the exact Effects value and then restores the state, so the rendering modes each
 * method sets do not stay on the caller's Graphics. EffectsProperties holds the settings every
 * draw method reads: the alpha of the extra copies, the blur factor, the shadow offset and a
 * centered StringFormat that it owns and disposes.
 */
namespace Cognex.Windows.Forms
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    internal class TextEffects
    {
        // A collection of code that draws text large and soft, and 
        // draws sharp text on top.
        public class EffectsProperties : IDisposable
        {
            /// <summary>
            /// DrawEffects compares these values for equality and does not test single bits. Chisel
            /// has the same value as DropShadow | Emboss, so that combination draws chiseled text.
            /// </summary>
            [Flags]
            public enum EffectsFlags
            {
                None = 0,
                DropShadow = 1,
                Emboss = 2,
                Chisel = 3
            }

            private EffectsFlags effects_;
            public EffectsFlags Effects
            {
                get
                {
                    return (effects_);
                }
                set
                {
                    effects_ = value;
                }
            }

            /// <summary>
            /// This is the alpha of the shadow copies and should be 0 to 255. Nothing checks it
            /// here, and Color.FromArgb throws at draw time for a value outside that range.
            /// </summary>
            private int alpha_ = 128;
            /// <summary>
            /// This is the divisor by which the drop shadow bitmap is shrunk before it is stretched
            /// back.
            /// </summary>
            private float fuzzFactor_ = 2.0f;
            /// <summary>
            /// This is the offset of the extra copies, in pixels. The embossed and chiseled methods
            /// truncate it to int, so the default draws those copies with X 0 and Y 1.
            /// </summary>
            private SizeF shadowOffset_ = new SizeF(0.5f, 1f);
            private StringFormat format_ = new StringFormat();

            /// <summary>
            /// Text is centered both ways, so each copy sits in the middle of its own rectangle.
            /// </summary>
            public EffectsProperties()
            {
                format_.Alignment = StringAlignment.Center;
                format_.LineAlignment = StringAlignment.Center;
            }

            public int Alpha
            {
                get
                {
                    return alpha_;
                }
                set
                {
                    alpha_ = value;
                }
            }

            public float FuzzFactor
            {
                get
                {
                    return fuzzFactor_;
                }

                set
                {
                    // Values below 1 are ignored, so the bitmap in DrawDropShadow is never larger
                    // than the target rectangle.
                    if (value >= 1.0f)
                    {
                        fuzzFactor_ = value;
                    }
                }
            }

            public SizeF ShadowOffset
            {
                get
                {
                    return shadowOffset_;
                }

                set
                {
                    if (shadowOffset_.Width != value.Width ||
                        shadowOffset_.Height != value.Height)
                    {
                        // A new value with either part zero or negative is dropped without notice,
                        // so the offset always stays positive on both axes.
                        if (value.Width > 0 && value.Height > 0)
                        {
                            shadowOffset_ = value;
                        }
                    }
                }
            }

            /// <summary>
            /// This returns the owned instance, not a copy. Changes made through it affect every
            /// later draw, and the object cannot be used after Dispose.
            /// </summary>
            public StringFormat Format
            {
                get
                {
                    return format_;
                }
            }

#region IDisposable Members
            public void Dispose()
            {
                if (format_ != null)
                {
                    format_.Dispose();
                }

                GC.SuppressFinalize(this);
            }
#endregion
        }

        private static void DrawDropShadow(Graphics dstGraphics,
            Rectangle dstRect, string Text, Font font, Color fgColor,
            EffectsProperties effects)
        {
            // Blur the dropshadow:
            // http://www.codeproject.com/KB/GDI-plus/AlphaTranspBlur.aspx           

            // Create the blurred shadow:
            float fuzzFactor = (1.0f / effects.FuzzFactor);
            // The reciprocal scales the text down into the small bitmap. The offset is scaled with
            // it, so after the bitmap is stretched back by FuzzFactor the shadow lands exactly
            // ShadowOffset away on the target.
            float shadowXOffset = (fuzzFactor * effects.ShadowOffset.Width);
            float shadowYOffset = (fuzzFactor * effects.ShadowOffset.Height);
            // For example, a 200 by 40 rectangle with FuzzFactor 2 gives a 100 by 20 bitmap.
            // Math.Max keeps each side at least 1 because Bitmap rejects a zero size.
            Bitmap renderBitmap = new Bitmap(Math.Max(1, (int)(dstRect.Width / effects.FuzzFactor)),
                Math.Max(1, (int)(dstRect.Height / effects.FuzzFactor)));
            // The matrix maps the full-size layout rectangle onto the small bitmap and adds the
            // offset. With the defaults this is a scale of 0.5 and a shift of 0.25, 0.5 bitmap
            // pixels.
            using (Matrix transform = new Matrix(fuzzFactor, 0.0f, 0.0f, fuzzFactor,
                shadowXOffset, shadowYOffset))
            {
                // Make sure our drop-shadow is a 'little' transparent:
                Color shadowCol = Color.FromArgb(effects.Alpha, ColorSpaceConversion.ModifyHsl(
                    fgColor, 1.0, .30f, .05f));
                using (Graphics g = Graphics.FromImage(renderBitmap))
                {
                    g.TextRenderingHint = 
                        System.Drawing.Text.TextRenderingHint.AntiAlias;
                    g.Transform = transform;
                    using (SolidBrush shadowBrush = new SolidBrush(shadowCol))
                    {
                        g.DrawString(Text, font, shadowBrush,
                            new Rectangle(Point.Empty, dstRect.Size), effects.Format);
                    }
                }
            }

            using (SolidBrush fgBrush = new SolidBrush(fgColor))
            {
                dstGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                dstGraphics.TextRenderingHint = 
                    System.Drawing.Text.TextRenderingHint.AntiAlias;
                // Stretching the small bitmap back to dstRect with bicubic interpolation smears
                // its edges, which gives the soft shadow. The sharp foreground text is then drawn
                // on top of it.
                dstGraphics.DrawImage(renderBitmap, dstRect, 0, 0,
                    renderBitmap.Width, renderBitmap.Height, GraphicsUnit.Pixel);
                dstGraphics.DrawString(Text, font, fgBrush, dstRect, effects.Format);
            }

            renderBitmap.Dispose();
        }

        private static void DrawEmbossed(Graphics dstGraphics, Rectangle dstRect,
            string Text, Font font, Color fgColor, EffectsProperties effects)
        {
            dstGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            dstGraphics.TextRenderingHint = 
                System.Drawing.Text.TextRenderingHint.AntiAlias;

            // The cast truncates toward zero, so an offset of 0.5 becomes 0 and no shift is drawn
            // on that axis.
            int OffsetX = (int)effects.ShadowOffset.Width;
            int OffsetY = (int)effects.ShadowOffset.Height;

            // The upper copy is shifted up and left and shrunk by the offset. With the centered
            // format and OffsetY 1, its center sits 1.5 pixels above the foreground's center, and
            // the lower copy's center sits 0.5 pixels below.
            Rectangle topShadowRect = new Rectangle(
                dstRect.X - OffsetX,
                dstRect.Y - OffsetY,
                dstRect.Width - OffsetX,
                dstRect.Height - OffsetY);
            // The upper-left copy gets luminance factor 1.25 and the lower-right copy gets 0.75.
            // DrawChiseled uses the same two factors the other way round.
            Color shadowCol = Color.FromArgb(effects.Alpha, 
                ColorSpaceConversion.ModifyLuminance(
                    fgColor, 1.25));
            using (SolidBrush shadowBrush = new SolidBrush(shadowCol))
            {
                dstGraphics.DrawString(Text, font,
                    shadowBrush, topShadowRect, effects.Format);
            }

            Rectangle bottomShadowRect = new Rectangle(
                dstRect.X + OffsetX,
                dstRect.Y + OffsetY,
                dstRect.Width - OffsetX,
                dstRect.Height - OffsetY);
            shadowCol = Color.FromArgb(effects.Alpha,
                ColorSpaceConversion.ModifyLuminance(
                    fgColor, 0.75));
            using (SolidBrush shadowBrush = new SolidBrush(shadowCol))
            {
                dstGraphics.DrawString(Text, font,
                    shadowBrush, bottomShadowRect, effects.Format);
            }

            // The foreground is drawn last, so the two offset copies show only around its edges.
            using (SolidBrush fgBrush = new SolidBrush(fgColor))
            {
                dstGraphics.DrawString(Text, font,
                    fgBrush, dstRect, effects.Format);
            }
        }

        private static void DrawChiseled(Graphics dstGraphics, Rectangle dstRect,
            string Text, Font font, Color fgColor, EffectsProperties effects)
        {
            dstGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            dstGraphics.TextRenderingHint = 
                System.Drawing.Text.TextRenderingHint.AntiAlias;

            int OffsetX = (int)effects.ShadowOffset.Width;
            int OffsetY = (int)effects.ShadowOffset.Height;

            Rectangle topShadowRect = new Rectangle(
                dstRect.X - OffsetX,
                dstRect.Y - OffsetY,
                dstRect.Width - OffsetX,
                dstRect.Height - OffsetY);
            // The factors are swapped relative to DrawEmbossed: 0.75 for the upper-left copy and
            // 1.25 for the lower-right copy. The rectangles are built the same way.
            Color shadowCol = Color.FromArgb(effects.Alpha,
                ColorSpaceConversion.ModifyLuminance(
                    fgColor, 0.75));
            using (SolidBrush shadowBrush = new SolidBrush(shadowCol))
            {
                dstGraphics.DrawString(Text, font,
                    shadowBrush, topShadowRect, effects.Format);
            }

            Rectangle bottomShadowRect = new Rectangle(
                dstRect.X + OffsetX,
                dstRect.Y + OffsetY,
                dstRect.Width - OffsetX,
                dstRect.Height - OffsetY);
            shadowCol = Color.FromArgb(effects.Alpha,
                ColorSpaceConversion.ModifyLuminance(
                    fgColor, 1.25));
            using (SolidBrush shadowBrush = new SolidBrush(shadowCol))
            {
                dstGraphics.DrawString(Text, font,
                    shadowBrush, bottomShadowRect, effects.Format);
            }

            using (SolidBrush fgBrush = new SolidBrush(fgColor))
            {
                dstGraphics.DrawString(Text, font,
                    fgBrush, dstRect, effects.Format);
            }
        }

        /// <summary>
        /// This is the plain text path, also used for any Effects value that matches no case.
        /// </summary>
        private static void DrawSansEffects(Graphics dstGraphics,Rectangle dstRect,
            string Text, Font font, Color fgColor, EffectsProperties effects)
        {
            using (SolidBrush fgBrush = new SolidBrush(fgColor))
            {
                dstGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                dstGraphics.TextRenderingHint = 
                    System.Drawing.Text.TextRenderingHint.AntiAlias;
                dstGraphics.DrawString(Text, font, fgBrush, dstRect, effects.Format);
            }
        }

        /// <summary>
        /// The caller keeps ownership of g, font and effects; this method disposes none of them.
        /// </summary>
        public static void DrawEffects(Graphics g, Rectangle dstRect,
            string Text, Font font, Color fgColor, EffectsProperties effects)
        {
            // Each draw method changes InterpolationMode and TextRenderingHint on g. Saving the
            // state first lets Restore undo those changes.
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            switch (effects.Effects)
            {
                case EffectsProperties.EffectsFlags.DropShadow:
                    DrawDropShadow(g, dstRect, Text, font,
                        fgColor, effects);
                    break;

                case EffectsProperties.EffectsFlags.Chisel:
                    DrawChiseled(g, dstRect, Text, font,
                        fgColor, effects);
                    break;

                case EffectsProperties.EffectsFlags.Emboss:
                    DrawEmbossed(g, dstRect, Text, font,
                        fgColor, effects);
                    break;

                // The default label shares the body of None, so an unknown value draws plain text.
                default:
                case EffectsProperties.EffectsFlags.None:
                    DrawSansEffects(g, dstRect, Text, font,
                        fgColor, effects);
                    break;
            } //...switch (textEffects)

            // Restoring the state discards the settings the draw method changed and leaves g as
            // the caller passed it in.
            g.Restore(state);
        }
    }
}
