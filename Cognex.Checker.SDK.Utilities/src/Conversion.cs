/*
 * Converts structures to and from byte arrays by marshaling, pinning each array so its address
 * stays fixed while Marshal reads or writes it.
 */
using System;
using System.Runtime.InteropServices;

namespace Cognex.Checker.SDK.Utilities
{
    public static class Conversion
    {
        /// <summary>
        /// structure to byte array conversion
        /// </summary>
        public static byte[] StructToBytes<T>(T obj)
        {
            // Uses the marshaled size, so the buffer exactly fits obj.
            byte[] bytes = new byte[Marshal.SizeOf(obj)];
            StructToBytes(obj, bytes, 0);
            return bytes;
        }

        /// <summary>
        /// The bytes array must hold Marshal.SizeOf(obj) bytes from offset onward.
        /// </summary>
        public static void StructToBytes<T>(T obj, byte[] bytes, int offset)
        {
            GCHandle hDataBlock = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            IntPtr pDataBlock = Marshal.UnsafeAddrOfPinnedArrayElement(bytes, offset);
            // Passing false means nothing already at the target is freed first.
            Marshal.StructureToPtr(obj, pDataBlock, false);
            hDataBlock.Free();
        }

        /// <summary>
        /// byte array to structure conversion
        /// </summary>
        public static T BytesToStruct<T>(byte[] bytes)
        {
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            // Reading starts at index 0, so bytes must hold at least the marshaled size of T.
            IntPtr rawDataPtr = Marshal.UnsafeAddrOfPinnedArrayElement(bytes, 0);
            T data = (T)Marshal.PtrToStructure(rawDataPtr,
                                                   typeof(T));
            handle.Free();

            return data;
        }
    }
}
