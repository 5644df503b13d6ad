/*
 * Implements SensorStream over a Win32 device handle opened for exclusive overlapped I/O, using
 * the P/Invoke declarations nested in WatchdogKicker. BeginRead and BeginWrite pin the caller's
 * buffer and wrap it in a SensorStreamAsyncResult, whose event goes into the OVERLAPPED, then
 * start ReadFile or WriteFile. The thread pool later runs AsyncFSCallback, which stores the error
 * code and byte count, marks the result complete and calls the user's callback. EndOperation waits
 * for that, releases the pin and the event, and turns a non-zero error code into an exception. A
 * keep-alive deadline is turned on by the constructor, snoozed by each Begin call and turned off
 * by Close.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using System.Globalization;
using Microsoft.Win32.SafeHandles;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using NativeMethods = Cognex.VS03.WatchdogKicker.NativeMethods;
using NativeConstants = Cognex.VS03.WatchdogKicker.NativeConstants;

namespace Cognex.VS03
{
    public class UsbStream : SensorStream
    {
        /// <summary>
        /// Created once in the constructor and passed to every Pack and UnsafePack call, so every
        /// completion on this handle arrives in AsyncFSCallback.
        /// </summary>
        private IOCompletionCallback m_IOCompletionCallback;
        private SafeFileHandle m_hFile;
        private string m_sSensorPath;

        /// <summary>
        /// Reported through Expired. The constructor turns it on, each BeginRead and BeginWrite
        /// calls Snooze on it, and Close turns it off.
        /// </summary>
        private Deadline keepAlive_ = new Deadline(2500);

        /// <summary>
        /// Sends the RESET_PIPE control code once for each byte in pipes, with that single byte as
        /// input and no OVERLAPPED. The first failure throws IOException, and any later pipe is
        /// then not reset.
        /// </summary>
        public override unsafe void Reset()
        {
            byte[] pipes = { 1, 129 };
            byte length = 1;

            int readSize;
            bool result;

            foreach (byte pipe in pipes)
            {
                // Copied into a local so that its address can serve as the one-byte input buffer.
                byte parity = pipe;

                result = NativeMethods.DeviceIoControl(m_hFile,
                    (uint)CheckerUsbIoctl.IOCTL_USB1582_RESET_PIPE,
                    &parity, 
                    length,
                    null,
                    0,
                    &readSize,
                    (NativeOverlapped*)0);

                if (!result)
                {
                    int nResult = Marshal.GetLastWin32Error();
                    throw new IOException("Unable to reset Pipes. Error code: " + nResult.ToString(CultureInfo.CurrentUICulture));
                }
            }
        }

        public string Device
        {
            get { return m_sSensorPath; }
            // Assigning the current path does nothing. Any other value closes the handle and opens
            // the new path, and Open throws if that path cannot be opened, leaving no usable
            // handle.
            set
            {
                if (m_sSensorPath != value)
                {
                    Close();
                    Open(value);
                }
            }
        }

        public override bool Closed
        {
            get
            {
                // Becomes true only after Close; a handle whose open failed is invalid but not
                // closed.
                return m_hFile.IsClosed;
            }
        }

        public override int MaxBufferSize
        {
            get { return 4096; }
        }

        public override bool Expired
        {
            get { return keepAlive_.Expired; }
        }

        #region Construction, Destruction

        //----------------------------------------------------------------------------
        //----------------------------------------------------------------------------
        public unsafe UsbStream(string sensorPath)
        {
            // AsyncFSCallback will be called when an ASYNC read/write operation completes.
            m_IOCompletionCallback = new IOCompletionCallback(AsyncFSCallback);

            // If Open throws, the constructor ends there and the keep-alive is never turned on.
            Open(sensorPath);

            keepAlive_.On();
        }
        #endregion Construction, Destruction

        public override int PaddingSize(int msgSize)
        {
            // Pads messages to an even byte count: a size of 7 gives one padding byte, and 8 gives
            // none.
            return msgSize % 2;
        }

        public override int ReadBufferSize(int expectedMessageSize)
        {
            // The expected size is ignored, so every read buffer is the full 4096 bytes of
            // MaxBufferSize.
            return MaxBufferSize;
        }

        //----------------------------------------------------------------------------
        //----------------------------------------------------------------------------
        public void Open(string sensorPath)
        {
            // A handle that was closed or never opened passes this check, so Close followed by
            // Open works. Opening twice without Close throws.
            if ((m_hFile != null) && !m_hFile.IsInvalid && !m_hFile.IsClosed)
            {
                throw new IOException("Stream already opened.");
            }

            // Stored before CreateFile, so Device reports this path even when the open below
            // fails.
            m_sSensorPath = sensorPath;

            // Opens the existing file for reading and writing as overlapped. Attempts to share read or write access will fail
            m_hFile = NativeMethods.CreateFile(sensorPath, (NativeMethods.EFileAccess.GenericRead |
                                                       NativeMethods.EFileAccess.GenericWrite),
                                                       NativeMethods.EFileShare.None,
                                                       IntPtr.Zero,
                                                       NativeMethods.ECreationDisposition.OpenExisting,
                                                       NativeMethods.EFileAttributes.Overlapped,
                                                       IntPtr.Zero);

            // GetLastWin32Error is meaningful here because CreateFile is declared with
            // SetLastError = true.
            if (m_hFile.IsInvalid)
            {
                int nResult = Marshal.GetLastWin32Error();
                throw new FileNotFoundException("Unable to open " + sensorPath + "last error = " + nResult);
            }

            // Binding the handle to the ThreadPool indicates that the handle is for overlapped IO, specifically, that the handle was 
            // was opened with FILE_FLAG_OVERLAPPED. Binding the handle will cause the ThreadPool to perform an internal LINK to 
            // the handle, which creates an APC callback mechanism when any overlapped IO completes on the handle.
            ThreadPool.BindHandle(this.m_hFile);
        }

        //----------------------------------------------------------------------------
        //----------------------------------------------------------------------------
        public override void Close()
        {
            // Afterwards Closed is true, Device is null and Open may be called again.
            m_hFile.Close();
            m_sSensorPath = null;             
            keepAlive_.Off();
        }

        public override int ClearError()
        {
            // Always reports 0 and changes nothing.
            return 0;
        }

        /// <summary>
        /// Called only after ReadFile or WriteFile returned false. ERROR_IO_PENDING means the
        /// operation was queued and will finish through AsyncFSCallback, so the method returns
        /// normally. ERROR_BAD_COMMAND becomes EndOfStreamException, and every other code becomes
        /// an IOException carrying the code.
        /// </summary>
        static private void HandleError(string op)
        {
            int error = Marshal.GetLastWin32Error();

            if (error != NativeConstants.ERROR_IO_PENDING)
            {
                if (error == NativeConstants.ERROR_BAD_COMMAND)
                {
                    throw new EndOfStreamException(op + " failed with ERROR_BAD_COMMAND");
                }

                throw new IOException("Unable to initialize " + op + ". Error code: "
                                      + error.ToString(CultureInfo.CurrentUICulture));
            }
        }

        //----------------------------------------------------------------------------
        //----------------------------------------------------------------------------
        [SuppressUnmanagedCodeSecurity]
        public override unsafe IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            // The result returned here must later go to EndOperation with isRead true, which waits
            // for completion and releases the pinned buffer and event. Without that call the
            // buffer stays pinned.
            keepAlive_.Snooze();

            // Pin the buffer down (lock down the buffer in memory so that GC doesn't move it).
            GCHandle gchBuffer = GCHandle.Alloc(buffer, GCHandleType.Pinned);

            // From here on this result owns the pinned handle. Its Dispose frees the pin and
            // closes the event, either in the failure path below or in EndOperation.
            SensorStreamAsyncResult readFileAR = new SensorStreamAsyncResult(state, callback, true, gchBuffer);

            // Create an instance of Overlapped and set the OffsetLow and OffsetHigh to the read offset value
            Overlapped ov = new Overlapped(0, 0, readFileAR.AsyncWaitHandle.SafeWaitHandle.DangerousGetHandle(), readFileAR);

            NativeOverlapped* pOverlapped = ov.UnsafePack(this.m_IOCompletionCallback, null);

            // The native pointer starts offset bytes into the pinned array; for example, offset 16
            // makes the device fill from buffer[16] onward.
            byte* readPointer = (byte*)(IntPtr)(gchBuffer.AddrOfPinnedObject() + offset);

            uint numBytesRead;

            bool r = NativeMethods.ReadFile(m_hFile, readPointer, (uint)count, out numBytesRead, pOverlapped);

            // A true return only sets CompletedSynchronously. m_bCompleted and the byte count are
            // still filled in by AsyncFSCallback, and numBytesRead is not used.
            if (r)
            {
                readFileAR.m_bCompletedSynchronously = true;
            }
            else
            {
                try
                {
                    // Returns normally for ERROR_IO_PENDING. Any other error throws, and the catch
                    // then frees the packed OVERLAPPED, the pin and the event before rethrowing,
                    // because no completion will arrive to do it.
                    HandleError("BeginRead");
                }
                catch
                {
                    Overlapped.Free(pOverlapped);
                    readFileAR.Dispose();
                    throw;
                }
            }

            // Keeps this stream, and with it the handle, reachable until the native call has been
            // issued.
            GC.KeepAlive(this);

            return readFileAR;
        }

        //--------------------------------------------------------------------------------------
        //--------------------------------------------------------------------------------------
        [SuppressUnmanagedCodeSecurity]
        public override unsafe IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            // Follows the same sequence as BeginRead, with the result marked as a write. Here the
            // OVERLAPPED is packed with Pack, which also captures the caller's execution context
            // for the completion callback.
            keepAlive_.Snooze();

            // Pin the buffer down (lock down the buffer in memory so that GC doesn't move it).
            GCHandle gchBuffer = GCHandle.Alloc(buffer, GCHandleType.Pinned);

            SensorStreamAsyncResult writeFileAR = new SensorStreamAsyncResult(state, callback, false, gchBuffer);

            // Create an instance of Overlapped and set the OffsetLow and OffsetHigh to the write offset value
            Overlapped ov = new Overlapped(0, 0, writeFileAR.AsyncWaitHandle.SafeWaitHandle.DangerousGetHandle(), writeFileAR);

            NativeOverlapped* pOverlapped = ov.Pack(this.m_IOCompletionCallback, null);

            byte* pWriteBuffer = (byte*)(IntPtr)(gchBuffer.AddrOfPinnedObject() + offset);

            uint nNumBytesWritten = 0;

            bool r = NativeMethods.WriteFile(m_hFile, pWriteBuffer, (uint)count, out nNumBytesWritten, pOverlapped);

            if (r)
            {
                writeFileAR.m_bCompletedSynchronously = true;
            }
            else
            {
                try
                {
                    HandleError("BeginWrite");
                }
                catch
                {
                    Overlapped.Free(pOverlapped);
                    writeFileAR.Dispose();
                    throw;
                }
            }

            GC.KeepAlive(this);

            return writeFileAR;
        }

        /// <summary>
        /// Never returns normally, so a write wait in EndOperation that times out always ends in an
        /// IOException naming the operation.
        /// </summary>
        static bool CommRetry(bool isRead)
        {
            throw new IOException((isRead ? "Read" : "Write") + " operation timed out");
        }

        //----------------------------------------------------------------------------
        //----------------------------------------------------------------------------
        protected override int EndOperation(IAsyncResult asyncResult, bool isRead)
        {
            // The cast throws InvalidCastException for an IAsyncResult not created by this class's
            // Begin methods.
            SensorStreamAsyncResult ar = (SensorStreamAsyncResult)asyncResult;

            // Rejects a write result passed to a read end, and a read result passed to a write
            // end.
            if (ar.m_bIsRead != isRead)
            {
                // Throw an ArgumentException stating that an IAsyncResult from a call to BeginRead was never passed to EndRead.
                // Or an IAsyncResult from a call to BeginWrite was never passed to EndWrite.
                throw new IOException("Invalid parameter: IAsyncResult is not from a write");
            }

            if (ar.EndOperationCalled)
            {
                throw new IOException("End" + ((isRead) ? "Read" : "Write") + " called twice for the same operation.");
            }

            // Set before waiting, so a second End call for the same result throws instead of
            // waiting again.
            ar.m_bEndOperationCalled = true;

            // The OVERLAPPED event can be signalled before AsyncFSCallback has stored the results,
            // so the outer loop repeats until m_bCompleted is set. Reads wait without limit, but a
            // write not signalled within 2000 ms makes CommRetry throw.
            while (!ar.m_bCompleted)
            {
                while (!ar.AsyncWaitHandle.WaitOne(isRead ? Timeout.Infinite : 2000, false)
                       && CommRetry(isRead))
                {
                }
            }

            // Closes the event and unpins the buffer before the error check, so both are released
            // even when an exception follows.
            ar.Dispose();

            if (0 != ar.m_nErrorCode)
            {
                // Put the native error code on the end of this exception string so that we at least have it
                // for debugging.
                throw new EndOfStreamException("Operation finished with error code: " + ar.m_nErrorCode);
            }

            // The byte count reported by the completion, which can be smaller than the count
            // requested.
            return ar.m_nReadWritten;
        }

        //----------------------------------------------------------------------------
        //----------------------------------------------------------------------------
        public override void Flush()
        {
            NativeMethods.FlushFileBuffers(m_hFile.DangerousGetHandle());
        }

        //----------------------------------------------------------------------------
        //----------------------------------------------------------------------------
        public override void Cancel()
        {
            // CancelIo cancels only I/O that the calling thread started on this handle. A
            // cancelled operation still completes through AsyncFSCallback with a non-zero error
            // code, which EndOperation turns into EndOfStreamException.
            NativeMethods.CancelIo(m_hFile.DangerousGetHandle());
        }

        //----------------------------------------------------------------------------
        //----------------------------------------------------------------------------
        private unsafe void AsyncFSCallback(uint errorCode, uint numBytes, NativeOverlapped* pOverlapped)
        {
            // Unpack NativeOverlapped and retrieve the SensorStreamAsyncResult object.
            SensorStreamAsyncResult afsar = (SensorStreamAsyncResult)Overlapped.Unpack(pOverlapped).AsyncResult;

            // The results are stored and m_bCompleted is set before the user callback runs. A
            // callback that goes straight into EndOperation therefore finds the operation complete
            // and does not wait.
            afsar.m_nErrorCode = errorCode;
            afsar.m_nReadWritten = (int)numBytes;
            afsar.m_bCompleted = true;

            // Call the user-provided IO completion callback 
            if (afsar.Callback != null)
            {
                afsar.Callback(afsar);
            }

            // Freed only after the user callback returns. The SensorStreamAsyncResult itself is
            // released by EndOperation, not here.
            Overlapped.Free(pOverlapped);
        }

        //
        // Enumeration of all Checker5 USB device IOCTLs that can be used
        //
        private enum CheckerUsbIoctl : uint
        {
            /// <summary>
            /// Of these codes, only IOCTL_USB1582_RESET_PIPE is used, by Reset.
            /// </summary>
            IOCTL_USB1582_GET_CONFIG_DESCRIPTOR = 0x55006000,
            IOCTL_USB1582_RESET_DEVICE = 0x5500A004,
            IOCTL_USB1582_REENUMERATE_DEVICE = 0x5500A008,
            IOCTL_USB1582_WRITE_CONTROL_PIPE = 0x5500600C,
            IOCTL_USB1582_READ_CONTROL_PIPE = 0x5500A010,
            IOCTL_USB1582_RESET_PIPE = 0x5500A018,
        }

        #region SensorStreamAsyncResult Class
        //----------------------------------------------------------------------
        // Event:   SensorStreamAsyncResult
        // Purpose: This class provides an implementation of the IAsyncResult &  
        // IDisposable interface.
        //----------------------------------------------------------------------
        internal class SensorStreamAsyncResult : IAsyncResult, IDisposable   
        {
            /// <summary>
            /// Set by EndOperation before it waits, and checked there to reject a second End call
            /// for the same result.
            /// </summary>
            internal bool m_bEndOperationCalled = false;

            // Async result
            internal bool m_bIsRead;

            // Number of bytes read or written
            internal int m_nReadWritten;

            // IO completed successfully
            internal bool m_bCompleted = false;

            // Request is completed without an asynchronous IO operation
            internal bool m_bCompletedSynchronously = false;

            // Win32 error code for IO operation
            internal uint m_nErrorCode;

            // User state, either a FileStream, a WriteState, null or something totally different.
            private Object m_StateObject;
            private AsyncCallback m_Callback;

            // Used by Asynchronous Pinvoke.
            private System.Runtime.InteropServices.GCHandle m_gchBuffer;

            /// <summary>
            /// Starts unsignalled and is never set by managed code. Its handle is placed in the
            /// OVERLAPPED so that the finished native operation signals it.
            /// </summary>
            private ManualResetEvent m_WaitHandle = new ManualResetEvent(false);

            //----------------------------------------------------------------------------
            //----------------------------------------------------------------------------
            internal bool EndOperationCalled
            {
                get { return this.m_bEndOperationCalled; }
            }

            #region IAsyncResult interface
            //----------------------------------------------------------------------------
            //----------------------------------------------------------------------------
            public bool IsCompleted
            {
                get { return m_bCompleted; }
            }


            //----------------------------------------------------------------------------
            //----------------------------------------------------------------------------
            public bool CompletedSynchronously
            {
                get { return m_bCompletedSynchronously; }
            }


            //----------------------------------------------------------------------------
            //----------------------------------------------------------------------------
            public object AsyncState
            {
                get { return m_StateObject; }
            }


            //----------------------------------------------------------------------------
            //----------------------------------------------------------------------------
            public WaitHandle AsyncWaitHandle
            {
                get { return m_WaitHandle; }
            }


            //----------------------------------------------------------------------------
            //----------------------------------------------------------------------------
            public AsyncCallback Callback
            {
                get { return m_Callback; }
            }
            #endregion IAsyncResult interface

            //----------------------------------------------------------------------------
            //----------------------------------------------------------------------------
            public SensorStreamAsyncResult(Object stateObject, AsyncCallback callback, bool bIsRead, System.Runtime.InteropServices.GCHandle gchBuffer)
            {
                m_StateObject = stateObject;
                m_Callback = callback;
                m_bIsRead = bIsRead;
                m_gchBuffer = gchBuffer;
            }

            #region IDispose interface
            //----------------------------------------------------------------------------
            //----------------------------------------------------------------------------
            public void Dispose()
            {
                // In the shown paths this runs once per operation, from EndOperation or from the
                // failure path of BeginRead or BeginWrite. A second call would free the GCHandle
                // again, which throws InvalidOperationException.
                m_WaitHandle.Close();

                m_gchBuffer.Free();

                // Suppress finalize since their is no need for to be finalized.                
                GC.SuppressFinalize(this);
            }
            #endregion IDispose interface

        }
        #endregion SensorStreamAsyncResult Class
    }
}
