/*
 * Lets a user place a grey-model part finder by dragging a rectangle on the display, then draws
 * its search region and model box and moves its model image to and from the sensor. Placement
 * creates the finder on the sensor, reads it back, asks for a search region around the read centre
 * and reads again. Download and Upload handle the base settings first and the model image second.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Cognex.Mathematics;
using Cognex.Utilities;
using Cognex.Windows.Forms;

namespace Cognex.VS03
{
	/// <summary>
	/// The part finder that matches a trained grey model image (sensor type "PartFinder").
	/// </summary>
	[Serializable]
	public class PartFinder : PartFinderGadget
	{
		public override bool PlacementMouseUp(Display display, MouseEventArgs e, Sensor simulator)
		{
			display.Paint -= OnDisplayPaint;
			display.Invalidate();
			// The drag's start and current points give the rectangle that becomes the model; the
			// paint handler is removed first so the rubber band stops being drawn.
			Rectangle modelRect = ComputeModelRectangle(Utility.CreateRectangle(selStart_, selNow_), display);
			Name = string.Format(CultureInfo.CurrentUICulture, NameRoot, 1);
			simulator.Rpc.CreatePartFinder(Name, "PartFinder");
			simulator.Rpc.ManualPlacePartFinder(modelRect, (GrayImage)display.Image);
			Upload(simulator);
			// The first Upload fills NominalCenter and Model from the sensor; the search region is
			// then computed around that centre, and the second Upload reads the new region back.
			simulator.Rpc.ComputeSearchRegion(NominalCenter, true);
			Upload(simulator);
			AnimatedSize = new Size(Model.Width, Model.Height);
			AnimatedCenter = NominalCenter;
			display.DragShape = this;
			UpdateAnimationString(false, false);
			SetupState = SetupStateValue.PlacementComplete;
			AnimationStickyString = AnimationString;
			return true;
		}

		public override Control CreateEditor(Display display, UndoBuffer<Document> undoBuffer)
		{
			return new PartFinderEditor(this, undoBuffer);
		}

		protected override void Draw(Graphics graphics, Display display, object hitInfo)
		{
			bool selected = display.SelectedShapes.Contains(this);
			Transform2D imageToDisplay = display.ImageToDisplay;
			// The search region is drawn unrotated at its own centre; the model box is drawn only
			// once a model exists, turned by Rotation about Location.
			SearchBox.DrawBox(graphics, new Box(SearchRegion.Width, SearchRegion.Height),
				imageToDisplay * new Transform2D(Angle.FromDegrees(0), 1, SearchRegionCentre), imageToDisplay, selected, Pass, false);
			if (model_ != null)
				SearchBox.DrawBox(graphics, new Box(model_.Width, model_.Height),
					imageToDisplay * new Transform2D(Angle.FromDegrees(Rotation), 1, Location), imageToDisplay, selected, Pass, false);
			RefreshAnimationString(display);
		}

		public override void DownloadRetrainable(Sensor sensor)
		{
			sensor.Rpc.SetPartFinderModelImage(new ImageWrapper(model_));
		}

		public override void UploadRetrainable(Sensor sensor)
		{
			model_ = (GrayImage)sensor.Rpc.GetPartFinderModelImage();
			OnPropertyChanged("Model");
		}

		internal override void Download(Sensor sensor)
		{
			base.Download(sensor);
			DownloadRetrainable(sensor);
		}

		internal override void Upload(Sensor sensor)
		{
			base.Upload(sensor);
			UploadRetrainable(sensor);
		}
	}
}
