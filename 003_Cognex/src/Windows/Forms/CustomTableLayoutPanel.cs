/*
 * Tiles BackgroundImage across the client area with a texture brush, created on the first paint
 * that has an image and reused after that; with no image, normal background painting applies.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Cognex.Windows.Forms
{
  public class CustomTableLayoutPanel : TableLayoutPanel
  {
    private TextureBrush backBrush_;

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
