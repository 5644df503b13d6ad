/*
 * The shape contract that Display draws, hit-tests and drags, and the document that holds the
 * shapes; with the delegates that the forms code passes around.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Cognex.Mathematics;

namespace Cognex.Windows.Forms
{
    public delegate object Evaluator();

    public delegate void CancelDelegate();

    public interface IShape
    {
        void Draw(Graphics graphics, Display display, object hitInfo);
        bool NeedRedraw(object hitInfo);
        ShapeHitInfo HitTest(Vector2D point, Display display);
        Cursor Cursor(object hitInfo);
        Cursor Animate(Graphics graphics, Vector2D dragStart, Vector2D currentPosition, object hitInfo, Display display);
        void DragStop(Vector2D dragStart, Vector2D dragEnd, object hitInfo, Display display);
        void DragCancel();
        string GetToolTip(Display display);
        bool CanSelect { get; }
        object SelectInfo { get; set; }
        bool IsSelected { get; set; }
    }

    public interface IShapeDocument
    {
        IEnumerable<IShape> Shapes { get; }
        event EventHandler ShapeCollectionChanged;
    }
}
