/*
 * Holds a few Win32 message codes and splits a message parameter into its 16-bit halves.
 */
using System;

namespace Cognex.Utilities
{
	/// <summary>
	/// Windows message constants and helpers for message parameters.
	/// </summary>
	internal class WindowsMessages
	{
		// Windows Messages
		public const int WM_CTLCOLORLISTBOX		= 0x0134;
		public const int WM_MOUSEMOVE			= 0x0200;
		public const int WM_MOUSELEAVE			= 0x02a3;

		// Utilities 
		public static int LoWord(IntPtr intPtr)
		{
			return (int)(intPtr.ToInt64()) & 0xffff;
		} 

		public static int HiWord (IntPtr intPtr) 
		{ 
			// The shift keeps the sign, so 0xFFFF0010 gives HiWord -1 and LoWord 16.
			return (int)(intPtr.ToInt64()) >> 16; 
		} 
	}
}
