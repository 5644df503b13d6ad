/*
 * Drives the forms layer through its public members: a two-way binding between a spinner and a
 * track bar, range checks on text typed into the spinner, and a display that paints a gray image
 * with one shape and hit-tests the mouse against it. Spot and OneShape count draws and tooltip
 * requests so the assertions can see what the display did. TestDisplay opens the protected paint
 * and mouse handlers so they run without a shown window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cognex.Mathematics;
using Cognex.Utilities;
using Cognex.Windows.Forms;
using Xunit;

public class CognexFormsTests
{
    // Editors bind a spinner and a control or detector property both ways.
    [Fact]
    public void BindingControllerCarriesAValueBothWays()
    {
        using (var spinner = new CustomNumericUpDown { Maximum = 100 })
        using (var bar = new TrackBar { Maximum = 100, Value = 40 })
        using (var bindings = new BindingController())
        {
            // The bar already holds 40 when the binding is made, so the next assertion proves that
            // binding copies the bar's value into the spinner at once; the later steps check each
            // direction in turn.
            bindings.BindTwoWay(spinner, "Value", bar, "Value");
            Assert.Equal(40.0, spinner.Value);
            bar.Value = 30;
            Assert.Equal(30.0, spinner.Value);
            spinner.Value = 12;
            Assert.Equal(12, bar.Value);
        }
    }

    [Fact]
    public void NumberOutsideTheLimitsFailsValidation()
    {
        using (var spinner = new CustomNumericUpDown { Minimum = 0, Maximum = 10 })
        {
            // Typed into the spinner's edit box, as a user does.
            TextBox box = spinner.Controls.OfType<TextBox>().First();
            // ValidateNumber reads the edit box text, so each case sets the text directly: 5 lies
            // within 0 to 10, 11 is above Maximum, and "x" is not a number.
            box.Text = "5";
            Assert.True(spinner.ValidateNumber());
            box.Text = "11";
            Assert.False(spinner.ValidateNumber());
            box.Text = "x";
            Assert.False(spinner.ValidateNumber());
        }
    }

    /// <summary>
    /// A shape whose hit measure is its distance from At and whose tooltip request is logged in
    /// Hovered, so a test can tell which mouse positions reached it.
    /// </summary>
    class Spot : IShape
    {
        public Vector2D At;
        public int Draws;
        public List<Vector2D> Hovered = new List<Vector2D>();
        /// <summary>
        /// Paints a fixed 4 x 4 red square at device pixels 60 to 63 by 40 to 43 whatever the zoom,
        /// so the bitmap check can find it.
        /// </summary>
        public void Draw(Graphics g, Display display, object hitInfo) { Draws++; g.FillRectangle(Brushes.Red, 60, 40, 4, 4); }
        public bool NeedRedraw(object hitInfo) { return false; }
        public ShapeHitInfo HitTest(Vector2D point, Display display) { return new ShapeHitInfo((point - At).Length, this); }
        public Cursor Cursor(object hitInfo) { return Cursors.Hand; }
        public Cursor Animate(Graphics g, Vector2D start, Vector2D current, object hitInfo, Display display) { return null; }
        public void DragStop(Vector2D start, Vector2D end, object hitInfo, Display display) { }
        public void DragCancel() { }
        /// <summary>
        /// Each tooltip request appends At, so the count of Hovered entries is the count of
        /// requests.
        /// </summary>
        public string GetToolTip(Display display) { Hovered.Add(At); return "spot"; }
        public bool CanSelect { get { return true; } }
        public object SelectInfo { get; set; }
        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// The document yields the single Spot at image point (30, 10); ShapeCollectionChanged is never
    /// raised.
    /// </summary>
    class OneShape : IShapeDocument
    {
        public Spot Spot = new Spot { At = new Vector2D(30, 10) };
        public IEnumerable<IShape> Shapes { get { yield return Spot; } }
        public event EventHandler ShapeCollectionChanged;
    }

    class TestDisplay : Display
    {
        /// <summary>
        /// Paints the whole client rectangle onto a caller's Graphics, here a bitmap, instead of
        /// the screen.
        /// </summary>
        public void PaintOn(Graphics g) { OnPaint(new PaintEventArgs(g, ClientRectangle)); }
        public void MoveMouse(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, x, y, 0)); }
    }

    [Fact]
    public void DisplayPaintsTheImageAndHitTestsItsShape()
    {
        // A 20 x 10 image with every pixel 77, so any device pixel that falls on it must read as
        // opaque gray 77.
        byte[] gray = new byte[20 * 10];
        for (int i = 0; i < gray.Length; i++) gray[i] = 77;
        var doc = new OneShape();
        using (var display = new TestDisplay { Size = new Size(100, 60), Zoom = 2, BorderStyle = BorderStyle.None })
        using (var bitmap = new Bitmap(100, 60))
        {
            display.Image = new ImageWrapper(new GrayImage(new Size(20, 10), gray));
            display.Document = doc;
            using (Graphics g = Graphics.FromImage(bitmap))
                display.PaintOn(g);
            // Device pixel (20, 10) must lie on the zoomed image and show its gray.
            Assert.Equal(Color.FromArgb(77, 77, 77).ToArgb(), bitmap.GetPixel(20, 10).ToArgb());
            // (61, 41) lies inside the square that Spot.Draw paints, so red there shows that the
            // shape was drawn over the image.
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(61, 41).ToArgb());
            Assert.Equal(1, doc.Spot.Draws);

            // The far point gets no tooltip request and the point near Spot gets exactly one.
            display.MoveMouse(80, 50);
            Assert.Empty(doc.Spot.Hovered);
            display.MoveMouse(31, 11);
            Assert.Single(doc.Spot.Hovered);
        }
    }
}
