/*
 * Keeps one hidden message window for each device-interface class GUID and device path prefix. The
 * window is registered for Windows device-change notifications and holds a lower-cased list of
 * matching device paths that are present. Callers get instances only through Only, which caches
 * them in a static table keyed by the GUID text plus the prefix. Construction creates the window,
 * registers for notification and fills the list by enumerating present interfaces through
 * SetupAPI. WndProc then updates the list on arrival and removal messages and raises DeviceArrived
 * or DeviceRemoved, while ResetHandles recreates every cached window and its registration.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

#endregion

namespace Cognex.Utilities
{
    #region Event Args

    /// <summary>
    /// PlugAndPlayDeviceEventArgs provides the connecting or disconnecting device name.
    /// </summary>
    public class PlugAndPlayDeviceEventArgs : EventArgs
    {
        /// <summary>The event device name string.</summary>
        private string deviceName_;
        
        /// <summary>Constructs a PlugAndPlayDeviceEventArgs event argument.</summary>
        /// <param name="deviceName">Device name string passed through.</param>
        public PlugAndPlayDeviceEventArgs(string deviceName)
        {
            // No check is made, so a null name is stored as given.
            deviceName_ = deviceName;
        }
        
        /// <summary>Gets a string for the device name.</summary>
        public string DeviceName
        {
            get { return deviceName_; }
        }
    }
    #endregion

    /// <summary>
    /// PlugAndPlayManager provides Windows Plug and Play support for
    /// class devices.  It will maintain a list of the device names
    /// of any class that has an GUID and DeviceNamePrefix.  When a
    /// device is plugged in or unplugged then events are fired that
    /// let a program know which device arrived or was removed.
    /// </summary>
    public sealed class PlugAndPlayManager : NativeWindow, IDisposable
    {
        #region public trace switch

        /// <summary>The TraceSwitch for PlugAndPlayManager.</summary>
        private static TraceSwitch pnpTraceSwitch_ =
            new TraceSwitch("PnpTraceSwitch", "PnP Tracing");
        
        /// <summary>Returns the TraceSwitch for PlugAndPlayManager.</summary>
        public static TraceSwitch PnpTraceSwitch
        {
            // All trace output in this class is written only when this switch is set to Verbose.
            // The switch's level comes from the application's diagnostics configuration under the
            // name PnpTraceSwitch.
            get {return pnpTraceSwitch_;}
        }

        #endregion public trace switch

        #region private fields
        
        /// <summary>A list of PlugAndPlayManagers known to this process.</summary>
        private static Hashtable managers_ = new Hashtable();

        /// <summary>The collection of devices connected to the host.</summary>
        private StringCollection devices_ = new StringCollection();

        /// <summary>Flag to determine if we've disposed the object yet.</summary>
        private bool disposed_ = false;
        
        #endregion
        
        #region private methods

        /// <summary>
        /// Setup (or reset) the window handle that catches messages
        /// for this PlugAndPlay manager instance.
        /// </summary>
        /// <remarks>This could cause the existing handle to become
        /// invalid, if one exists.
        /// </remarks>
        private void SetupHandle()
        {
            // Device notification is Windows only; elsewhere no device is listed.
            if (!Utility.IsWindows)
                return;
            // If we already have a handle, destroy it and
            // release the notification.
            if (Handle != IntPtr.Zero)
            {
                // Releases resources referenced by device notification handle.
                SafeNativeMethods.UnregisterDeviceNotification(
                    registerNotificationHandle_);
                // The handle is zero on the first call from the constructor, so this branch runs
                // only when ResetHandles rebuilds the window. The old registration refers to the
                // old window, which is why it is released before that window is destroyed.
                DestroyHandle();
            }

            // Create a new handle.
            CreateHandle(new CreateParams());

            // Set up the notification structure.
            NativeMethods.DEV_BROADCAST_DEVICEINTERFACE notificationFilter =
                new NativeMethods.DEV_BROADCAST_DEVICEINTERFACE();
            // Windows reads dbcc_size to learn the structure's layout, so it must hold the
            // marshalled size of the structure.
            notificationFilter.dbcc_size =
                Marshal.SizeOf(typeof(NativeMethods.DEV_BROADCAST_DEVICEINTERFACE));
            // Choosing the device-interface type makes Windows filter notifications by
            // dbcc_classguid.
            notificationFilter.dbcc_devicetype =
                NativeMethods.DBT_DEVTYP_DEVICEINTERFACE;
            // guid_ must already be set when this runs, which is why the constructor assigns it
            // before calling SetupHandle. The 0 flag passed to RegisterDeviceNotification marks
            // the recipient as a window handle, so notifications arrive as WM_DEVICECHANGE in
            // WndProc.
            notificationFilter.dbcc_classguid = guid_;

            // Register for notification of device arrivals and removals.
            registerNotificationHandle_ =
                SafeNativeMethods.RegisterDeviceNotification(Handle,
                    ref notificationFilter, 0);
        }

        #endregion

        #region private constructors
        
        /// <summary>Create a PnP manager for a particular device class.</summary>
        /// <param name="guid">GUID for the class.</param>
        /// <param name="deviceNamePrefix">A string that's compared
        /// to the arrival of the devices in that class. Only 
        /// devices that match are tracked.</param>
        private PlugAndPlayManager(Guid guid,
            string deviceNamePrefix)
        {
            // Report.
            if (PnpTraceSwitch.TraceVerbose)
            {
                Trace.WriteLine(
                    string.Format(CultureInfo.InvariantCulture,
                    "PlugAndPlayManager: Register PnP for {0}:{1}",
                    guid, deviceNamePrefix));
            }

            // Copy parameters.
            guid_ = guid;
            // Device paths are lower-cased with the same invariant rule, so the StartsWith tests
            // match regardless of case. A null prefix throws at this point.
            deviceNamePrefix_ = deviceNamePrefix.ToLowerInvariant();

            // Set up the window handle.
            SetupHandle();
            if (!Utility.IsWindows)
            {
                disposed_ = true;
                return;
            }
            
            // Enumerate through list of existing devices.
            IntPtr deviceInfoSet = SafeNativeMethods.SetupDiGetClassDevs(ref guid_,
                IntPtr.Zero, IntPtr.Zero, NativeMethods.DIGCF_DEVICEINTERFACE |
                NativeMethods.DIGCF_PRESENT);
            // SetupDiEnumDeviceInterfaces requires cbSize to be set to the structure size before
            // the first call.
            NativeMethods.SP_DEVICE_INTERFACE_DATA deviceInterfaceData =
                new NativeMethods.SP_DEVICE_INTERFACE_DATA();
            deviceInterfaceData.cbSize =
                Marshal.SizeOf(typeof(NativeMethods.SP_DEVICE_INTERFACE_DATA));
            // i is the zero-based member index passed to the enumeration, and it advances after
            // every attempt, successful or not.
            uint i = 0;
            // The loop ends only when enumeration fails with ERROR_NO_MORE_ITEMS. A failure with
            // any other error code moves on to the next index.
            while (true)
            {
                // Get the next device interface.
                if (SafeNativeMethods.SetupDiEnumDeviceInterfaces(deviceInfoSet,
                    IntPtr.Zero, ref guid_, i, ref deviceInterfaceData))
                {
                    // The first detail call passes a null buffer, so it fails but writes the
                    // required byte count into detailSize.
                    int detailSize = 0;
                    
                    // Dummy call to get required detail data 
                    SafeNativeMethods.SetupDiGetDeviceInterfaceDetail(
                        deviceInfoSet,
                        ref deviceInterfaceData, IntPtr.Zero, 0,
                        ref detailSize, IntPtr.Zero);
                    
                    // Allocate  required memory
                    IntPtr deviceInterfaceDetailData = Marshal.AllocHGlobal(detailSize);
                    // Only cbSize is written into the start of the buffer, set to the fixed
                    // structure size rather than detailSize, because the API checks that header
                    // before it fills the rest.
                    Marshal.StructureToPtr(
                        new NativeMethods.SP_DEVICE_INTERFACE_DETAIL_DATA
                        {cbSize =
                            Marshal.SizeOf(typeof(NativeMethods.SP_DEVICE_INTERFACE_DETAIL_DATA))},
                        deviceInterfaceDetailData, false);
                    // The second call fills the buffer, whose size was taken from the first call.
                    SafeNativeMethods.SetupDiGetDeviceInterfaceDetail(
                        deviceInfoSet,
                        ref deviceInterfaceData, deviceInterfaceDetailData,
                        detailSize, ref detailSize, IntPtr.Zero);
                    
                    // To get the device name from the struct, skip the size field.
                    IntPtr pDevicePathName = new IntPtr(
                        deviceInterfaceDetailData.ToInt64() + 4);
                    // The device path starts 4 bytes into the buffer, just after the cbSize field.
                    // PtrToStringAuto copies the null-terminated string into a managed string,
                    // which is why the buffer can be freed right after this.
                    string deviceName = Marshal.PtrToStringAuto(
                        pDevicePathName).ToLowerInvariant();
                    
                    // No need to use this structure again, have now got the device name.
                    Marshal.FreeHGlobal(deviceInterfaceDetailData);

                    // If this is a name that this manager is interested in,
                    // then report and add it to the list.
                    if (deviceName.StartsWith(deviceNamePrefix_))
                    {
                        // Only paths that start with the prefix are traced and tracked; all other
                        // interfaces in the class are ignored.
                        if (PnpTraceSwitch.TraceVerbose)
                        {
                            Trace.WriteLine(
                                string.Format(CultureInfo.InvariantCulture,
                                "PlugAndPlayManager: Add existing device {0}",
                                deviceName));
                        }
                        
                        // No events are raised for devices found here, since no handler can be
                        // attached yet. WndProc's Contains check later keeps these devices from
                        // being added or announced a second time.
                        devices_.Add (deviceName);
                    }
                }
                else if (NativeMethods.ERROR_NO_MORE_ITEMS ==
                    Marshal.GetLastWin32Error())
                {
                    // No more items in the enumeration sequence.
                    break;
                }
                
                // Take next command from the device class.
                i++;
            }
            
            // Destroy the device enumeration if it exists (it always should).
            SafeNativeMethods.SetupDiDestroyDeviceInfoList(deviceInfoSet);
        }

        #endregion

        #region IDisposable Members
        
        /// <summary>Dispose of the PlugAndPlayManager.</summary>
        public void Dispose()
        {
            // Dispose releases the notification registration and the window, and drops the
            // instance from the static table, so Only creates a new one.
            DisposeUnmanaged();
            DestroyHandle();
            foreach (object key in new ArrayList(managers_.Keys))
                if (managers_[key] == this)
                    managers_.Remove(key);
            // The registration is already released, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }
        
        /// <summary>Release any PnP-provided resources.</summary>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        private void DisposeUnmanaged()
        {
            // Has this manager been disposed?
            if (!disposed_)
            {
                // Releases resources referenced by device notification handle.
                SafeNativeMethods.UnregisterDeviceNotification(
                    registerNotificationHandle_);
                
                // Note that it has been disposed.
                disposed_ = true;
            }
        }

        #endregion

        #region Object lifetime management.

        /// <summary>Destroy the PlugAndPlayManager.</summary>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        ~PlugAndPlayManager()
        {
            // The static table holds every manager created by Only, so this finalizer runs only
            // once that reference is gone, such as at shutdown. The disposed_ flag makes a second
            // release a no-op.
            DisposeUnmanaged();
        }

        #endregion Object lifetime management.
        
        #region public events
        
        /// <summary>The device arrived event.</summary>
        public event EventHandler<PlugAndPlayDeviceEventArgs>
            DeviceArrived;
        
        /// <summary>The device removed event.</summary>
        public event EventHandler<PlugAndPlayDeviceEventArgs>
            DeviceRemoved;
        
        #endregion public events
        
        #region public instance fields
        
        /// <summary>GUID of the class that this manager is managing.</summary>
        private Guid guid_;

        /// <summary>String used to compare a device name to.
        /// Only devices whose names start with the prefix are
        /// considered to be of interest.</summary>
        private string deviceNamePrefix_;

        /// <summary>Registration notification handle.</summary>
        private IntPtr registerNotificationHandle_;

        #endregion

        #region public properties
        
        /// <summary>The connected devices of this class.</summary>
        public StringCollection ConnectedDevices
        {
            // This is the live collection, not a copy. Additions and removals made by WndProc show
            // up here, and changes a caller makes alter what this manager tracks.
            get {return devices_;}
        }
        #endregion

        #region Window message handling
        
        /// <summary>Called if any window messages are directed to this window,
        /// which only happens, if they are directed to the window handle
        /// explicitly.  This occurs either from a thread that's not running
        /// the main window or from a message loop.</summary>
        /// <param name="m">The Windows message.</param>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        protected override void WndProc(ref Message m)
        {
            // Is this a device change notification?
            if (NativeMethods.WM_DEVICECHANGE == m.Msg &&
                IntPtr.Zero != m.LParam &&
                NativeMethods.DBT_DEVTYP_DEVICEINTERFACE == Marshal.ReadInt32(m.LParam,
                    Marshal.OffsetOf(typeof(NativeMethods.DEV_BROADCAST_DEVICEINTERFACE),
                    "dbcc_devicetype").ToInt32()))
            {
                // Arrival?
                if (NativeMethods.DBT_DEVICEARRIVAL == (int)m.WParam)
                {
                    // Translate lParam into device name.
                    IntPtr pDevicePathName = new IntPtr(
                        m.LParam.ToInt64() +
                        Marshal.OffsetOf(typeof(NativeMethods.DEV_BROADCAST_DEVICEINTERFACE),
                        "dbcc_name").ToInt32());
                    // lParam points to a DEV_BROADCAST_DEVICEINTERFACE, and the path is read
                    // starting at the marshalled offset of dbcc_name. It is lower-cased so it
                    // compares equal to the stored entries.
                    string deviceName = Marshal.PtrToStringAuto(
                        pDevicePathName).ToLowerInvariant();
                    
                    // Check to see if it's a device type we're interested in.
                    if (deviceName.StartsWith(deviceNamePrefix_) &&
                        !(devices_.Contains(deviceName)))
                    {
                        // The Contains test means a device already listed, whether from
                        // construction or an earlier arrival, raises no second DeviceArrived.
                        if (PnpTraceSwitch.TraceVerbose)
                        {
                            Trace.WriteLine(
                                string.Format(CultureInfo.InvariantCulture,
                                "PlugAndPlayManager: New device arrived {0}",
                                deviceName));
                        }
                        
                        // Add the device.
                        devices_.Add(deviceName);
                        
                        // Fire the device arrived event.
                        if (null != DeviceArrived)
                        {
                            // Handlers run synchronously on the thread that owns the window, and
                            // before base.WndProc sees the message.
                            DeviceArrived(this,
                                new PlugAndPlayDeviceEventArgs(deviceName));
                        }
                    }
                }

                // Device has been removed from the system.
                else if (NativeMethods.DBT_DEVICEREMOVECOMPLETE == (int)m.WParam ||
                    NativeMethods.DBT_DEVICEREMOVEPENDING == (int)m.WParam)
                {
                    // Translate lParam into device name.
                    IntPtr pDevicePathName = new IntPtr(
                        m.LParam.ToInt64() +
                        Marshal.OffsetOf(typeof(NativeMethods.DEV_BROADCAST_DEVICEINTERFACE),
                        "dbcc_name").ToInt32());
                    // Both remove-pending and remove-complete reach this branch. Whichever comes
                    // first removes the path and raises the event, and the later one finds the
                    // path gone, so each device is reported once.
                    string deviceName = Marshal.PtrToStringAuto(
                        pDevicePathName).ToLower(CultureInfo.InvariantCulture);
                    
                    // Check to see if on the list.
                    if (deviceName.StartsWith(deviceNamePrefix_) &&
                        devices_.Contains(deviceName))
                    {
                        // Paths that were never tracked are ignored here, so a removal raises no
                        // event unless the device was listed.
                        if (PnpTraceSwitch.TraceVerbose)
                        {
                            Trace.WriteLine(
                                string.Format(CultureInfo.InvariantCulture,
                                "PlugAndPlayManager: Device removed {0}", deviceName));
                        }
                        
                        // Remove the device.
                        devices_.Remove(deviceName);
                        
                        // Fire the event.
                        if (null != DeviceRemoved)
                        {
                            // The path has already been removed from ConnectedDevices when
                            // handlers run.
                            DeviceRemoved(this,
                                new PlugAndPlayDeviceEventArgs(deviceName));
                        }
                    }
                }
            }
            
            // Handle the rest of the messages.
            base.WndProc(ref m);
        }

        #endregion

        #region public static methods
        
        /// <summary>Find a PnP manager for the given class name and device
        /// prefix.  Create one, if needed.</summary>
        /// <param name="guid">GUID for the class.</param>
        /// <param name="deviceNamePrefix">A string that's compared
        /// to the arrival of the devices in that class. Only 
        /// devices that match are tracked.</param>
        /// <returns>The relevant PlugAndPlayManager instance.</returns>
        public static PlugAndPlayManager Only(Guid guid,
            string deviceNamePrefix)
        {
            // Look for an existing one.
            string key = guid.ToString() + deviceNamePrefix;
            // The key is the raw prefix, not the lower-cased one, so "USB" and "usb" get separate
            // managers that track the same devices. A missing key yields null from the Hashtable.
            PlugAndPlayManager manager = managers_[key] as PlugAndPlayManager;
            
            // Create one if needed.
            if (null == manager)
            {
                // The new window is created on the calling thread, and that thread must pump
                // messages for DeviceArrived and DeviceRemoved to be raised.
                manager = new PlugAndPlayManager(guid, deviceNamePrefix);
                // Caching the instance makes later calls with the same GUID and prefix return it,
                // which is also what ResetHandles iterates.
                managers_[key] = manager;
            }
            
            // Return it.
            return (manager);
        }
        
        /// <summary>Reset the window handles of all the PnP
        /// managers.</summary>
        /// <remarks>
        /// Since the notification only applies to one handle,
        /// we have to re-register every time the window handle
        /// is changed.
        /// </remarks>
        public static void ResetHandles()
        {
            // Run through the managers, resetting them.
            foreach (object manager in managers_.Values)
            {
                // Only Only inserts into the table, so every value is a PlugAndPlayManager.
                PlugAndPlayManager pnp = manager as PlugAndPlayManager;
                // This re-registers each manager on a new window but keeps its device list, so
                // changes that happen between the unregistration and the new registration are not
                // reflected.
                pnp.SetupHandle();
            }
        }
        #endregion
    }
}
