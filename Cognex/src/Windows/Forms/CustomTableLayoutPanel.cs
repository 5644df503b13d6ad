/*
 * Tiles BackgroundImage across the client area with a texture brush, created on the first paint
 * that has an image and reused until the image changes; with no image, normal background painting applies.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Cognex.Windows.Forms
{
  public class CustomTableLayoutPanel : TableLayoutPanel
  {
    private TextureBrush backBrush_;

    protected override void OnBackgroundImageChanged(EventArgs e)
    {
      if (backBrush_ != null)
      {
        backBrush_.Dispose();
        backBrush_ = null;
      }
      base.OnBackgroundImageChanged(e);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && backBrush_ != null)
      {
        backBrush_.Dispose();
        backBrush_ = null;
      }
      base.Dispose(disposing);
    }

    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
      if (this.BackgroundImage != null)
      {
        if (backBrush_ == null)
        {
          backBrush_ = new TextureBrush(this.BackgroundImage);
        }
        pevent.Graphics.FillRectangle(backBrush_, this.ClientRectangle);
      }
      else
      {
        base.OnPaintBackground(pevent);
      }
    }
  }
}
