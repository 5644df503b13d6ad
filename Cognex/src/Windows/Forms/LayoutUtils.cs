/*
 * Combines two sizes into the smallest size that fits both.
 */
using System;
using System.Drawing;

namespace Cognex.Windows.Forms {

	internal static class LayoutUtils {

        /// <summary>
        /// Each dimension is taken separately, so 100x20 and 80x40 give 100x40, which matches
        /// neither input.
        /// </summary>
        public static Size UnionSizes(Size a, Size b) {
            return new Size(Math.Max(a.Width, b.Width), Math.Max(a.Height, b.Height));
		}
	}
}
