using System;
using Cognex.Mathematics;
using System.Windows.Forms;
using Cognex.Windows.Forms;
using System.Drawing;

namespace Cognex.VS03
{
	/// <summary>
	/// Contains functionality to keep the image always visable when the box is moved
	/// </summary>
	[Serializable]
	public class BoxKicker
	{
        // Hold the box used for animation
        private Box animated_box_;
        /// <summary>
        /// Get/Set the idealized box which doesnt necessarily fit in the display
        /// </summary>
        public Box idealBox
        {
            get { return animated_box_.Clone(); }
            set { animated_box_ = value.Clone(); }
        }

        // Used to handle the first animation difference
        private bool first_animated_ = true;

        /// <summary>
        /// constructor
        /// </summary>
        public BoxKicker()
		{
			first_animated_ = true;
		}

        /// <summary>
        /// Make the next movement use the delta and not the ideal box
        /// </summary>
        public void Reset()
        {
            first_animated_ = true;
        }

        /// <summary>
        /// This method handles the clippping of the box fitted in the Display.
        /// </summary>
        /// <param name="display">the physical window</param>
        /// <param name="originalBox">Target box's idealized location</param>
        /// <param name="imageFromBox">Transform from idealized box space to displayable space</param>
        /// <param name="startPos">Baseline for the delta calc</param>
        /// <param name="endPos">End for the delta calc</param>
        /// <returns>the actual Box put on the display</returns>
        public Box ClipAndMoveBox(Display display, Box originalBox, Transform2D imageFromBox, Vector2D startPos, Vector2D endPos)
        {
            Size imageSize = display.Image.Size;
            
            Transform2D transBox = imageFromBox.Clone();
            transBox.Translation += (endPos - startPos);

            if (first_animated_)
            {
                animated_box_ = originalBox.Clone();
            }
            else
            {
                transBox *= new Transform2D(Angle.FromDegrees(0), 1.0,-(animated_box_.Centre - originalBox.Centre));
            }


            Box bnextBox = animated_box_.BoundingBox(transBox);

            //check if image fits in display
            Box thisBox = new Box(imageSize);

            if (first_animated_)
            {
                if ((thisBox.Width < bnextBox.Width) || (thisBox.Height < bnextBox.Height))
                {
                    animated_box_ = SearchBox.ClipAndMove(imageSize, animated_box_, transBox, 1);
                }
                else
                {
                    animated_box_.Centre = SearchBox.ClipCentre(imageSize, animated_box_, transBox, 1);
                }
            }
            else
            {
                //hold
                animated_box_.Centre = SearchBox.ClipCentre(imageSize, animated_box_, transBox, 1);
            }

            if (first_animated_)
            {
                first_animated_ = false;
            }
            return animated_box_.Clone();
        }
	}
}
