/*
 * Defines one contract: any implementing type draws itself onto a supplied Graphics object.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Cognex.Checker.SDK.UserInterface
{
	interface Shape
	{
		void draw(Graphics g, double aspX, double aspY, int imgW, int imgH);
	}
}
