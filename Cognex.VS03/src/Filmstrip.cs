/*
 * Saves and loads frame collections as filmstrip files, with helpers that read and write 32-bit
 * integers and single bytes on a stream.
 */
using System;
using System.Text;

using System.Diagnostics;
using System.IO;

using Cognex.Utilities;
using Cognex.Windows.Forms;

namespace
Cognex.VS03 {

public class
Filmstrip
{
	/// <summary>
	/// Picks a type code from the frames: 2 if every frame is compressed in Part mode, 3 if every
	/// frame is uncompressed World at 376 by 240, and 4 otherwise. For example, an uncompressed
	/// World frame followed by a compressed Part frame gives 4, and an empty collection gives 2.
	/// </summary>
	public static void
	Save(string filename, FrameCollection frames)
	{
		bool	mounted = true;
		bool	uncompressed = true;

		foreach (Frame frame in frames) {
			if (frame.Image.RawImageType == ImageWrapperType.Compressed) {
				uncompressed = false;

				if (frame.Metadata.WindowMode != WindowModeType.Part) {
					mounted = false;

					break;
				}
			} else {
				mounted = false;

				if ((frame.Metadata.WindowMode == WindowModeType.World)
				 && (frame.Image.Size.Width == 376)
				 && (frame.Image.Size.Height == 240)) {
				} else {
					uncompressed = false;

					break;
				}
			}
		}

		int	imageType;

		if (mounted) {
			imageType = 2;
		} else if (uncompressed) {
			imageType = 3;
		} else {
			imageType = 4;
		}

		Save(filename, frames, imageType);
	}

	public static FrameCollection
	Load(string filename)
	{
		if (String.IsNullOrEmpty(filename)) {
			throw new ArgumentNullException();
		} else {
			return Load(File.OpenRead(filename));
		}
	}

	private static int
	ReadInt32(Stream fs)
	{
		byte[]	rgb = new byte[4];

		fs.Read(rgb, 0, rgb.Length);
		
		return BitConverter.ToInt32(rgb, 0);
	}

	private static void
	WriteInt32(Stream fs, int value)
	{
		Debug.Assert(4 == sizeof(int));

		byte[]	rgb = BitConverter.GetBytes(value);

		fs.Write(rgb, 0, rgb.Length);
	}

	private static byte
	ReadChar(Stream fs)
	{
		return (byte)fs.ReadByte();
	}
}
}
