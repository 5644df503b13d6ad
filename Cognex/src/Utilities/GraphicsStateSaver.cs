/*
 * Saves a Graphics object's state on construction and restores it on Dispose, so a using block
 * undoes transforms, clipping and other changes made inside.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Cognex.Utilities
{
    public class GraphicsStateSaver : IDisposable
    {
        public GraphicsStateSaver(Graphics graphics) {
			graphics_ = graphics;
            state_ = graphics.Save();
		}

        private Graphics graphics_;
        private GraphicsState state_;

        public void Dispose() {
            graphics_.Restore(state_);
            GC.SuppressFinalize(this);
        }
    }
}
