/*
 * Builds an off-screen bitmap compatible with the target's device context and selects it into a
 * memory context. A Graphics over that context and the raw pixel pointer both draw into the same
 * bitmap. Render copies the full size to the target's top-left corner.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.InteropServices;

using Cognex.Utilities;

namespace Cognex.Windows.Forms
{
	// The .Dispose() method only involves native handles and thus
	// it is likely unsafe to call it concurrently with .Render()
	// or from a finalizer.
	internal class DirectBufferedGraphics : IDisposable
	{
		Graphics graphics_;
		Int32 bitCount_;
		IntPtr pixels_;
		IntPtr dib_;
		IntPtr dc_;
		Size size_;
		Bitmap bitmap_;

		public DirectBufferedGraphics(Graphics target, Size size)
		{
			size_ = size;
			if (typeof(BufferedGraphicsContext).GetMethod("CreateCompatibleDIB", BindingFlags.Instance | BindingFlags.NonPublic) == null)
			{
				// Where the runtime lacks that method (Mono), a managed bitmap stands in for the DIB;
				// it has no pixel pointer, so callers draw through Graphics.
				bitCount_ = 24;
				bitmap_ = new Bitmap(size.Width, size.Height, PixelFormat.Format24bppRgb);
				graphics_ = Graphics.FromImage(bitmap_);
				return;
			}
			IntPtr targetDC = target.GetHdc();
			using (new DisposableAction(() => target.ReleaseHdc(targetDC)))
			{
				using (BufferedGraphicsContext context = new BufferedGraphicsContext())
				{
					// The negative height requests a top-down bitmap, so the first row at Pixels
					// is the top row of the image; the last slot receives the pixel pointer.
					Object[] args = new Object[] { targetDC, IntPtr.Zero, size.Width, -size.Height, IntPtr.Zero };
					ParameterModifier modifier = new ParameterModifier(5);
					// Marks the fifth argument as by-reference so that reflection writes the
					// returned pixel pointer back into args[4].
					modifier[4] = true;
					ParameterModifier[] modifiers = new ParameterModifier[] { modifier };
					dib_ = (IntPtr)typeof(BufferedGraphicsContext).InvokeMember("CreateCompatibleDIB", BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.NonPublic, null, context, args, modifiers, null, null);
					pixels_ = (IntPtr)args[4];
				}
				dc_ = SafeNativeMethods.CreateCompatibleDC(targetDC);
			}
			SafeNativeMethods.SelectObject(dc_, dib_);
			SafeNativeMethods.BITMAPINFOHEADER bitmapInfo = new SafeNativeMethods.BITMAPINFOHEADER();
			bitmapInfo.biSize = (UInt32)Marshal.SizeOf(typeof(SafeNativeMethods.BITMAPINFOHEADER));
			// With a null buffer and zero scan lines, GetDIBits only fills the header, which
			// yields the bit depth without copying any pixels.
			SafeNativeMethods.GetDIBits(dc_, dib_, 0, 0, null, ref bitmapInfo, 0);
			bitCount_ = bitmapInfo.biBitCount;
			graphics_ = Graphics.FromHdc(dc_);
		}

		public Graphics Graphics
		{
			get { return graphics_; }
		}

		public void Render(Graphics target)
		{
			if (bitmap_ != null)
			{
				target.DrawImageUnscaled(bitmap_, 0, 0);
				return;
			}
			IntPtr targetDC = target.GetHdc();
			SafeNativeMethods.BitBlt(targetDC, 0, 0, size_.Width, size_.Height, dc_, 0, 0, SafeNativeMethods.TernaryRasterOperations.SRCCOPY);
			target.ReleaseHdcInternal(targetDC);
		}

		public Int32 BitCount
		{
			get { return bitCount_; }
		}

		public IntPtr Pixels
		{
			get { return pixels_; }
		}

		private void Dispose(Boolean disposing)
		{
			// On this path the Graphics is released before the device context it draws on is
			// deleted.
			if (disposing)
				graphics_.Dispose();
			if (bitmap_ != null)
			{
				if (disposing)
					bitmap_.Dispose();
				return;
			}
			SafeNativeMethods.DeleteDC(dc_);
			SafeNativeMethods.DeleteObject(dib_);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~DirectBufferedGraphics()
		{
			Dispose(false);
		}
	}
}
