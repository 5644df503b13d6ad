/*
 * Keeps a watchdog device fed from a timer while checking that the UI thread is still responsive,
 * using a single lazily created instance that opens the device. StartWatchDogOnSensorView sends an
 * enable request with the short timeout, then starts a thread-pool timer whose KickWatchdog sends
 * a kick about every half timeout. StopWatchDogOnSensorView sends the enable request with timeout
 * 0 and stops the timer. Once StartUIThreadCheckIn has run, kicks are withheld whenever the UI
 * thread has not called CheckInUIThread within the current UI timeout. Failures are written to the
 * event log instead of thrown.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;

namespace Cognex.VS03
{
    public class WatchdogKicker
    {
        //
        // Constants from watchdog.h
        //

        private const uint FILE_DEVICE_WATCHDOG = 0x9c40;
        private const uint WATCHDOG_FUNCTION_ENABLE = 0x900;
        private const uint WATCHDOG_FUNCTION_KICK = 0x910;
        private const int FILE_READ_DATA = (0x0001);
        private const uint METHOD_OUT_DIRECT = 2;

        /// <summary>The kernel32 calls that drive the watchdog device and UsbStream's USB device.</summary>
        internal static unsafe class NativeMethods
        {
            [Flags] public enum EFileAccess : uint { GenericRead = 0x80000000, GenericWrite = 0x40000000 }
            [Flags] public enum EFileShare : uint { None = 0, Read = 1, Write = 2 }
            public enum ECreationDisposition : uint { OpenExisting = 3 }
            [Flags] public enum EFileAttributes : uint { Overlapped = 0x40000000 }

            [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
            public static extern Microsoft.Win32.SafeHandles.SafeFileHandle CreateFile(string fileName, EFileAccess access,
                EFileShare share, IntPtr security, ECreationDisposition disposition, EFileAttributes attributes, IntPtr template);

            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern bool DeviceIoControl(Microsoft.Win32.SafeHandles.SafeFileHandle device, uint ioControlCode,
                byte* inBuffer, int inSize, byte* outBuffer, int outSize, int* bytesReturned, NativeOverlapped* overlapped);

            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern bool ReadFile(Microsoft.Win32.SafeHandles.SafeFileHandle file, byte* buffer, uint count,
                out uint bytesRead, NativeOverlapped* overlapped);

            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern bool WriteFile(Microsoft.Win32.SafeHandles.SafeFileHandle file, byte* buffer, uint count,
                out uint bytesWritten, NativeOverlapped* overlapped);

            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern bool FlushFileBuffers(IntPtr file);

            [DllImport("kernel32.dll", SetLastError = true)]
            public static extern bool CancelIo(IntPtr file);

            /// <summary>
            /// Builds an I/O control code by shifting the device type left 16, the access left 14
            /// and the function left 2, then OR-ing in the method. For example, type 1, function 2,
            /// method 3 and access 0 give 65536 + 8 + 3 = 65547.
            /// </summary>
            public static uint CTL_CODE(uint deviceType, uint function, uint method, int access)
            {
                return (deviceType << 16) | ((uint)access << 14) | (function << 2) | method;
            }
        }

        /// <summary>The Win32 error codes that UsbStream tells apart.</summary>
        internal static class NativeConstants
        {
            public const int ERROR_BAD_COMMAND = 22;
            public const int ERROR_IO_PENDING = 997;
        }

        private readonly string watchdogPath_ = "\\\\.\\vortexwd";

        private readonly int kickInterval_;
        private System.Threading.Timer kickerTimer_;

        private Microsoft.Win32.SafeHandles.SafeFileHandle driverFileHandle_;
        private System.Diagnostics.Stopwatch uiThreadCheckInStopWatch_;
        private uint uiThreadTimeOut_;
        private bool uiThreadCheckIn_;

        /// <summary>
        /// uiThreadCheckInLock_ guards the check-in flag and stopwatch, which the UI thread and the
        /// timer callback share. kickerTimeLock_ guards the creation and disposal of kickerTimer_.
        /// </summary>
        private object uiThreadCheckInLock_;
        private object kickerTimeLock_;

        private static Object syncRoot_ = new Object();
        private static volatile WatchdogKicker instance_;

        /// <summary>
        /// Double-checked locking: the volatile field lets later callers skip the lock, and the
        /// second null test inside the lock stops two threads that both saw null from creating two
        /// instances.
        /// </summary>
        public static WatchdogKicker Instance
        {
            get
            {
                if (instance_ == null)
                {
                    lock (syncRoot_)
                    {
                        if (instance_ == null)
                            instance_ = new WatchdogKicker();
                    }
                }
                return instance_;
            }
        }

        private WatchdogKicker()
        {
            uiThreadCheckInLock_ = new Object();
            kickerTimeLock_ = new Object();

            kickInterval_ = CalcKickInterval();

            // Opened with shared read and write access and no overlapped flag, unlike UsbStream's
            // exclusive overlapped open. The DeviceIoControl calls below pass no OVERLAPPED.
            driverFileHandle_ = NativeMethods.CreateFile(watchdogPath_,
                                                        NativeMethods.EFileAccess.GenericRead | NativeMethods.EFileAccess.GenericWrite,
                                                        NativeMethods.EFileShare.Read | NativeMethods.EFileShare.Write,
                                                        IntPtr.Zero,
                                                        NativeMethods.ECreationDisposition.OpenExisting,
                                                        (NativeMethods.EFileAttributes)0,
                                                        IntPtr.Zero);

            SetShortUIThreadTimeOut();

            // An invalid handle is only logged, and the instance is still created. Later
            // DeviceIoControl calls on that handle return false and are logged in turn.
            if (driverFileHandle_.IsInvalid)
            {
                LogError("Watchdog device open failed: " + Marshal.GetLastWin32Error());
            }
        }

        ~WatchdogKicker()
        {
            if (driverFileHandle_ != null)
            {
                driverFileHandle_.Close();
            }
        }

        /// <summary>
        /// Turns ShortWatchdogTimeout, in seconds, into a kick period in milliseconds at half the
        /// timeout, with a floor of one second. For example, 10 gives 5000, 7 gives 3000 by integer
        /// division, and 0 or 1 gives 1000.
        /// </summary>
        public int CalcKickInterval()
        {
            return Math.Max((int)Properties.Settings.Default.ShortWatchdogTimeout / 2, 1) * 1000;
        }

        public void StartKicking()
        {
            lock (kickerTimeLock_)
            {
                // A timer that is already running is left as it is, so repeated calls neither add
                // timers nor change the period.
                if (kickerTimer_ == null)
                {
                    // A due time of 0 sends the first kick right away on a thread-pool thread.
                    // Later kicks follow every CalcKickInterval milliseconds, read fresh from the
                    // settings at this point.
                    kickerTimer_ = new System.Threading.Timer(
                        new TimerCallback(KickWatchdog), null,
                        0, CalcKickInterval());
                }
            }
        }

        public void StopKicking()
        {
            lock (kickerTimeLock_)
            {
                if (kickerTimer_ == null)
                {
                    return;
                }

                // Dispose does not wait for a KickWatchdog call already in progress, so one more
                // kick may be sent after this returns.
                kickerTimer_.Dispose();
                kickerTimer_ = null;
            }
        }

        public unsafe void StopWatchDogOnSensorView()
        {
            int bytesReturned;

            // Set timeout = 0
            UInt32 timeout = 0;

            // Uses the enable function code with a 4-byte timeout of 0 as input. The timer is
            // stopped only if the device accepts the request, so after a failure kicking
            // continues.
            uint ioctlActual = NativeMethods.CTL_CODE(FILE_DEVICE_WATCHDOG,
                                                      WATCHDOG_FUNCTION_ENABLE,
                                                      METHOD_OUT_DIRECT,
                                                      FILE_READ_DATA);

            bool result = NativeMethods.DeviceIoControl(driverFileHandle_,
                                                        ioctlActual,
                                                        (byte*)&timeout,
                                                        sizeof(UInt32),
                                                        null,
                                                        0,
                                                        &bytesReturned,
                                                        (NativeOverlapped*)0);
            if (!result)
            {
                LogError("Watchdog disabling failed: " + Marshal.GetLastWin32Error());
                return;
            }

            StopKicking();
        }

        public unsafe void StartWatchDogOnSensorView()
        {
            int bytesReturned;

            // Set timeout 
            UInt32 timeout = Properties.Settings.Default.ShortWatchdogTimeout;

            // The short timeout is sent as a 4-byte value. Kicking starts only after the device
            // accepts it; on failure the method returns without starting the timer.
            uint ioctlActual = NativeMethods.CTL_CODE(FILE_DEVICE_WATCHDOG,
                                                      WATCHDOG_FUNCTION_ENABLE,
                                                      METHOD_OUT_DIRECT,
                                                      FILE_READ_DATA);

            bool result = NativeMethods.DeviceIoControl(driverFileHandle_,
                                                        ioctlActual,
                                                        (byte*)&timeout,
                                                        sizeof(UInt32),
                                                        null,
                                                        0,
                                                        &bytesReturned,
                                                        (NativeOverlapped*)0);
            if (!result)
            {
                LogError("Watchdog enabling failed: " + Marshal.GetLastWin32Error());
                return;
            }

            StartKicking();
        }

        /// <summary>
        /// Re-sends the enable request with the current short timeout, which also starts a timer if
        /// none exists. An existing timer is then rescheduled to kick at once and then at the newly
        /// calculated interval.
        /// </summary>
        public void UpdateWatchdogTimoutOnSensorView()
        {
            StartWatchDogOnSensorView();

            lock (kickerTimeLock_)
            {
                if (kickerTimer_ != null)
                {
                    kickerTimer_.Change(0, CalcKickInterval());
                }
            }
        }

        /// <summary>
        /// Turns the UI check on. Until this runs, KickWatchdog ignores the UI thread, and the
        /// stopwatch does not yet exist.
        /// </summary>
        public void StartUIThreadCheckIn()
        {
            lock (uiThreadCheckInLock_)
            {
                uiThreadCheckIn_ = true;
                uiThreadCheckInStopWatch_ = new System.Diagnostics.Stopwatch();
                uiThreadCheckInStopWatch_.Start();
            }
        }

        /// <summary>
        /// Restarts the elapsed time from zero. StartUIThreadCheckIn must have run first, because
        /// the stopwatch is created there.
        /// </summary>
        public void CheckInUIThread()
        {
            lock (uiThreadCheckInLock_)
            {
                uiThreadCheckInStopWatch_.Reset();
                uiThreadCheckInStopWatch_.Start();
            }
        }

        /// <summary>
        /// Sets the UI timeout, in seconds, that KickWatchdog compares against. The constructor
        /// starts with this short value, and SetLongUIThreadTimeOut switches to
        /// LongWatchdogTimeout.
        /// </summary>
        public void SetShortUIThreadTimeOut()
        {
            uiThreadTimeOut_ = Properties.Settings.Default.ShortWatchdogTimeout;
        }

        public void SetLongUIThreadTimeOut()
        {
            uiThreadTimeOut_ = Properties.Settings.Default.LongWatchdogTimeout;
        }

        private unsafe void KickWatchdog(Object state)
        {
            int bytesReturned;

            lock (uiThreadCheckInLock_)
            {
                // Elapsed time is truncated to whole seconds before the strict comparison: with a
                // timeout of 10, 10999 ms still kicks and 11000 ms skips the kick. The && keeps
                // the stopwatch from being read before StartUIThreadCheckIn creates it.
                if (uiThreadCheckIn_ && (uint)(uiThreadCheckInStopWatch_.ElapsedMilliseconds/1000) > uiThreadTimeOut_)
                {
                    return;
                }
            }

            uint ioctlActual = NativeMethods.CTL_CODE(FILE_DEVICE_WATCHDOG,
                                                      WATCHDOG_FUNCTION_KICK,
                                                      METHOD_OUT_DIRECT,
                                                      FILE_READ_DATA);

            // The kick carries no input or output data; only the control code is sent.
            bool result = NativeMethods.DeviceIoControl(driverFileHandle_,
                                                        ioctlActual,
                                                        null,
                                                        0,
                                                        null,
                                                        0,
                                                        &bytesReturned,
                                                        (NativeOverlapped*)0);

            if (!result)
            {
                // A failed kick is only logged, and the timer keeps firing.
                LogError("Watchdog kick failed: " + Marshal.GetLastWin32Error());
            }
        }

        /// <summary>
        /// Writes an error entry to the Application event log under a fixed source name, creating
        /// the source on first use. Creating a source usually needs administrative rights, so any
        /// failure goes to debug output instead of propagating.
        /// </summary>
        private void LogError(string message)
        {
            try
            {
                if (!System.Diagnostics.EventLog.SourceExists("CheckMate"))
                {
                    System.Diagnostics.EventLog.CreateEventSource("CheckMate", "Application");
                }

                System.Diagnostics.EventLog.WriteEntry("CheckMate",
                                                       message,
                                                       System.Diagnostics.EventLogEntryType.Error);
            }
            catch (System.Exception e)
            {
                System.Diagnostics.Debug.WriteLine("Unable to write to event log: " + e.Message);
            }
        }
    }
}
