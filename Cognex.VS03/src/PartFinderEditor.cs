  /*
   * Edits one PartFinder detector through a user control. The standard constructor wires
   * everything: it hands the thermometer the detector and undo buffer, binds the trainable check
   * button two-way to the detector's Trainable flag, and binds the picture box to a thumbnail of
   * the model image, scaled to fit the layout table. The delete button clears the part finder from
   * its document. Dispose releases the bindings together with the designer components.
   */
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using Cognex.CheckMate;
  using Cognex.Utilities;
  using Cognex.Windows.Forms;
  
  
  namespace Cognex.VS03
  {
      public partial class PartFinderEditor : UserControl, IDetectorEditor
      {
          private PartFinder partFinder_;
          /// <summary>
          /// Holds every binding made in the constructor and is disposed with the control.
          /// </summary>
          private BindingController bc_ = new BindingController(); 
  
          /// <summary>
          /// Default constructor. For design-time use only
          /// </summary>
          public PartFinderEditor()
          {
              // Used by the designer: partFinder_ stays null and nothing is bound.
              this.InitializeComponent();
          }
  
          /// <summary>
          /// Standard constructor
          /// </summary>
          /// <param name="detector"></param>
          /// <param name="undoBuffer"></param>
          public PartFinderEditor(PartFinder detector, UndoBuffer<Document> undoBuffer)
          {
              this.InitializeComponent();
              partFinder_ = detector;
              thermometer_.Subject = detector;
              thermometer_.UndoBuffer = undoBuffer;
              // bind the controls                                  
              bc_.BindTwoWay(chkTrainable_, "Checked", partFinder_, "Trainable");
              // The model and the table size are paired with the generator below, so both are
              // inputs to the thumbnail.
              ObjectPropertyPairs pairs = new ObjectPropertyPairs(new object[] {         
              partFinder_, "Model",                                         
              this.tblPatternEditor_, "Size"});
  
              Evaluator generate = delegate()
              {
                  GrayImage ret = partFinder_.Model;
                  if (ret == null)
                  {
                      // With no model there is nothing to scale, and the picture box is handed
                      // null.
                      return null;
                  }
  
                  // The free height is the table height less row 0, which holds the thermometer,
                  // and less the inlay's margin and padding. The free width likewise drops columns
                  // 4 and 5 and the inlay's margin and padding.
                  int desiredHeight = tblPatternEditor_.Height - tblPatternEditor_.GetRowHeights()[0] -
                                      inlayImage_.Margin.Vertical - inlayImage_.Padding.Vertical;
                  int desiredWidth = tblPatternEditor_.Width - tblPatternEditor_.GetColumnWidths()[4] -
                      tblPatternEditor_.GetColumnWidths()[5] - inlayImage_.Margin.Horizontal -
                                     inlayImage_.Padding.Horizontal;
  
                  double horizontalscale = (double)desiredWidth / (double)ret.Width;
                  double verticalscale = (double)desiredHeight / (double)ret.Height;
                  // The smaller scale keeps the aspect ratio. For a 200x100 area and a 400x100
                  // model, the scales are 0.5 and 1.0, so the thumbnail is 200 wide and
                  // floor(100*0.5)=50 high.
                  double scale = horizontalscale < verticalscale ? horizontalscale : verticalscale;
                  desiredWidth = (int)(scale == horizontalscale ? desiredWidth : Math.Floor(ret.Width * scale));
                  desiredHeight = (int)(scale == verticalscale ? desiredHeight : Math.Floor(ret.Height * scale));
  
                  // GetThumbnailImage returns a new image, so the temporary bitmap can be disposed
                  // here.
                  using (Bitmap bitmap = ret.ToBitmap())
                  {
                      return bitmap.GetThumbnailImage(desiredWidth, desiredHeight, null, IntPtr.Zero);
                  }
              };
  
              bc_.BindOneWayWithSourceOverride(pictureBoxImage_, "Image", pairs, generate);
              cmdDelete_.Click += OnDeleteClick;
          }
  
          /// <summary>
          /// Respond to the delete button.
          /// </summary>
          /// <param name="sender"></param>
          /// <param name="e"></param>
          private void OnDeleteClick(object sender, EventArgs e)
          {
              // Detaches the detector from its document; this control itself is not disposed here.
              partFinder_.Document.PartFinder = null;
          }
  
          /// <summary>
          /// Turn or off the tooltips on the thermometer
          /// </summary>
          public bool ShowValueToolTips
          {
              get
              {
                  return thermometer_.ShowToolTip;
              }
              set
              {
                  thermometer_.ShowToolTip = value;
              }
          }
  
          /// <summary>
          /// Override Dispose.
          /// </summary>
          /// <param name="disposing"></param>
          protected override void Dispose(bool disposing)
          {
              if (disposing)
              {
                  bc_.Dispose();
                  if (components != null) components.Dispose();
              }
              base.Dispose(disposing);
          }
      }
  }
