using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Cognex.Utilities;


namespace Cognex.Windows.Forms
{
  /// <summary>
  /// Combo Box whose width fits its widest item while AutoSize is set.
  /// </summary>
  public class AutoSizeComboBox : ComboBox, ISupportInitialize
  {
    #region member variable(s)
    float scaleFactor_ = 1.0f;  // the factor with which we are scaled when we switch resolution
    bool scaled_;
    #endregion

    #region Overridden properties
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public override bool AutoSize
    {
      get { return base.AutoSize; }
      set { base.AutoSize = value; }
    }
    #endregion
    
    #region ISupportInitialize Members
    protected void BeginInit()
    {
      CultureUtility.CultureChanged += OnCultureChanged;
    }

    void ISupportInitialize.BeginInit()
    {
      BeginInit();
    }

    protected void EndInit()
    {
      UpdateWidth();
    }

    void ISupportInitialize.EndInit()
    {
      EndInit();
    }
    #endregion

    #region Methods
    /// <summary>
    /// Updates the width to accomodate the widest string
    /// </summary>
    public void UpdateWidth()
    {
      if (AutoSize == false)
      {
        return;
      }
      int nMaxWidth = 0;
      using (Graphics g = CreateGraphics())
      {
        foreach (Object item in Items)
        {
          string text = GetItemText(item);
          // Compute text size and update width if necessary
          nMaxWidth = Math.Max(nMaxWidth, (int)Math.Ceiling(g.MeasureString(text, Font).Width));
        }
      }
      Width = nMaxWidth + (int)((24 * scaleFactor_));  // add width for dropdown arrow & border
    }

    void OnCultureChanged(object sender, EventArgs e)
    {
      UpdateWidth();
    }

    /// <summary>
    /// When dpi changes, update our size
    /// </summary>
    /// <param name="factor"></param>
    /// <param name="specified"></param>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      if (scaled_ == false)
      {
        base.ScaleControl(factor, specified);
        scaleFactor_ = factor.Width;
        scaled_ = true;
      }
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      if (disposing)
      {
        Cognex.Utilities.CultureUtility.CultureChanged -= OnCultureChanged;
      }
    }
    #endregion
  }
}
