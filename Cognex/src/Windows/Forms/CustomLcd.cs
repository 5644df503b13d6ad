/*
 * Shows numbers in a label that reformats them when the culture changes, and can size itself to
 * fit the widest of a list of texts. SetValue stores the value and format and subscribes to
 * CultureUtility.CultureChanged, after which OnCultureChanged rewrites the text. Setting Text
 * directly unsubscribes and drops the format. Any change to Items resizes the control through
 * GetPreferredSize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows.Forms.Design;
using Cognex.Utilities;

namespace Cognex.Windows.Forms
{
  /// <summary>
  /// A form label class to be used as a custom LCD display
  /// </summary>
  public class CustomLcd : Label
  {
    /// <summary>
    /// These defaults match the DefaultValue attributes on the overridden properties, so the
    /// designer leaves them out of generated code.
    /// </summary>
    public CustomLcd()
    {
      BackColor = CustomColor.LcdBlue;
      ForeColor = Color.White;
      base.UseMnemonic = false;
      BorderStyle = BorderStyle.Fixed3D;
      items_.CollectionChanged += OnAutoSizeItemsCollectionChanged;
    }

    /// <summary>
    /// Any add, remove or replace in Items resizes the control at once, even when AutoSize is off.
    /// </summary>
    private void OnAutoSizeItemsCollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
    {
      Size = GetPreferredSize(Size.Empty);
    }

    [DefaultValue(typeof(Color), @"2, 75, 126")]
    public override Color BackColor
    {
      get { return base.BackColor; }
      set { base.BackColor = value;} 
    }

    [DefaultValue(typeof(Color), "White")]
    public override Color ForeColor
    {
      get { return base.ForeColor; }
      set { base.ForeColor = value;}
    }


    [DefaultValue(typeof(BorderStyle), "Fixed3D")]
    public override BorderStyle BorderStyle
    {
      get { return base.BorderStyle; }
      set { base.BorderStyle = value; }
    }

    [Localizable(true)]
    [Description("Fixed Items that may appear in this label.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Editor(@"System.Windows.Forms.Design.StringCollectionEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
    public ObservableCollection<String> Items
    {
      get { return items_; }
    }

    /// <summary>
    /// Each item is measured in a temporary Label that copies this control's font, border and
    /// padding, and the sizes are combined with LayoutUtils.UnionSizes. For example, items
    /// measuring 40x20 and 60x18 should give 60x20.
    /// </summary>
    public override Size GetPreferredSize(Size proposedSize)
    {
      if(items_.Count == 0)
          return base.GetPreferredSize(proposedSize);

      Size result = Size.Empty;
      foreach(string item in items_)
      {
        using(Label label = new Label())
        {
          label.Font = Font;
          label.BorderStyle = BorderStyle;
          label.Padding = Padding;
          label.AutoSize = true;
          label.Text = item;
          Size size = label.GetPreferredSize(proposedSize);
          result = LayoutUtils.UnionSizes(result, size);
        }
      }
      return result;
    }

    /// <summary>
    /// Only the first scaling request is applied, and later factors are ignored.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      if (scaled_)
        return;
      base.ScaleControl(factor, specified);
      scaled_ = true;
    }

    public void SetValue(Double value, string format)
    {
      // The flag records whether a handler is attached, so this check stops a second subscription when
      // SetValue is called again.
      if (!subscribed_)
          CultureUtility.CultureChanged += new EventHandler(OnCultureChanged); 
      subscribed_ = true;
      value_ = value;
      formatString_ = format;
      // Writing base.Text here skips this class's Text setter, which would otherwise unsubscribe
      // and clear the format.
      base.Text = value.ToString(format, CultureInfo.CurrentUICulture);
    }

    public override string Text
    {
      get
      {
        return base.Text;
      }

      set
      {
        // Clearing the flag afterwards makes the next SetValue subscribe again.
        if (subscribed_)
            CultureUtility.CultureChanged -= new EventHandler(OnCultureChanged); 
        subscribed_ = false;
        formatString_ = null;
        base.Text = value;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new bool UseMnemonic
    {
        get { return base.UseMnemonic; }
    }

    private void OnCultureChanged(Object sender, EventArgs e)
    {
        base.Text = value_.ToString(formatString_, CultureInfo.CurrentUICulture);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && subscribed_)
        {
            CultureUtility.CultureChanged -= new EventHandler(OnCultureChanged);
            subscribed_ = false;
        }
        base.Dispose(disposing);
    }

    private bool scaled_ = false;
    private bool subscribed_ = false;
    private Double value_;
    private string formatString_;
    private ObservableCollection<String> items_ = new ObservableCollection<string>();
  }
}
