/*
 * A Windows Forms control that shows a threshold bar with a draggable cursor and an optional text
 * label. A Threshometer object holds the range, threshold, column level and cursor image, and does
 * the bar drawing. The control forwards its designer properties to that object, fixes its own
 * height to fit the cursor, column and text, and turns mouse presses and drags into threshold
 * changes that raise ThresholdChanged. Changing the cursor style, or the sketch cursor size,
 * builds a new Threshometer and copies the current settings into it. Painting draws the parent's
 * pixels underneath, then the label, then the bar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Cognex.Utilities.Properties;
using System.ComponentModel;
using System.Globalization;

namespace Cognex.Windows.Forms
{
  [Designer(typeof(HorizontalResizeDesigner))]
  public class CustomThreshometer : Control
  {
    /// <summary>
    /// Owned by this control. The CursorStyle setter replaces it, and Dispose releases it.
    /// </summary>
    private Threshometer bar_;
    /// <summary>
    /// Together with cursorWidth_, used only when building a Threshometer for a style that has no
    /// bitmap.
    /// </summary>
    private int cursorHeight_ = 19;
    private int cursorWidth_ = 19;
    public CustomThreshometer()
    {
      // All drawing happens in OnPaint into a buffer. ResizeRedraw repaints after every resize.
      SetStyle(ControlStyles.UserPaint |
               ControlStyles.ResizeRedraw |
               ControlStyles.AllPaintingInWmPaint |
               ControlStyles.OptimizedDoubleBuffer, true);
      UpdateStyles();
      // The large bitmap matches the field default of cursorStyle_, which is Large because Large
      // is the first enum value (0). The CursorCenterOffset read below therefore yields (-.5, -2).
      bar_ = new Threshometer(Resources.sliderwd);
      bar_.SpecularAngle = 55f;
      bar_.BezelDepth = 3f;
      bar_.RangeMin = 0f;
      bar_.RangeMax = 100f;
      bar_.Threshhold = 50f;
      bar_.ColumnLevel = 100f;
      bar_.Ticks = 5;
      bar_.CursorCenterOffset = CursorCenterOffset;
      bar_.ShowCursor = true;
    
    }

    /// <summary>
    /// Releases the bar and the tooltip, both owned by this control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        bar_.Dispose();
        tip_.Dispose();
      }
      base.Dispose(disposing);
    }

    [Category("Custom"),
     DefaultValue(.5f),
     Description("Ratio of Cursor height to Column height")]
    public float ColumnScale
    {
      // The value depends only on CursorStyle and is passed to the Threshometer constructor for
      // bitmap styles. Small gives 8/12 ≈ 0.667 and Large gives 4/12 ≈ 0.333. There is no setter,
      // so the value cannot be edited.
      get
      {
        switch (CursorStyle)
        {
          case CursorStyleValue.Large:
            return 4f / 12f;
          case CursorStyleValue.Small:
            return 8f / 12f;
          case CursorStyleValue.Thin:
            return 5.2f / 12f;
          case CursorStyleValue.Line:
          case CursorStyleValue.Sketch:
            return 8f / 12f;
          default:
            return 1;
        }
      }
    }

    /// <summary>
    /// Bitmap styles shift the cursor by (-.5, -2). Sketch and None use no shift.
    /// </summary>
    public PointF CursorCenterOffset
    {
      get
      {
        switch (CursorStyle)
        {
          case CursorStyleValue.Large:
          case CursorStyleValue.Small:
          case CursorStyleValue.Thin:
          case CursorStyleValue.Line:
            return new PointF(-.5f, -2f);
          default:
            return new PointF(0f, 0f);
        }
      }
    }

    [Category("Custom")]
    [DefaultValue(19)]
    [Description("Cursor height for the sketch type")]
    public int CursorHeight
    {
      get
      {
        return cursorHeight_;
      }
      set
      {
        if (cursorHeight_ != value)
        {
          cursorHeight_ = value;
          if (CursorStyle == CursorStyleValue.Sketch)
          {
            // Clearing the field first makes the value != cursorStyle_ test in the CursorStyle
            // setter pass, so the bar is rebuilt with the new size. Assigning Sketch directly
            // would do nothing.
            cursorStyle_ = CursorStyleValue.None;
            CursorStyle = CursorStyleValue.Sketch;
          }
        }
      }
    }

    [Category("Custom")]
    [DefaultValue(19)]
    [Description("Cursor width for the sketch type")]
    public int CursorWidth
    {
      get
      {
        return cursorWidth_;
      }
      set
      {
        if (cursorWidth_ != value)
        {
          cursorWidth_ = value;
          if (CursorStyle == CursorStyleValue.Sketch)
          {
            cursorStyle_ = CursorStyleValue.None;
            CursorStyle = CursorStyleValue.Sketch;
          }
        }
      }
    }
    /// <summary>
    /// Arrow, Triangle and Diamond share values with Large, Small and Thin, so they hit the same
    /// switch cases everywhere in this class.
    /// </summary>
    public enum CursorStyleValue { Large, Small, Thin, Line, Sketch, None, Arrow = Large, Triangle = Small, Diamond = Thin }
    private CursorStyleValue cursorStyle_;
    [Category("Custom"), DefaultValue(CursorStyleValue.Large), Description("Cursors can be a large or small style.")]
    public CursorStyleValue CursorStyle
    {
      get
      {
        return cursorStyle_;
      }
      set
      {
        if (value != cursorStyle_)
        {
          cursorStyle_ = value;
          Bitmap bitmap = null;
          // Sketch and None leave bitmap null, so the bar is built from CursorWidth and
          // CursorHeight instead.
          switch (CursorStyle)
          {
            case CursorStyleValue.Large:
              bitmap = Resources.sliderwd;
              break;
            case CursorStyleValue.Small:
              bitmap = Resources.slidersm;
              break;
            case CursorStyleValue.Thin:
              bitmap = Resources.slider;
              break;
            case CursorStyleValue.Line:
              bitmap = Resources.sliderln;
              break;
          }
          // The new bar is created before the old one is disposed, because its settings are copied
          // from the old one.
          var temp = bitmap == null ?
            new Threshometer(CursorWidth, CursorHeight) :
            new Threshometer(bitmap, ColumnScale);
          temp.SpecularAngle = bar_.SpecularAngle;
          temp.BezelDepth = bar_.BezelDepth;
          temp.RangeMin = bar_.RangeMin;
          temp.RangeMax = bar_.RangeMax;
          temp.Threshhold = bar_.Threshhold;
          temp.ColumnLevel = bar_.ColumnLevel;
          temp.Ticks = bar_.Ticks;
          temp.CursorCenterOffset = CursorCenterOffset;
          temp.ShowCursor = bar_.ShowCursor;
          bar_.Dispose();
          bar_ = temp;
          Invalidate();
        }
      }
    }
    [Category("Custom"), DefaultValue(true),
      Description("Cursors can be hidden or drawn")]
    public bool ShowCursor
    {
      get
      {
        return bar_.ShowCursor;
      }
      set
      {
        if (value != bar_.ShowCursor)
        {
          bar_.ShowCursor = value;
          Invalidate();
        }
      }
    }

    private bool showText_ = true;

    [Category("Custom"), DefaultValue(true),
      Description("The text label can be hidden or drawn")]
    public bool ShowText
    {
      get
      {
        // Returns false whenever Text is null or empty, so the getter can differ from the last
        // value set.
        return showText_ && Text != null && Text.Length > 0;
      }
      set
      {
        if (value != showText_)
        {
          showText_ = value;
          Invalidate();
        }
      }
    }
    [Category("Custom"),
      Description("Color displayed when above threshold")]
    public Color HighColor
    {
      get
      {
        return bar_.PassColor;
      }
      set
      {
        if (value != bar_.PassColor)
        {
          bar_.PassColor = value;
          Invalidate();

        }
      }
    }
    [Category("Custom"),
      Description("Color displayed when below threshold")]
    public Color LowColor
    {
      get
      {
        return bar_.FailColor;
      }
      set
      {
        if (value != bar_.FailColor)
        {
          bar_.FailColor = value;
          Invalidate();
        }
      }
    }
    [Category("Custom"), DefaultValue(5),
      Description("Number of tick marks on the column")]
    public int Ticks
    {
      get
      {
        return bar_.Ticks;
      }
      set
      {
        // Ticks, RangeMin, RangeMax and Value repaint on every set, even when the value is
        // unchanged.
        bar_.Ticks = value;
        Invalidate();
      }
    }

    [Category("Custom"), DefaultValue(0f),
      Description("Value associated with the 1st tick accessible to the cursor")]
    public float RangeMin
    {
      get
      {
        return bar_.RangeMin;
      }
      set
      {
        bar_.RangeMin = value;
        Invalidate();
      }
    }
    [Category("Custom"), DefaultValue(100f),
      Description("Value associated with the last tick accessible to the cursor")]
    public float RangeMax
    {
      get
      {
        return bar_.RangeMax;
      }
      set
      {
        bar_.RangeMax = value;
        Invalidate();
      }
    }
    /// <summary>
    /// Backing delegate for ThresholdChanged. It is read by OnThresholdChanged.
    /// </summary>
    private EventHandler ThresholdChangedHandler_;
    public event EventHandler ThresholdChanged
    {
      add
      {
        // Lock-free update: read the current delegate, combine, and store it only if no other
        // thread replaced it meanwhile. Otherwise retry.
        EventHandler previous, updated;
        do
        {
          previous = ThresholdChangedHandler_;
          updated = (EventHandler)Delegate.Combine(previous, value);
        }
        while (System.Threading.Interlocked.CompareExchange(
          ref ThresholdChangedHandler_, updated, previous) != previous);
      }
      remove
      {
        EventHandler previous, updated;
        do
        {
          previous = ThresholdChangedHandler_;
          updated = (EventHandler)Delegate.Remove(previous, value);
        }
        while (System.Threading.Interlocked.CompareExchange(
          ref ThresholdChangedHandler_, updated, previous) != previous);
      }
    }
    /// <summary>
    /// Raised with EventArgs.Empty only when at least one handler is attached.
    /// </summary>
    protected virtual void OnThresholdChanged()
    {
      if (ThresholdChangedHandler_ != null)
      {
        ThresholdChangedHandler_(this, EventArgs.Empty);
      }
    }
    [Category("Custom"), DefaultValue(50f),
      Description("Value associated with the threshold cursor")]
    public float Threshold
    {
      get
      {
        return bar_.Threshhold;
      }
      set
      {
        // The event fires on every set, even if the new threshold equals the old one.
        bar_.Threshhold = value;
        Invalidate();
        OnThresholdChanged();
      }
    }
    [Category("Custom"), DefaultValue(100f),
      Description("Value associated with the column level")]
    public float Value
    {
      get
      {
        return bar_.ColumnLevel;
      }
      set
      {
        bar_.ColumnLevel = value;
        Invalidate();
      }
    }
    [Category("Custom"), DefaultValue(false),
      Description("Threshometer can be drawn vertically or horizontally")]
    public bool IsVertical
    {
      get
      {
        return bar_.IsVertical;
      }
      set
      {
        if (value != bar_.IsVertical)
        {
          bar_.IsVertical = value;
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Half of column, tick and cursor height is rounded up and placed below the text. With column
    /// 10, ticks 4, cursor 19 and text 15: 33/2 → 17, then 15 + 17 + 3 = 35, max(19, 35) = 35, plus
    /// the vertical padding.
    /// </summary>
    private int FixedHeight
    {
      get
      {
        int iCursorHeight = bar_.CursorHeight;
        int iMiddleY = (int)Math.Ceiling(
          (bar_.ColumnHeight + bar_.TickHeight +
          iCursorHeight) / 2f);
        Size size = TextRenderer.MeasureText(Text, Font);
        return Padding.Vertical +
          Math.Max(iCursorHeight, size.Height + iMiddleY + 3);
      }
    }
    /// <summary>
    /// Any requested height is replaced by FixedHeight, so only the width can change.
    /// </summary>
    protected override void SetClientSizeCore(int x, int y)
    {
      base.SetClientSizeCore(x, FixedHeight);
    }
    [DefaultValue("")]
    public override string Text
    {
      get
      {
        return base.Text;
      }
      set
      {
        if (value != Text)
        {
          base.Text = value;
          // A new label changes the measured text height, so the height is recomputed here.
          base.SetClientSizeCore(ClientSize.Width, FixedHeight);
          Invalidate();
        }
      }
    }

    private ContentAlignment textAlign_ = ContentAlignment.TopLeft;

    [DefaultValue(typeof(ContentAlignment), "TopLeft")]
    public ContentAlignment TextAlign
    {
      get
      {
        return textAlign_;
      }
      set
      {
        if (value != textAlign_)
        {
          textAlign_ = value;
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Owned by this control and disposed in Dispose.
    /// </summary>
    private ToolTip tip_ = new ToolTip();
    protected override void OnMouseMove(MouseEventArgs e)
    {
      // The tip shows only if ShowToolTip is set and the user is dragging or pointing at the
      // cursor. DrawingRect stays empty until the first paint.
      bool bShowTip = showToolTip_ &&
      (bar_.Tracking ||
      (!bar_.DrawingRect.IsEmpty &&
      bar_.IsHit(new Point(e.X, e.Y))));
      if (bar_.Tracking)
      {
        float fOldThreshhold = bar_.Threshhold;
        // Uses the coordinate along the bar: Y when vertical, X when horizontal.
        bar_.UpdateTrackingValues(IsVertical ? e.Y : e.X);
        // The event and repaint happen only when the drag actually moved the threshold.
        if (bar_.Threshhold != fOldThreshhold)
        {
          OnThresholdChanged();
          Invalidate();
        }
      }
      if (bShowTip)
      {
        tip_.Active = true;
        tip_.InitialDelay = 0;
        // The tip text is the threshold in UI-culture format. It is reassigned only when the text
        // changes.
        string sToolTip = bar_.Threshhold.ToString(
          CultureInfo.CurrentUICulture);
        if (tip_.GetToolTip(this) != sToolTip)
        {
          tip_.SetToolTip(this, sToolTip);
        }
      }
      else
      {
        tip_.Active = false;
      }
      base.OnMouseMove(e);
    }
    private bool showToolTip_ = false;
    public bool ShowToolTip
    {
      get
      {
        return showToolTip_;
      }
      set
      {
        showToolTip_ = value;
      }
    }
    protected override void OnMouseDown(MouseEventArgs e)
    {
      // Clicks before the first paint are ignored entirely, and the MouseDown event is not raised
      // for them.
      if (bar_.DrawingRect.IsEmpty)
      {
        return;
      }
      base.OnMouseDown(e);
      // A press off the cursor jumps the threshold to that point. Tracking starts in both cases,
      // so the press can continue as a drag.
      if (!bar_.IsHit(new Point(e.X, e.Y)))
      {
        bar_.UpdateValueToPoint(IsVertical ? e.Y : e.X);
        OnThresholdChanged();
        Invalidate();
      }
      bar_.StartTracking(IsVertical ? e.Y : e.X);
    }
    protected override void OnMouseUp(MouseEventArgs e)
    {
      // Ending a drag raises ThresholdChanged once more, even if the final move already raised it.
      if (bar_.Tracking)
      {
        bar_.StopTracking();
        OnThresholdChanged();
      }
      base.OnMouseUp(e);
    }
    protected override void OnMouseHover(EventArgs e)
    {
      // Hover and leave toggle the cursor highlight and repaint to show it.
      bar_.HiliteCursor = true;
      base.OnMouseHover(e);
      Invalidate();
    }
    protected override void OnMouseLeave(EventArgs e)
    {
      bar_.HiliteCursor = false;
      base.OnMouseLeave(e);
      Invalidate();
    }
    /// <summary>
    /// The parent's background and content are painted into this control's graphics, shifted by
    /// -Location so the parent's coordinates line up, which makes the control look see-through. The
    /// graphics state is restored so later drawing is unaffected.
    /// </summary>
    private void FixBackground(Graphics g)
    {
      System.Drawing.Drawing2D.GraphicsState state = g.Save();
      Rectangle rect = new Rectangle(Location, Size);
      PaintEventArgs e = new PaintEventArgs(g, rect);
      g.TranslateTransform(-Location.X, -Location.Y);
      InvokePaintBackground(Parent, e);
      InvokePaint(Parent, e);
      g.Restore(state);
    }
    private void DrawText(Graphics g)
    {
      if (!ShowText) return;
      // Middle alignments match no case and stay at the client origin, ignoring padding. Center
      // and right variants also start at Padding.Left.
      Point ptText = ClientRectangle.Location;
      switch (TextAlign)
      {
        case ContentAlignment.TopLeft:
        case ContentAlignment.TopCenter:
        case ContentAlignment.TopRight:
          ptText.Offset(Padding.Left, Padding.Top);
          break;
        case ContentAlignment.BottomLeft:
        case ContentAlignment.BottomCenter:
        case ContentAlignment.BottomRight:

          // The text sits one font height above the bottom padding.
          ptText.Offset(Padding.Left,
            ClientRectangle.Height - Padding.Bottom -
            (int)Font.GetHeight());
          break;
      }
      Size size = TextRenderer.MeasureText(g, Text, Font);
      TextRenderer.DrawText(g, Text, Font,
        new Rectangle(ptText, size), ForeColor);
    }
    /// <summary>
    /// When the cursor is shown, the bar's thickness becomes the cursor height. Horizontally, the
    /// bar goes to the side away from the text: top-aligned text puts the bar at the bottom, and
    /// bottom-aligned text puts it below the top padding. Example: height 35, bottom padding 0,
    /// cursor 19 gives Y = 16.
    /// </summary>
    private Rectangle DrawingRect
    {
      get
      {
        Rectangle rect = ClientRectangle;
        int iCursorHeight = bar_.CursorHeight;
        if (ShowCursor)
          if (IsVertical) rect.Width = iCursorHeight;
          else rect.Height = iCursorHeight;

        if (!IsVertical)
        {
          switch (TextAlign)
          {
            case ContentAlignment.TopLeft:
            case ContentAlignment.TopCenter:
            case ContentAlignment.TopRight:
              rect.Y += ClientRectangle.Height
                - Padding.Bottom - iCursorHeight;
              break;
            case ContentAlignment.BottomLeft:
            case ContentAlignment.BottomCenter:
            case ContentAlignment.BottomRight:
              rect.Y += Padding.Top;
              break;
          }
        }
        return rect;
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      FixBackground(e.Graphics);
      if (ShowText) DrawText(e.Graphics);
      // Recomputed on each paint because it depends on size, padding, alignment and orientation.
      bar_.DrawingRect = DrawingRect;
      bar_.Draw(e.Graphics, e.ClipRectangle);
    }
    protected override void ScaleControl(SizeF factor,
                                         BoundsSpecified specified)
    {
      // Scaling keeps the cross-axis factor at 1, since that size comes from the cursor and text
      // rather than from scaling.
      if (IsVertical) factor.Width = 1f;
      else factor.Height = 1f;
      base.ScaleControl(factor, specified);
    }
  }
}
