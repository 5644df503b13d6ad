/*
 * Upscales 8-bit grayscale images with 12-bit fixed-point arithmetic, where 4096 stands for one
 * source pixel. computeUpsamplingConstants must run first, because it sets the step, the range of
 * blended output pixels and the start position, and it allocates the row buffer. compLineVals_
 * then reads those fields to build one output row from one source row.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Cognex.Utilities
{
	internal class ImageScaler
	{
		//--------------------------------MEMBERS--------------------------------

		int srcXSz_, srcYSz_; //source (unscaled) image size;
		int dstXSz_, dstYSz_; //destination (scaled) image size;

		uint xStep_, yStep_; //the 12-bit fixed point position increment per output pixel
		int x0_, x1_, y0_, y1_; //indexes of dest values to be computed from zero input by convolution
		uint xStartPos_, yStartPos_; //the fixed point position in the source array
			//before the first computed output pixel. Several lines of this start pos can be computed 
			//without reference to the original buffer.  This is where we start from.

		uint[,] linesArray_;  //intermediate array of 6 rows of horizontally interpolated values, one per destination column

		//------------------------------MEMBER FUNCTIONS-------------------------

		//Computes all of the internal values used for the upsample (scaling up) algorithm.
		private void computeUpsamplingConstants(Size srcSize, Size destSize)
		{
			//we are going to assume byte format and the source will have pixels 1 byte apart but
			//the rows will not be necessarily adjacent.
			srcXSz_ = (int)srcSize.Width;
			srcYSz_ = (int)srcSize.Height;
			dstXSz_ = (int)destSize.Width;
			dstYSz_ = (int)destSize.Height;

			//set up constants, starting positions, etc. 
			//Conceptually, the algorithm is to work from every destination pixel backwards to the source.
			//"step" below is the distance between pixels in the source, which is a non-integer
			//, which linearly becomes one pixel distance between pixels in the destination.
			//"x0" is the first destination pixel index which has a source during convolution as opposed to be just a
			//extension of the single intensity value.  x1 is the last index to do convolution on.

			xStep_ = (uint)((uint)((srcXSz_ << 12) + (dstXSz_ >> 1))/dstXSz_);
			yStep_ = (uint)((uint)((srcYSz_ << 12) + (dstYSz_ >> 1))/dstYSz_);

			// This is the stepped span minus the source width, in fixed point. Scaling 100 pixels
			// to 300 gives a step of 409750 / 300 = 1365, so this value is 409500 - 409600 = -100.
			int x0check = ((int)dstXSz_*(int)xStep_ - (srcXSz_<< 12));
			// This is the fixed-point position of output pixel zero, which centres the sampling
			// grid on the source. In the example it is 682 + 50 - 2048 = -1316.
			int bX = (((int)xStep_ >> 1) - (x0check >> 1) - 2048);
			x0_= minMultiple (xStep_, bX, 0);	//number of pixels that don't have neighbors
			// In the example x0_ is 1 and x1_ is 299, so only column 0 and columns from 299 on
			// repeat an edge value.
			x1_ = minMultiple (xStep_, bX, ((srcXSz_-1)<< 12));	//end of the pixels that have neighbors
			// In the example the start position is -1316 + 1365 = 49.
			xStartPos_ = (uint)(bX + x0_ * (int)xStep_);

			int y0check = ((int)dstYSz_*(int)yStep_ - (srcYSz_<< 12));
			int bY = (((int)yStep_ >> 1) - (y0check >> 1) - 2048);
			y0_= minMultiple (yStep_, bY, 0);	//number of pixels that don't have neighbors
			y1_ = minMultiple (yStep_, bY, ((srcYSz_-1)<< 12));	//end of the pixels that have neighbors
			yStartPos_ = (uint)(bY + y0_ * (int)yStep_);

			linesArray_ = new uint[6, dstXSz_];
		}

		/// <summary>
		/// line must hold dstXSz_ values, each a pixel value multiplied by 4096.
		/// </summary>
		unsafe private void compLineVals_(byte *srcRow, uint *line)
		{
			//In this function, we compute one horizontally interpolated line.  Each computed pixel blends
			//two neighboring source pixels with 12-bit fixed point weights.

			//a few pixels at left are by extension
			uint *pline = line;
			int x;
			uint val0 = ((uint)*srcRow)<<12;
			for (x = 0; x< x0_; x++)
				*pline++ = val0;

			 //main part of line has current computation
			uint pos = xStartPos_;
			for (; x <x1_; x++)
			{
				// The integer part picks the left source pixel, and the low 12 bits give the right
				// pixel's weight; the two weights always sum to 4096.
				uint byt = pos>>12;
				uint val1 = pos & 0xFFF;
				val0 = 0x1000 - val1;
				*pline++ = (val0*srcRow[byt]) + (val1*srcRow[byt+1]);
				pos += xStep_;
			}

			//handle the ending part of the line by extension again
			val0 = ((uint)srcRow[srcXSz_-1])<<12;
			for (; x < dstXSz_; x++)
				*pline++ = val0;
		}

		/// <summary>
		/// Scales a compact 8-bit gray image into a 32-bit BGRA destination.
		/// </summary>
		unsafe public void Scale(byte* gray, Size srcSize, byte* dst, Size dstSize)
		{
			ScaleRGB(gray, gray, gray, srcSize, dst, dstSize, 1, 1, 1);
		}

		/// <summary>
		/// Scales three compact 8-bit planes into a 32-bit BGRA destination, each channel
		/// multiplied by its gain and clamped at 255.
		/// </summary>
		unsafe public void ScaleRGB(byte* red, byte* green, byte* blue, Size srcSize, byte* dst, Size dstSize,
			double redGain, double greenGain, double blueGain)
		{
			computeUpsamplingConstants(srcSize, dstSize);
			byte*[] planes = { blue, green, red };
			double[] gains = { blueGain, greenGain, redGain };
			fixed (uint* lines = linesArray_)
			{
				for (int y = 0; y < dstYSz_; y++)
				{
					// Rows before y0_ and from y1_ on repeat the edge row, as compLineVals_ does
					// with columns.
					int row = y < y0_ ? 0 : srcYSz_ - 1;
					uint w = 0;
					if (y >= y0_ && y < y1_)
					{
						uint pos = yStartPos_ + (uint)(y - y0_) * yStep_;
						row = (int)(pos >> 12);
						w = pos & 0xFFF;
					}
					int next = Math.Min(row + 1, srcYSz_ - 1);
					byte* d = dst + y * dstXSz_ * 4;
					for (int c = 0; c < 3; c++)
					{
						uint* l0 = lines + 2 * c * dstXSz_;
						uint* l1 = l0 + dstXSz_;
						compLineVals_(planes[c] + row * srcXSz_, l0);
						compLineVals_(planes[c] + next * srcXSz_, l1);
						for (int x = 0; x < dstXSz_; x++)
							d[x * 4 + c] = (byte)Math.Min(255.0, ((ulong)l0[x] * (0x1000 - w) + (ulong)l1[x] * w) / 16777216.0 * gains[c]);
					}
					for (int x = 0; x < dstXSz_; x++)
						d[x * 4 + 3] = 255;
				}
			}
		}

		/// <summary>
		/// Adding a - 1 before dividing rounds the quotient up when c - b is positive. In the
		/// example, (0 + 1316 + 1364) / 1365 gives 1.
		/// </summary>
		private static int minMultiple (uint a, int b, int c)
		{
			//return the smallest integer N such that a*n + b >= c
			return ((c - b + (int)a - 1)/(int)a);
		}
	}
}
