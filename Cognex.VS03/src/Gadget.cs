/*
 * Base class for the inspection tools a user places on the image: it holds a tool's pass
 * threshold, score, angle and meter-table slot, and draws the tool's meters and arrows. Values are
 * kept the same on two sensors. Property setters write each change to Document.LocalSensor and,
 * when it is a different object, to Document.Sensor through their Rpc calls, then raise
 * PropertyChanged and tell the Document how to rerun and redraw. Download and Upload move the same
 * values in bulk. The static drawing helpers share one set of pens and brushes. Display work goes
 * through IShape, whose explicit members forward to abstract members that each subclass supplies.
 * A Document must be assigned before any setter that reaches a sensor.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using Cognex.Mathematics;
using Cognex.Checker.SDK.Utilities.Mathematics;
using Cognex.Windows.Forms;
using Cognex.Utilities;
using Cognex.VS03Shared;
using System.Windows.Forms;

namespace Cognex.VS03
{
	/// <summary>
	/// Subscribers to PropertyChanged and the selection flags are marked NonSerialized, so they are
	/// not written out with the gadget.
	/// </summary>
	[Serializable()]
  public abstract class Gadget : IShape, INotifyPropertyChanged
	{
		#region Constructor
    /// <summary>
    /// A new gadget starts with meter reporting on and no meter-table slot, until
    /// UpdatePosInSensorMeterTable assigns one.
    /// </summary>
    protected Gadget()
    {
      ResetReportValues();
    }
		#endregion

    /// <summary>
    /// Slot value that means the gadget has no place in the sensor meter table; every "is a slot
    /// assigned" test compares against it.
    /// </summary>
    public static readonly int kInvalidSensorMeterTablePosition = -1;

    public static int MaxNoOfGadgets {
        get { return kMaxNoOfGadgets; }
    }
    public static int MaxNoOfReportableGadgets {
        get { return kMaxNoOfReportableGadgets; }
    }

    /// <summary>
    /// Defaults: 256 table slots in all, of which only slots 0 to 25 report meter values.
    /// UpdateGadgetConstants can replace both.
    /// </summary>
    static int kMaxNoOfGadgets = 256;
    static int kMaxNoOfReportableGadgets = 26;

    /// <summary>
    /// Changes the limits for every gadget at once. Only later slot calculations and reporting
    /// checks see the new values; slots already assigned are not checked again.
    /// </summary>
    public static void UpdateGadgetConstants(int MaxNoOfGadgets, int MaxNoOfReportableGadgets)
    {
        kMaxNoOfGadgets = MaxNoOfGadgets;
        kMaxNoOfReportableGadgets = MaxNoOfReportableGadgets;
    }
 
    protected void ResetReportValues()
    {
        ReportMeterValues = true;
        posInSensorMeterTable_ = -1;
    }    
    
    /// <summary>
    /// Backing slot index. Unlike the property setter, writing this field directly sends nothing to
    /// the sensors.
    /// </summary>
    protected int posInSensorMeterTable_;

    // Index of the gadget in the Meter. kInvalidSensorMeterTablePosition if report = false;
    public int PosInSensorMeterTable
    {
        get
        {
            return posInSensorMeterTable_;
        }
        // Returns early when the value is unchanged, so repeated assignments cause no RPC traffic.
        // A valid slot needs a Document, because LocalSensor throws without one.
        internal set
        {
            if (value == posInSensorMeterTable_)
                return;
            posInSensorMeterTable_ = value;
            // Clearing the slot to the invalid value only changes the field. Removing the entry on
            // the sensors is left to DeleteFromSensorTable.
            if (posInSensorMeterTable_ != kInvalidSensorMeterTablePosition)
            {
                PositionOfSensorMeter positionStruct
                    = new PositionOfSensorMeter(this);
                LocalSensor.Rpc.SetPositionInSensorMeterTable(positionStruct);
                if (SensorX != LocalSensor)
                    SensorX.Rpc.SetPositionInSensorMeterTable(positionStruct);
            }
        }
    }

    /// <summary>
    /// Stores a slot index without telling either sensor; use it when the sensors already hold this
    /// value.
    /// </summary>
    public void SilentSetSensorMeterTableIndex(int index)
    {
        posInSensorMeterTable_ = index;
    }

    /// <summary>
    /// Sends the current slot to both sensors (once only if they are the same object) but leaves
    /// posInSensorMeterTable_ as it is.
    /// </summary>
    public virtual void DeleteFromSensorTable()
    {
        LocalSensor.Rpc.DelGadgetFromSensorMeterTable(posInSensorMeterTable_);
        if (SensorX != LocalSensor)
            SensorX.Rpc.DelGadgetFromSensorMeterTable(posInSensorMeterTable_);
    }

    bool reportMeterValues_;

    public bool ReportMeterValues
    {
        get { return reportMeterValues_; }
        set { reportMeterValues_ = value; }
    }


    /// <summary>
    /// Keeps an existing slot. Otherwise it takes one past the highest slot used by the document's
    /// detectors and the part finder: slots {0,1,3} give 4, and no used slots give 0. When the
    /// highest used slot is the last one (255 with 256 slots), it looks for the lowest free slot
    /// instead.
    /// </summary>
    int CalculateIndexInSensorMeterTable(Gadget partFinder, ObservableCollection<Detector> sensorsOnActiveDocument)
    {
        if (posInSensorMeterTable_ != kInvalidSensorMeterTablePosition)
            return posInSensorMeterTable_;

        int maxUsedPosSoFar = kInvalidSensorMeterTablePosition;
        // Reads the backing field of each detector directly, so unassigned detectors (-1) never
        // raise the maximum.
        foreach (Gadget g in sensorsOnActiveDocument)
        {
            if (maxUsedPosSoFar < g.posInSensorMeterTable_)
                maxUsedPosSoFar = g.PosInSensorMeterTable;
        }
        // The part finder shares the same table, so its slot counts as used too.
        if (partFinder != null && maxUsedPosSoFar < partFinder.PosInSensorMeterTable)
            maxUsedPosSoFar = partFinder.PosInSensorMeterTable;

        //if all gadgets are cleared
        if (kInvalidSensorMeterTablePosition == maxUsedPosSoFar)
            return 0;

        //if this is the last gadget available in the meterTable
        if ((kMaxNoOfGadgets - 1) == maxUsedPosSoFar)
        {
            // One entry per slot, set to 1 when the slot is taken. Each g2 slot must be below
            // kMaxNoOfGadgets, or indexing throws.
            int[] tableTrackTaken = new int[kMaxNoOfGadgets];
            foreach (Gadget g2 in sensorsOnActiveDocument)
            {
                if (kInvalidSensorMeterTablePosition != g2.posInSensorMeterTable_)
                    tableTrackTaken[g2.posInSensorMeterTable_] = 1;
            }
            if (partFinder != null && partFinder.PosInSensorMeterTable != -1)
                tableTrackTaken[partFinder.PosInSensorMeterTable] = 1;

            // Returns the first gap left by deleted gadgets. For example, if slots 0, 1 and 3 to
            // 255 are taken, it returns 2.
            int j;
            for (j = 0; j < tableTrackTaken.Length; ++j)
            {
                if (0 == tableTrackTaken[j])
                    return j;
            }
            // The loop only ends without returning when every slot is taken; then j equals the
            // table size and the gadget gets no slot.
            if (kMaxNoOfGadgets == j)
                return kInvalidSensorMeterTablePosition;
            return maxUsedPosSoFar;
        }

        //if everything else failed
        return maxUsedPosSoFar + 1;
    }

    /// <summary>
    /// Without a Document there are no other gadgets to compare with, so the slot is left
    /// unchanged. Going through the property setter sends a newly chosen slot to the sensors.
    /// </summary>
    public void UpdatePosInSensorMeterTable()
    {
        if (Document == null)
            return;
        PosInSensorMeterTable = CalculateIndexInSensorMeterTable(Document.PartFinder, Document.Detectors);
        // Reporting is on only for slots 0 up to but not including kMaxNoOfReportableGadgets. With
        // the default 26, slot 25 reports, while slot 26 and the invalid -1 do not.
        this.ReportMeterValues = (kInvalidSensorMeterTablePosition < this.PosInSensorMeterTable) && (this.PosInSensorMeterTable < Gadget.kMaxNoOfReportableGadgets);

    }

    // Each gadget has a name whose user can enter (e.g., 'Upper Edge').
    // If not set, this will be null.
    // Strictly speaking, we should have a non-null name, but lots of code doesn't 
    // know that the name could be null (and because the name is non-null right now
    // it doesn't matter for now). 
    public virtual string Name { get; set; }

    string id_; // "Id" is a unique identifier for the gadget among all gadgets
    protected internal string Id { get { return id_; } internal set { id_ = value; } }

    #region INotifyPropertyChanged Members

    /// <summary>
    /// Delegate field behind PropertyChanged. NonSerialized keeps subscribers, often UI objects,
    /// out of the saved gadget.
    /// </summary>
    [field: NonSerialized]
    event PropertyChangedEventHandler
		  pc;
	public event PropertyChangedEventHandler
		  PropertyChanged
	{
		// Lock-free subscribe: it reads the current delegate, combines it with the new handler,
		// and stores the result only if no other thread changed pc in between; otherwise it tries
		// again.
		add
		{
      PropertyChangedEventHandler
        pc_;
      PropertyChangedEventHandler
        pcNew;

			do
			{
				pc_ = pc;
				pcNew = (PropertyChangedEventHandler)Delegate.Combine(pc_, value);
			} while (pc_ != System.Threading.Interlocked.CompareExchange(ref pc, pcNew, pc_));
		}
		// Same compare-and-swap retry as add, with Delegate.Remove; removing a handler that was
		// never added leaves the list as it was.
		remove
		{
      PropertyChangedEventHandler
        pc_;
      PropertyChangedEventHandler
        pcNew;

			do
			{
				pc_ = pc;
				pcNew = (PropertyChangedEventHandler)Delegate.Remove(pc_, value);
			} while (pc_ != System.Threading.Interlocked.CompareExchange(ref pc, pcNew, pc_));
		}
	}
	/// <summary>
	/// Raises PropertyChanged with just the property name and does nothing when nobody is
	/// subscribed.
	/// </summary>
	protected void OnPropertyChanged(string propName)
	{
		if (pc != null)
			pc(this, new PropertyChangedEventArgs(propName));
	}

  /// <summary>
  /// Raises the event first, then asks the Document to run in runModeRequired and, if
  /// displayUpdateRequired, to redraw. Without a Document only the event is raised.
  /// </summary>
  protected void OnPropertyChanged(string propName,
                                   DocumentRunMode runModeRequired,
                                   bool displayUpdateRequired)
  {
    OnPropertyChanged(propName);
    if (Document != null)
        Document.GadgetChanged(runModeRequired, displayUpdateRequired);
  }

  protected void OnPropertyChanged(string propName, DocumentRunMode runModeRequired)
  {
    OnPropertyChanged(propName, runModeRequired, false);
  }

  #endregion

  #region Properties
  protected Document document_;

  /// <summary>
  /// Set by code in this assembly when the gadget joins a document. Clone clears it on the copy.
  /// </summary>
  public virtual Document Document
  {
    get { return document_; }
    internal set { document_ = value; }
  }

  #endregion

  /// <summary>
  /// Throws InvalidOperationException when the gadget has no Document, so every member that uses it
  /// needs a Document assigned first.
  /// </summary>
  protected Sensor LocalSensor {
      get {
          if (Document == null)
              throw new InvalidOperationException();
          return Document.LocalSensor;
      }
  }

  /// <summary>
  /// The second sensor. The code compares it with LocalSensor by reference and skips the repeat
  /// call when they are the same object.
  /// </summary>
  protected Sensor SensorX {
      get {
          if (Document == null)
              throw new InvalidOperationException();
          return Document.Sensor;
      }
  }

	/// <summary>
	/// The copy does not belong to any document and has no meter slot, so it must be added to a
	/// document and given a new slot before it reaches any sensor.
	/// </summary>
	public virtual Gadget Clone()
	{
		Gadget
			gadget;
		gadget = Utility.MemberwiseClone(this) as Gadget;
    gadget.document_ = null;
    gadget.posInSensorMeterTable_ = -1;
		return gadget;
	}

  /// <summary>
  /// Result of the last inspection. The setter is internal, so only code in this assembly sets it.
  /// </summary>
  bool pass_;

  /// <summary>
  /// Raises PropertyChanged only when the value actually flips; it does not ask the Document to
  /// rerun.
  /// </summary>
  public bool Pass
  {
      get { return pass_; }
      internal set
      {
          if (value == pass_)
              return;
          pass_ = value;
          OnPropertyChanged("Pass");
      }
  }

    /// <summary>
    /// Threshold in percent, the same 0–100 scale the meter drawing uses; a new gadget starts at
    /// 70.
    /// </summary>
    int threshold_ = 70;

  public int Threshold
  {
    get { return threshold_; }
    // A changed value goes to Document.Sensor first and then to LocalSensor if that is a different
    // object. Then the Document reruns in Edit mode and redraws. With no Document only the field
    // and the event change.
    set
    {
        if (value != threshold_)
        {
            threshold_ = value;
            if (Document != null)
            {
                SensorX.Rpc.SetGadgetThreshold(Id, threshold_);
                if (LocalSensor != SensorX)
                    LocalSensor.Rpc.SetGadgetThreshold(Id, threshold_);
            }
            OnPropertyChanged("Threshold", DocumentRunMode.Edit, true);
        }
    }
  }

  /// <summary>
  /// Analog score in percent, filled in by code in this assembly. It is only compared with
  /// Threshold here, when drawing.
  /// </summary>
  int analogOut_ = 0;

  public int AnalogOut
  {
    get { return analogOut_; }
    internal set
    {
      if(analogOut_ != value)
      {
          analogOut_ = value;
          OnPropertyChanged("AnalogOut");
      }
    }
  }

  Angle angle_;

  /// <summary>
  /// Unlike Threshold, there is no Document check, so assigning a new angle without a Document
  /// throws from LocalSensor. The value is sent to the sensors in radians.
  /// </summary>
  public Angle Angle
  {
    get { return angle_; }
    set
    {
      if(angle_ != value)
      {
          angle_ = value;
          LocalSensor.Rpc.SetDetectorAngle(Id, angle_.ToRadians());
          if (SensorX != LocalSensor)
              SensorX.Rpc.SetDetectorAngle(Id, angle_.ToRadians());
          // The Document is notified twice: first an Edit run with no redraw, then a Raw run with
          // a redraw through OnPropertyChanged.
          Document.GadgetChanged(DocumentRunMode.Edit, false);
          OnPropertyChanged("Angle", DocumentRunMode.Raw, true);
      }
    }
  }

  /// <summary>
  /// Takes radians, such as a value reported by a sensor, and updates the angle and raises the
  /// event without sending anything back to the sensors.
  /// </summary>
  internal void SetAngle(double value)
  {
      if (value != angle_.ToRadians())
      {
          angle_ = Angle.FromRadians(value);
          OnPropertyChanged("Angle");
      }
  }

  Angle nominalAngle_;

  /// <summary>
  /// No event and no RPC: a new nominal angle reaches a sensor only through Download.
  /// </summary>
  public Angle NominalAngle
  {
      get { return nominalAngle_; }
      set
      {
          nominalAngle_ = value;
      }
  }


    // Used by gadgets (not meter) to track user interest.
    // Not serialized - does not persist between sessions.
    [NonSerialized]
    bool isSelected_;

    #region Support for gadget sensors

    /// <summary>
    /// Reads the threshold from one sensor. When propagate is set and the value changed, it copies
    /// the value to whichever of the two sensors was not the source, then reruns in Edit mode and
    /// redraws. With propagate false only the field is updated.
    /// </summary>
    protected void RefreshThresholdFrom(Sensor sensor, bool propagate)
    {
        int prior = threshold_;
        this.threshold_ = sensor.Rpc.GetGadgetThreshold(Id);
        if (propagate && threshold_ != prior) {
            // Update corresponding gadgets on other sensors.
            if (Document != null) {
                if (sensor != SensorX)
                    SensorX.Rpc.SetGadgetThreshold(Id, threshold_);
                if (sensor != LocalSensor)
                    LocalSensor.Rpc.SetGadgetThreshold(Id, threshold_);
            }
            OnPropertyChanged("Threshold", DocumentRunMode.Edit, true);
        }
    }

    /// <summary>
    /// Pushes threshold, angle and nominal angle (both in radians) to one sensor. The meter slot is
    /// sent only when one is assigned.
    /// </summary>
    internal virtual void Download(Sensor sensor)
    {
        sensor.Rpc.SetGadgetThreshold(Id, threshold_);
        sensor.Rpc.SetDetectorAngle(Id, angle_.ToRadians());
        sensor.Rpc.SetDetectorNominalAngle(Id, nominalAngle_.ToRadians());
        if (posInSensorMeterTable_ != kInvalidSensorMeterTablePosition)
        {
            PositionOfSensorMeter positionStruct
                = new PositionOfSensorMeter(this);
            sensor.Rpc.SetPositionInSensorMeterTable(positionStruct);
        }
    }

    /// <summary>
    /// Fills the gadget from a sensor by writing the fields directly, so no setter sends values
    /// back and only a threshold change could raise an event, which RefreshThresholdFrom skips here
    /// because propagate is false.
    /// </summary>
    internal virtual void Upload(Sensor sensor)
    {
        RefreshThresholdFrom(sensor, false);
        PositionOfSensorMeter positionOfSensorMeter
           = sensor.Rpc.GetPositionInSensorMeterTable(Id);
        // The sensor's report flag and slot replace the local values as they are, without the
        // range check done by UpdatePosInSensorMeterTable.
        ReportMeterValues = positionOfSensorMeter.report;
        posInSensorMeterTable_ = positionOfSensorMeter.pos;

        angle_ = Angle.FromRadians(sensor.Rpc.GetDetectorAngle(Id));
        nominalAngle_ = Angle.FromRadians(sensor.Rpc.GetDetectorNominalAngle(Id));
    }

    #endregion

    #region Draw utility methods

    /// <summary>
    /// Draws a single-threshold meter: a 100-pixel bar just right of the tool's circle, filled up
    /// to AnalogOut, with a triangle marking Threshold. The fill below the threshold uses the fail
    /// colour and the part above it the pass colour; inverted swaps the two.
    /// </summary>
    internal void DrawThermometer(Display display, Graphics graphics, Vector2D centre, double radius, Transform2D transform,
                                  bool inverted, int imageHeight)
    {
      // The 100-pixel bar is centred vertically on the tool.
      int top = (int)centre.Y - 50;
      if(display.MeterIconAdjustEnabled)
      {
        // Keeps the bar inside the scaled image. With an image 480 pixels high at scale 1, top is
        // limited to 0..380.
        top = XMath.Clamp(top, 0, (int)(imageHeight * transform.Element00) - 100);
      }

      // Starts 8 pixels to the right of the circle's right edge.
      int left = (int)(centre.X + radius) + 8;

      // Moves fills half a pixel in when anti-aliasing is on and a whole pixel otherwise, measured
      // from the outline drawn at whole-pixel positions.
      float smoothingOffset = (SmoothingMode.HighQuality == graphics.SmoothingMode ||
                               SmoothingMode.AntiAlias == graphics.SmoothingMode)
                              ? 0.5f : 1;

      // Lower segment up to the threshold. With AnalogOut 50 and Threshold 70, height is
      // IRound(0.5*98) = 49 pixels, ending 2 pixels above the bar bottom.
      double analogOut = Math.Min(this.AnalogOut, Threshold) / 100.0;
      int height = XMath.IRound(analogOut * 98);
      graphics.FillRectangle(inverted ? PassBrush : FailBrush,
                             left + smoothingOffset, top + 100 - height - 2 + smoothingOffset,
                             6, height);

      // Upper segment from the threshold to the score. With AnalogOut 85 and Threshold 70, height2
      // = IRound(83.3) = 83, so the 14 pixels above the lower 69 are filled.
      if(this.AnalogOut > Threshold)
      {
        int height2 = XMath.IRound(this.AnalogOut * 98 / 100.0);
        graphics.FillRectangle(inverted ? FailBrush : PassBrush,
                               left + smoothingOffset, top + 100 - height2 - 2 + smoothingOffset,
                               6, height2 - height);
      }

      graphics.DrawRectangle(Pens.Black, left, top, 7, 99);

      left += 10;

      // Triangle tip at Threshold percent from the bottom (70 gives top+30), just right of the
      // bar, coloured by Pass.
      int position = top + 100 - XMath.IRound(Threshold/100.0 * 100);
      Point[] pts = 
        {
          new Point(left, position),
          new Point(left + 4, position - 4),
          new Point(left + 4, position + 4)
        };
      graphics.FillPolygon(Pass ? PassBrush : FailBrush, pts);
      graphics.DrawPolygon(Pens.Black, pts);
    }

    /// <summary>
    /// Draws a bar for two positions and a low/high tolerance band. Positions and thresholds share
    /// the 0–100 scale. index moves each extra bar 8 pixels right, so bars next to each other share
    /// an edge.
    /// </summary>
    internal static void DrawPosometer(Display display, Graphics graphics, Vector2D centre, double radius, Transform2D displayFromImage, int imageHeight, double position1, double position2,
                                       double thresholdLow, double thresholdHigh, int index, bool bubble, bool inverted, bool neutral, bool validData)
    {
      int barLeft = (int)(centre.X + radius + 8 + index * 8 - 1);
      int barTop = (int)centre.Y - 50;

      if(display.MeterIconAdjustEnabled)
      {
        double displayFromImageX = displayFromImage.Element00;

        barTop = XMath.Clamp(barTop, 0, (int)(imageHeight * displayFromImageX) - 100);
      }

      const int barWidth = 8;
      const int barHeight = 100;

      DrawPosometerBar(graphics, barLeft, barTop, barWidth, barHeight, position1, position2, thresholdLow, thresholdHigh, bubble, inverted, neutral, validData);
    }
    /// <summary>
    /// Draws the outline and tolerance arrows; the position marks are drawn only when validData is
    /// set. With bubble set, each position is a small square; otherwise the span between the two
    /// positions is filled. Equal positions always give one square.
    /// </summary>
    private static void DrawPosometerBar(Graphics graphics, int barLeft, int barTop, int barWidth, int barHeight, double position1, double position2,
                                         double thresholdLow, double thresholdHigh, bool bubble, bool inverted, bool neutral, bool validData)
    {
      const float barInnerRectOffset = 2;
      // Marker squares are 5 pixels wide and tall when barWidth is 8. innerRectTop reuses that
      // size as the margin at each end of the bar.
      float innerRectWidthHeight = barWidth - 2 * barInnerRectOffset + 1;
      float innerRectLeft = barLeft + barInnerRectOffset;
      float innerRectTop = innerRectWidthHeight;
      // Invalid data, or either position outside [thresholdLow, thresholdHigh], counts as out of
      // tolerance; values equal to a threshold are inside.
      bool outOfTolerance = (!validData || position1 < thresholdLow || position1 > thresholdHigh ||
        position2 < thresholdLow || position2 > thresholdHigh);

      // Pixels per percent inside the margins: (100 - 2*5)/100 = 0.9, so 0 maps to barTop+95 and
      // 100 to barTop+5.
      float barInnerRectAreaHeightForCalc = (barHeight - 2 * innerRectTop) / 100.0f;
      float barInnerRectPlacementTop = barTop  + innerRectTop;

      // Position 50 gives 0.9*50 + barTop + 5 = barTop+50; each square is then centred on that y.
      float inner1Top = barInnerRectAreaHeightForCalc * (100.0f - (float)position1) + barInnerRectPlacementTop;
      float inner2Top = barInnerRectAreaHeightForCalc * (100.0f - (float)position2) + barInnerRectPlacementTop;

      // Neutral overrides the colour. Otherwise inverted XOR outOfTolerance picks fail: a position
      // of 30 with band 40..60 is red unless inverted.
      Brush indicatorBrush = neutral ? NeutralBrush : (inverted ^ outOfTolerance) ? FailBrush : PassBrush;
      
      if (validData)
      {
          if (bubble || position1 == position2)
          {
              graphics.FillRectangle(indicatorBrush,
                                     innerRectLeft,
                                     inner1Top - innerRectTop / 2,
                                     innerRectWidthHeight,
                                     innerRectTop);
          }

          if ((bubble && position1 != position2))
          {
              graphics.FillRectangle(indicatorBrush,
                                     innerRectLeft,
                                     inner2Top - innerRectTop / 2,
                                     innerRectWidthHeight,
                                     innerRectTop);
          }
          // Fills from the higher mark to the lower one whichever order the two positions come in,
          // by swapping when the height comes out negative.
          if ((!bubble && position1 != position2))
          {
              float height = inner2Top - inner1Top;
              float minTop = inner1Top;
              if (height < 0)
              {
                  minTop = inner2Top;
                  height = -height;
              }
              graphics.FillRectangle(indicatorBrush,
                                     innerRectLeft,
                                     minTop,
                                     innerRectWidthHeight,
                                     height);
          }
      }

      graphics.DrawRectangle(Pens.Black, barLeft, barTop, barWidth, barHeight);

      int xCoord1 = (int)(barLeft + barInnerRectOffset);
      int xCoord2 = xCoord1 + 4;
      int xCoord3 = (int)(barLeft + barWidth - barInnerRectOffset);
      int xCoord4 = xCoord3 - 4;
      // Threshold arrows use the same 0.9 scale as the markers. The high arrow points left from
      // the right side of the bar, and the low arrow points right from the left side.
      int highThresholdYCoord = XMath.IRound(barInnerRectAreaHeightForCalc * (100 - thresholdHigh) + barInnerRectPlacementTop);
      int lowThresholdYCoord = XMath.IRound(barInnerRectAreaHeightForCalc * (100 - thresholdLow) + barInnerRectPlacementTop);
      Point[] upperPts =
        {
          new Point(xCoord4, highThresholdYCoord),
          new Point(xCoord3, highThresholdYCoord - 4),
          new Point(xCoord3, highThresholdYCoord + 4),
        };
      Point[] lowerPts =
        {
          new Point(xCoord2, lowThresholdYCoord),
          new Point(xCoord1, lowThresholdYCoord - 4),
          new Point(xCoord1, lowThresholdYCoord + 4),
        };

      graphics.FillPolygon(indicatorBrush, upperPts);
      graphics.DrawPolygon(Pens.Black, upperPts);

      graphics.FillPolygon(indicatorBrush, lowerPts);
      graphics.DrawPolygon(Pens.Black, lowerPts);
    }

    /// <summary>
    /// Draws a bar split into three bands by two thresholds. The part below thresholdLow and any
    /// part above thresholdHigh use the fail colour (pass if inverted). The band between them uses
    /// the pass colour only while the score stays at or below thresholdHigh.
    /// </summary>
    private static void DrawTolerometerBar(Graphics graphics, int x, int y, int barWidth, int barHeight, bool inverted,
      bool pass, int analogOut, int thresholdLow, int thresholdHigh, bool lowerIndicatorLeft, bool upperIndicatorLeft)
    {
        float _smoothingOffset = (SmoothingMode.HighQuality == graphics.SmoothingMode ||
                                SmoothingMode.AntiAlias == graphics.SmoothingMode)
                                ? 0.5f : 1;

        // Band up to thresholdLow: with analogOut 60 and thresholdLow 40 it is IRound(0.4*98) = 39
        // pixels.
        double analogOutValue = Math.Min(analogOut, thresholdLow) / 100.0;
        int analogOutLevel = XMath.IRound(analogOutValue * (barHeight - 2));
        graphics.FillRectangle(
          inverted ? PassBrush : FailBrush,
          x + _smoothingOffset, y + barHeight - analogOutLevel - 2 + _smoothingOffset,
          barWidth - 2, analogOutLevel);

        Brush _colorBrush;

        int thresholdLowLevel = 0;
        // Middle band up to the smaller of score and thresholdHigh: with 60 and 70 it reaches
        // IRound(0.6*98) = 59, so 20 pixels above the first band, in the pass colour.
        if (analogOut > thresholdLow)
        {
            analogOutValue = Math.Min(analogOut, thresholdHigh) / 100.0;
            thresholdLowLevel = XMath.IRound(analogOutValue * (barHeight - 2));
            if (analogOut > thresholdHigh)
            {
                _colorBrush = inverted ? PassBrush : FailBrush;
            }
            else
                _colorBrush = inverted ? FailBrush : PassBrush;

            graphics.FillRectangle(_colorBrush,
            x + _smoothingOffset, y + barHeight - thresholdLowLevel - 2 + _smoothingOffset,
            barWidth - 2, thresholdLowLevel - analogOutLevel);

        }

        // Only when the score passes thresholdHigh is a third band added; it is scaled by
        // barHeight rather than barHeight-2.
        if (analogOut > thresholdHigh)
        {
            int analogOutLevelFinal = XMath.IRound(analogOut * barHeight / 100.0);
            graphics.FillRectangle(inverted ? PassBrush : FailBrush,
                                   x + _smoothingOffset,
                                   y + barHeight - analogOutLevelFinal - 2 + _smoothingOffset,
                                   barWidth - 2,
                                   analogOutLevelFinal - thresholdLowLevel);
        }

        graphics.DrawRectangle(Pens.Black, x, y, barWidth - 1, barHeight - 1);

        int indicatorTipLeft = x;
        int indicatorDeltaLeft = indicatorTipLeft - 4;

        // Arrows on the left have their tip on the bar's left edge and open outward; arrows on the
        // right have their tip 2 pixels past the right edge.
        int indicatorTipRight = x + barWidth + 2;
        int indicatorDeltaRight = indicatorTipRight + 4;

        // Threshold arrow y is measured over the full bar height: thresholdLow 40 on a 100-pixel
        // bar gives y+60.
        int lowthresholdYCoord = y + barHeight - XMath.IRound((((double) (thresholdLow))/100) * barHeight);
        int highthresholdYCoord = y + barHeight -
                               XMath.IRound((((double) (thresholdHigh))/100)*barHeight);

        Point[] lowerPts =
        {
          new Point(lowerIndicatorLeft?indicatorTipLeft:indicatorTipRight, lowthresholdYCoord),
          new Point(lowerIndicatorLeft?indicatorDeltaLeft:indicatorDeltaRight, lowthresholdYCoord - 4),
          new Point(lowerIndicatorLeft?indicatorDeltaLeft:indicatorDeltaRight, lowthresholdYCoord + 4),
        };
        graphics.FillPolygon(pass ? PassBrush : FailBrush, lowerPts);
        graphics.DrawPolygon(Pens.Black, lowerPts);


        Point[] upperPts =
        {
          new Point(upperIndicatorLeft?indicatorTipLeft:indicatorTipRight, highthresholdYCoord),
          new Point(upperIndicatorLeft?indicatorDeltaLeft:indicatorDeltaRight, highthresholdYCoord - 4),
          new Point(upperIndicatorLeft?indicatorDeltaLeft:indicatorDeltaRight, highthresholdYCoord + 4),
        };
        graphics.FillPolygon(pass ? PassBrush : FailBrush, upperPts);
        graphics.DrawPolygon(Pens.Black, upperPts);
    }

    /// <summary>
    /// Draws two tolerance bars side by side for a tool with two measurements. Both bars colour
    /// their arrows by the combined result pass1 &amp;&amp; pass2.
    /// </summary>
    internal static void DrawDoubleTolerometer(Display display, Graphics graphics, Vector2D centre, double radius, Transform2D displayFromImage, 
        bool inverted1, bool pass1, int analogOut1, int thresholdLow1, int thresholdHigh1,
        bool inverted2, bool pass2, int analogOut2, int thresholdLow2, int thresholdHigh2,
        int imageHeight)
    {
        double displayFromImageX = displayFromImage.Element00;
        int top = (int)centre.Y - 50;

        if (display.MeterIconAdjustEnabled)
        {
            top = XMath.Clamp(top, 0, (int)(imageHeight * displayFromImageX) - 100);
        }

        int left1 = (int)(centre.X + radius) + 8;
        // The second bar starts 7 pixels later, so its left edge sits on the first bar's right
        // edge; the dashed line is drawn over that shared edge.
        int left2 = left1 + 8 - 1;

        const int barWidth = 8;
        const int barHeight = 100;

        // The first bar puts both arrows on its left side and the second bar puts them on its
        // right, so the arrows stay outside the pair.
        DrawTolerometerBar(graphics, left1, top, barWidth, barHeight, inverted1, pass1 && pass2, analogOut1, thresholdLow1, thresholdHigh1, true, true);
        DrawTolerometerBar(graphics, left2, top, barWidth, barHeight, inverted2, pass1 && pass2, analogOut2, thresholdLow2, thresholdHigh2, false, false);


        // Draw the dotted line separating the two tolerometers.
        using (Pen pen = new Pen(Color.DarkSlateGray))
        {
            pen.DashStyle = DashStyle.Dash;
            graphics.DrawLine(pen, left2, top, left2, top + barHeight - 1);
        }
    }



    /// <summary>
    /// Uses this gadget's Threshold as the lower bound and its Pass and AnalogOut for the bar; only
    /// the upper bound comes from the caller.
    /// </summary>
    internal void DrawTolerometer(Display display, Graphics graphics, Vector2D centre, double radius, Transform2D displayFromImage,
                                bool inverted, int thresholdHigh, int imageHeight)
    {
        DrawTolerometer(display, graphics, centre, radius, displayFromImage,
                        inverted, Pass, Threshold, thresholdHigh, AnalogOut,
                        imageHeight);
    }

    /// <summary>
    /// Same placement and clamping as the thermometer. The lower arrow goes on the bar's right and
    /// the upper one on its left.
    /// </summary>
    internal static void DrawTolerometer(Display display, Graphics graphics, Vector2D centre, double radius, Transform2D displayFromImage,
      bool inverted, bool pass, int thresholdLow, int thresholdHigh, int analogOut, int imageHeight)
    {
      double displayFromImageX = displayFromImage.Element00;
      int top = (int)centre.Y - 50;
      if(display.MeterIconAdjustEnabled)
      {
        top = XMath.Clamp(top, 0, (int)(imageHeight * displayFromImageX) - 100);
      }
     
      int left = (int)(centre.X + radius) + 8;

      DrawTolerometerBar(graphics, left, top, 8, 100, inverted, pass, analogOut,
        thresholdLow, thresholdHigh, false, true);

      left += 10;

      // Draws the lower-threshold arrow again, tip at left+10, in the same place as the one the
      // bar drew on its right.
      int position = top + 100 - XMath.IRound(thresholdLow / 100.0 * 100);
      Point[] pts1 =
            {
              new Point(left, position),
              new Point(left + 4, position - 4),
              new Point(left + 4, position + 4)
            };
      graphics.FillPolygon(pass ? PassBrush : FailBrush, pts1);
      graphics.DrawPolygon(Pens.Black, pts1);

      left -= 10;

      // Moves back to the bar's left edge and draws the upper-threshold arrow there, pointing
      // right toward the bar.
      position = top + 100 - XMath.IRound(thresholdHigh / 100.0 * 100);
      Point[] pts2 =
            {
              new Point(left, position),
              new Point(left - 4, position - 4),
              new Point(left - 4, position + 4)
            };
      graphics.FillPolygon(pass ? PassBrush : FailBrush, pts2);
      graphics.DrawPolygon(Pens.Black, pts2); 
    }
    #endregion

    #region Interactivity

    /// <summary>
    /// Pens and brushes are shared by every gadget and never disposed. Pens.Black is a system pen
    /// and cannot be changed.
    /// </summary>
    static Pen borderPen_ = Pens.Black;
    static Pen dashedBorderPen_ = InitializeDashedBorderPen();
    // Just to single point of change if this thing needs to be changed
    internal static readonly Color NeutralColor = Color.FromArgb(100, 118, 150);
    internal static readonly Color PassColor = Color.FromArgb(0, 255, 0);
    internal static readonly Color FailColor = Color.Red;
    internal static readonly Color SearchRegionColor = Color.Yellow;
    internal static readonly Color BorderColor = Color.Black;

    /// <summary>
    /// Each is built once from the colour constants, so changing a colour constant changes every
    /// gadget's drawing.
    /// </summary>
    static Pen passPen_ = new Pen(PassColor);
    static Pen failPen_ = new Pen(FailColor);
    static Pen searchRegionPen_ = new Pen(SearchRegionColor);

    static Brush neutralBrush_ = new SolidBrush(NeutralColor);
    static Brush passBrush_ = new SolidBrush(PassColor);
    static Brush failBrush_ = new SolidBrush(FailColor);
    static Brush searchRegionBrush_ = new SolidBrush(SearchRegionColor);
    static Brush borderBrush_ = new SolidBrush(BorderColor);

    /// <summary>
    /// Alpha 70 out of 255 gives fills the image still shows through; transparency_ is a const, so
    /// it has its value before these static initializers run.
    /// </summary>
    static Brush transparentPassBrush_ = new SolidBrush(Color.FromArgb(transparency_, PassColor));
    static Brush transparentFailBrush_ = new SolidBrush(Color.FromArgb(transparency_, FailColor));
    static Brush transparentSelectBrush_ = new SolidBrush(Color.FromArgb(transparency_, Color.Yellow));


    public static Pen BorderPen { get { return borderPen_; } }


    static Pen InitializeDashedBorderPen()
    {
      Pen pen = new Pen(Color.Black);

      pen.DashStyle = DashStyle.Dash;

      return pen;
    }
    public static Pen DashedBorderPen { get { return dashedBorderPen_; } }
    public static Pen PassPen { get { return passPen_; } }
    public static Pen FailPen { get { return failPen_; } }
    public static Pen SearchRegionPen { get { return searchRegionPen_; } }


    public static Brush NeutralBrush { get { return neutralBrush_; } }
    public static Brush PassBrush { get { return passBrush_; } }
    public static Brush FailBrush { get { return failBrush_; } }
    public static Brush SearchRegionBrush { get { return searchRegionBrush_; } }
    public static Brush BorderBrush { get { return borderBrush_; } }


    public static Brush TransparentPassBrush { get { return transparentPassBrush_; } }
    public static Brush TransparentFailBrush { get { return transparentFailBrush_; } }
    public static Brush TransparentSelectBrush { get { return transparentSelectBrush_; } }
    /// <summary>
    /// Called through IShape.Draw; hitInfo is whatever the display got from HitTest for this shape.
    /// </summary>
    protected abstract void Draw (Graphics graphics, Display display, object hitInfo);
    const int transparency_ = 70;

    internal const int AnnulusThickness = 2;

    /// <summary>
    /// Initialised to true. Subclasses may override it to refuse selection.
    /// </summary>
    public virtual bool CanSelect {
        get { return canSelect_; }
        set { canSelect_ = value; }
    }

    [NonSerialized]
    bool canSelect_ = true;

    [OnDeserialized]
    private void RestoreCanSelect(StreamingContext context)
    {
        canSelect_ = true;
    }

    /// <summary>
    /// Free slot for the display's selection details; this class only stores it.
    /// </summary>
    public virtual object SelectInfo
    {
        get { return selectInfo_; }
        set { selectInfo_ = value; }
    }
    object selectInfo_;

    
    /// <summary>
    /// Raises PropertyChanged only when the value actually changes, so setting the same value twice
    /// does not redraw twice.
    /// </summary>
    public virtual bool IsSelected
    {
      get { return isSelected_; }
      set 
      {
        if(isSelected_ != value)
        {
          isSelected_ = value;
          OnPropertyChanged("IsSelected"); 
        }
      }
    }

    /// <summary>
    /// Pose shown while the user drags, kept apart from the stored pose so a cancelled drag can be
    /// dropped.
    /// </summary>
    Size animatedSize_;
    protected Size AnimatedSize { get { return animatedSize_; } set { animatedSize_ = value; } }

    Vector2D animatedCenter_;
    protected Vector2D AnimatedCenter { get { return animatedCenter_; } set { animatedCenter_ = value; } }

    Angle animatedAngle_;
    protected Angle AnimatedAngle { get { return animatedAngle_; } set { animatedAngle_ = value; } }

    string animationString_;
    string animationStickyString_;
    /// <summary>
    /// Every set raises PropertyChanged, even when the text is unchanged.
    /// </summary>
    public string AnimationString
    {
        get { return animationString_;}
        set
        {
            animationString_ = value;
            OnPropertyChanged("AnimationString");
        }
    }
    /// <summary>
    /// Unlike AnimationString, setting this raises no event.
    /// </summary>
    public string AnimationStickyString
    {
        get { return animationStickyString_; }
        set
        {
            animationStickyString_ = value;
        }
    }

    /// <summary>
    /// Builds "(x;y;angle)(width;height)" from the animated values, for example centre 12.34,5 with
    /// 30 degrees and size 40 by 20 gives "(12.3;5.0;30)(40;20)". The angle is left out unless
    /// displayAngle is set, and the height is left out when displaySizeAsDiameter is set.
    /// </summary>
    protected void UpdateAnimationString(bool displayAngle, bool displaySizeAsDiameter)
    {
        string s = ";";
        string left = "(";
        string right = ")";
        string animString = left;
        // The "#.0" format writes no leading zero, so 0.25 becomes ".3". It uses the current UI
        // culture, so in some cultures the decimal separator is a comma, which the ';' separator
        // keeps apart from the numbers.
        animString += AnimatedCenter.X.ToString("#.0", CultureInfo.CurrentUICulture);
        animString = animString + s + AnimatedCenter.Y.ToString("#.0", CultureInfo.CurrentUICulture);
        if (displayAngle)
        {
            animString = animString + s + AnimatedAngle.ToDegrees().ToString("#0", CultureInfo.CurrentUICulture);
        }
        animString = animString + right;
        animString = animString + left + AnimatedSize.Width.ToString("#0", CultureInfo.CurrentUICulture);
        if(!displaySizeAsDiameter)
        {
            animString = animString + s + AnimatedSize.Height.ToString("#0", CultureInfo.CurrentUICulture);
        }
        animString = animString + right;

        AnimationString = animString;
    }

    #region IShape Side

    #region IShape Members

    /// <summary>
    /// Explicit IShape members only forward to protected members, so subclasses override the
    /// protected ones and the interface stays off Gadget's public surface.
    /// </summary>
    void IShape.Draw(Graphics graphics, Display display, object hitInfo)
    {
      Draw(graphics, display, hitInfo);
    }

    /// <summary>
    /// By default a gadget never asks for an extra redraw while hovered or dragged.
    /// </summary>
    protected virtual
    bool NeedRedraw(object hitInfo)
    {
      return false;
    }

    bool IShape.NeedRedraw(object hitInfo)
    {
      return NeedRedraw(hitInfo);
    }
    ShapeHitInfo IShape.HitTest(Vector2D point, Display display)
    {
      return HitTest(point, display);
    }

    Cursor IShape.Cursor(object hitInfo)
    {
      return Cursor(hitInfo);
    }

    Cursor IShape.Animate(Graphics graphics, Vector2D dragStart, Vector2D currentPosition, object hitInfo, Display display)
    {
      return Animate(graphics, dragStart, currentPosition, hitInfo, display);
    }

    void IShape.DragStop(Vector2D dragStart, Vector2D dragEnd, object hitInfo, Display display)
    {
      DragStop(dragStart, dragEnd, hitInfo, display);
    }

    void IShape.DragCancel()
    {
      DragCancel();
    }

    string IShape.GetToolTip(Display display)
    {
      return GetToolTip(display);
    }

    #endregion

    /// <summary>
    /// Hit testing, cursor choice and drag feedback each subclass must supply; the display calls
    /// them through IShape in that order during a drag, ending with DragStop or DragCancel.
    /// </summary>
    protected abstract ShapeHitInfo HitTest(Vector2D point, Display display);
    protected abstract Cursor Cursor(object hitInfo);
    protected abstract Cursor Animate(Graphics graphics, Vector2D dragStart, Vector2D currentPosition, object hitInfo, Display display);
    protected abstract void DragStop(Vector2D dragStart, Vector2D dragEnd, object hitInfo, Display display);
    protected abstract void DragCancel();
    protected abstract string GetToolTip(Display display);

    #endregion


    /// <returns>
    /// A string that should be appended to the tool tip to instruct the user about their
    /// options at the point/state of the placement state machine, or null. For example, 
    /// "Click and drag to draw a rectangular edge detector."
    /// </returns>
    public virtual string PlacementStart(Display display)
    {
      return null;
    }

    /// <summary>
    /// Placement hooks do nothing by default; tools that need several mouse steps override them.
    /// </summary>
    public virtual void PlacementMouseDown(Display display, MouseEventArgs e)
    {
    }


    public virtual void PlacementMouseMove(Display display, MouseEventArgs e)
    {
    }

    /// <returns>Whether the whole gadget placement is done, as opposed to just the first bit of setting up it's pose.</returns>
    public virtual bool PlacementMouseUp(Display display, MouseEventArgs e, Sensor simulator)
    {
        // By default placement ends on the first mouse-up. Returning false keeps the placement
        // going for more input.
        return true;
      }

      public virtual void PlacementCancel(Display display)
      {
      }
    #endregion
#region Rendering Primitives

    /// <summary>
    /// Draws two barb lines from pt to points at length along the angle direction and width/2 to
    /// either side, giving an open arrow head whose tip is at pt.
    /// </summary>
    internal static void DrawArrowHead(Graphics graphics, Pen pen, Vector2D pt, Angle angle, float width, float length)
    {
      Transform2D t = new Transform2D(angle, 1, pt);
      Vector2D p1 = t * (Vector2D)new Point(0, 0);
      Vector2D p2 = t * (Vector2D)new PointF(length, width / 2);
      Vector2D p3 = t * (Vector2D)new PointF(length, -width / 2);
      graphics.DrawLine(pen, (PointF)p1, (PointF)p2);
      graphics.DrawLine(pen, (PointF)p1, (PointF)p3);
    }

    /// <summary>
    /// Draws the line, then optional heads at either end whose barbs point back along the line.
    /// </summary>
    internal static void DrawLineWithArrowHeads(Graphics graphics, Pen pen, Vector2D pt1, Vector2D pt2, 
      bool drawArrowOnPt1, bool drawArrowOnPt2, float arrowWidth, float arrowLength)
    {
      graphics.DrawLine(pen, (PointF)pt1, (PointF)pt2);
      // Direction from pt1 to pt2, so heads at pt1 open toward pt2; the head at pt2 is turned 180
      // degrees so it opens back toward pt1.
      Angle pointAngle = (pt2 - pt1).Angle;
      if (drawArrowOnPt1)
        DrawArrowHead(graphics, pen, pt1, pointAngle, arrowWidth, arrowLength);
      if (drawArrowOnPt2)
        DrawArrowHead(graphics, pen, pt2, pointAngle + Angle.FromDegrees(180.0), arrowWidth, arrowLength);
        
    }
  #endregion
  }
}
