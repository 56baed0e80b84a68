/*
 * Wraps Windows SetupAPI and device-notification calls to find USB devices by interface class GUID
 * and to follow their arrival and removal. FindDeviceFromGuid walks the present interfaces of a
 * class and returns a device path. RegisterForDeviceNotifications asks Windows to send
 * WM_DEVICECHANGE messages for that class to a window, whose message handler passes them to
 * DeviceNameMatch to test whether the changed device has the path found earlier.
 * StopReceivingDeviceNotifications ends the registration using the handle that registration
 * produced. The methods keep no state between calls, so the caller holds the path and the
 * notification handle; all unmanaged memory and device information sets are allocated and released
 * within each call.
 */
#region Using Directives

using Belridor.Gulliver.NetworkFramework;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

#endregion

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities.USB
{
    /// <summary>
    /// This class provides generic Device Management features for
    /// Human Interface Devices (HID).
    /// </summary>
    internal sealed class UsbDeviceManagement
    {
        #region Fields

        // from dbt.h
        internal const Int32 DBT_DEVICEARRIVAL = 0x8000; // system detected a new device        
        internal const Int32 DBT_DEVICEREMOVECOMPLETE = 0x8004; // device is gone     
        /// <summary>
        /// Device type written into the notification filter by RegisterForDeviceNotifications and
        /// compared against the broadcast header in DeviceNameMatch.
        /// </summary>
        internal const Int32 DBT_DEVTYP_DEVICEINTERFACE = 5; // device interface class
        internal const Int32 DBT_DEVTYP_HANDLE = 6; // file system handle
        internal const int DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 0x00000004;
        internal const Int32 DEVICE_NOTIFY_SERVICE_HANDLE = 1;
        /// <summary>
        /// RegisterDeviceNotification flag meaning the recipient handle is a window, which is how
        /// RegisterForDeviceNotifications registers.
        /// </summary>
        internal const Int32 DEVICE_NOTIFY_WINDOW_HANDLE = 0;

        // from Winuser.h
        internal const Int32 WM_DEVICECHANGE = 0x0219; // device change event     

        // from setupapi.h
        internal const Int32 DIGCF_PRESENT = (0x00000002);
        /// <summary>
        /// Combined with DIGCF_PRESENT in FindDeviceFromGuid, so the GUID is treated as a device
        /// interface class and only devices currently attached are listed.
        /// </summary>
        internal const Int32 DIGCF_DEVICEINTERFACE = (0x00000010);

        #endregion

        #region Structures

        /// <summary>
        /// Registration filter: only the size, device type and class GUID are filled in, and
        /// dbcc_size receives Marshal.SizeOf of this layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class DEV_BROADCAST_DEVICEINTERFACE
        {
            internal Int32 dbcc_size;
            internal Int32 dbcc_devicetype;
            internal Int32 dbcc_reserved;
            internal Guid dbcc_classguid;
            internal Int16 dbcc_name;
        }

        /// <summary>
        /// Layout read from a WM_DEVICECHANGE LParam, holding the class GUID as 16 raw bytes and
        /// the name as a fixed 255-character array. Under CharSet.Auto on current Windows each
        /// character is 2 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal class DEV_BROADCAST_DEVICEINTERFACE_1
        {
            internal Int32 dbcc_size;
            internal Int32 dbcc_devicetype;
            internal Int32 dbcc_reserved;
            [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.U1, SizeConst = 16)]
            internal Byte[] dbcc_classguid;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            internal Char[] dbcc_name;
        }

        /// <summary>
        /// Common header at the start of every device broadcast. DeviceNameMatch reads it first to
        /// learn the type and total size before reading the larger structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class DEV_BROADCAST_HDR
        {	// broadcast header
            internal Int32 dbch_size;
            internal Int32 dbch_devicetype;
            internal Int32 dbch_reserved;
        }

        /// <summary>
        /// cbSize must hold Marshal.SizeOf of this struct before SetupDiEnumDeviceInterfaces is
        /// called; FindDeviceFromGuid sets it once before its loop and reuses the struct for every
        /// member.
        /// </summary>
        internal struct SP_DEVICE_INTERFACE_DATA
        {
            internal Int32 cbSize;
            internal Guid InterfaceClassGuid;
            internal Int32 Flags;
            internal IntPtr Reserved;
        }

        internal struct SP_DEVICE_INTERFACE_DETAIL_DATA
        {
            internal Int32 cbSize;
            internal String DevicePath;
        }

        internal struct SP_DEVINFO_DATA
        {
            internal Int32 cbSize;
            internal Guid ClassGuid;
            internal Int32 DevInst;
            internal Int32 Reserved;
        }

        #endregion

        #region Device Management Function Declarations

        /// <summary>
        /// Returns the notification handle, or IntPtr.Zero on failure. Because SetLastError is
        /// true, the reason can then be read with Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr RegisterDeviceNotification(
            IntPtr hRecipient,      // handle to window or service
            IntPtr NotificationFilter,  // pointer to interface (or handle) block
            Int32 Flags			    // options
        );
                
        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern Int32 SetupDiCreateDeviceInfoList(
            ref Guid ClassGuid,
            Int32 hwndParent);

        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern Int32 SetupDiDestroyDeviceInfoList(
            IntPtr DeviceInfoSet);

        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern Boolean SetupDiEnumDeviceInterfaces(
            IntPtr DeviceInfoSet,
            IntPtr DeviceInfoData,
            ref Guid InterfaceClassGuid,
            Int32 MemberIndex,
            ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData);

        /// <summary>
        /// Returns a handle to a device information set, which must later be released with
        /// SetupDiDestroyDeviceInfoList.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr SetupDiGetClassDevs(
            ref Guid ClassGuid,
            IntPtr Enumerator,
            IntPtr hwndParent,
            Int32 Flags);

        /// <summary>
        /// Called twice per device in FindDeviceFromGuid: first with no buffer so that RequiredSize
        /// is filled in, then with a buffer of that size.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern Boolean SetupDiGetDeviceInterfaceDetail(
            IntPtr DeviceInfoSet,
            ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData,
            IntPtr DeviceInterfaceDetailData,
            Int32 DeviceInterfaceDetailDataSize,
            ref Int32 RequiredSize,
            IntPtr DeviceInfoData);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern Boolean UnregisterDeviceNotification(
            IntPtr Handle
        );
        #endregion

        #region Device Management Public Functions

        // Device Management Public Functions

        /// <summary>
        /// Compares pathNames of a device that has arrived or been removed to the device
        /// this class is looking for.
        /// </summary>
        /// <param name="m">A message that Windows sent.</param>
        /// <returns>
        /// True if the pathname in the message is the same as the device
        /// this class is looking for.
        /// False if the pathname doesn't match, or on error.
        /// </returns>
        internal Boolean DeviceNameMatch(
            System.Windows.Forms.Message m,
            String mydevicePathName)
        {
            // Expects m to be a WM_DEVICECHANGE message whose LParam points to a device broadcast
            // structure, as with DBT_DEVICEARRIVAL and DBT_DEVICEREMOVECOMPLETE. The catch only
            // rethrows, so marshaling errors reach the caller unchanged.
            try
            {
                Int32 stringSize;
                DEV_BROADCAST_DEVICEINTERFACE_1 devBroadcastDeviceInterface =
                    new DEV_BROADCAST_DEVICEINTERFACE_1();
                DEV_BROADCAST_HDR devBroadcastHeader = new DEV_BROADCAST_HDR();

                // Get the device type.
                Marshal.PtrToStructure(m.LParam, devBroadcastHeader);

                // If the message is for a device interface,
                // check it for the one being used by this class.

                if ((devBroadcastHeader.dbch_devicetype ==
                        DBT_DEVTYP_DEVICEINTERFACE))
                {
                    // The dbch_size field contains the length of the header + data,
                    // so subtract the length of the other fields. 
                    // What remains is the length of the device pathname. 
                    // (The fields before the pathname take 32 bytes; divide
                    // the remainder by 2 because the path name string is text.)

                    stringSize = Convert.ToInt32
                        ((devBroadcastHeader.dbch_size - 32) / 2);

                    // Example: with dbch_size 100, the size computed above is (100 - 32) / 2 = 34,
                    // and the comparison below uses the first 34 characters of dbcc_name.
                    devBroadcastDeviceInterface.dbcc_name = new Char[stringSize + 1];

                    // Use Marshal.PtrToStructure to copy the bytes in unmanaged
                    // memory referenced by m.LParam to the device broadcast structure. 
                    Marshal.PtrToStructure(
                        m.LParam,
                        devBroadcastDeviceInterface);

                    // Obtain the pathname as type String.                     
                    if (String.Compare(
                            new String(devBroadcastDeviceInterface.dbcc_name, 0,
                            stringSize),
                            mydevicePathName,
                            true) == 0)
                    {
                        // String.Compare is called with ignoreCase true, so paths that differ only
                        // in letter case still match.
                        return true;
                    }
                }
                // Broadcasts of other device types, such as DBT_DEVTYP_HANDLE, end here with
                // false, as do interface broadcasts whose path does not match.
                return false;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Fills in a string with the device pathname of the connected USB
        /// device with the specified GUID and returns True.
        /// Returns False if the device isn't found.
        /// </summary>
        /// <param name="myGuid">The GUID for the device to find.</param>
        /// <param name="devicePathName">The device's pathname if found (output).</param>
        /// <returns>
        /// True if the device is found.
        /// False if the device is not found, or if there is an error.
        /// </returns>
        internal Boolean FindDeviceFromGuid(
            Guid myGuid,
            ref String devicePathName)
        {
            // Written by the first SetupDiGetDeviceInterfaceDetail call for each device, then used
            // both to size the allocation and as the buffer size in the second call.
            Int32 bufferSize = 0;
            IntPtr detailDataBuffer = IntPtr.Zero;
            Boolean deviceFound;
            // Starts at zero, so the finally block destroys the set only if SetupDiGetClassDevs
            // returned a non-zero handle.
            IntPtr deviceInfoSet = (IntPtr)0;
            // Set when SetupDiEnumDeviceInterfaces fails, which ends the loop whatever the reason
            // for the failure.
            Boolean lastDevice = false;
            Int32 memberIndex = 0;
            SP_DEVICE_INTERFACE_DATA mDeviceInterfaceData = new SP_DEVICE_INTERFACE_DATA();


            try
            {
                // Get information about all the installed devices for the specified
                // device interface class.

                deviceInfoSet = SetupDiGetClassDevs
                    (ref myGuid,
                    (IntPtr)0,
                    IntPtr.Zero,
                    DIGCF_PRESENT | DIGCF_DEVICEINTERFACE);

                // Start at the "beginning" of the list.

                deviceFound = false;
                memberIndex = 0;

                // Initialize the structure used by SetupDiEnumDeviceInterfaces.

                mDeviceInterfaceData.cbSize =
                    Marshal.SizeOf(mDeviceInterfaceData);

                // This loop retrieves information about all the devices in 
                // the device information set returned by SetupDiGetClassDevs 
                // one at a time. It's used to find the device path name as 
                // required to retrieve a device handle with CreateFile.

                do
                {
                    // Get information about the device interface at the array element
                    // specified by memberIndex. If the function succeeds, a structure 
                    // with information about the interface is returned in 
                    // DeviceInterfaceData.

                    if (SetupDiEnumDeviceInterfaces
                        ((deviceInfoSet),
                        (IntPtr)0,
                        ref myGuid,
                        memberIndex,
                        ref mDeviceInterfaceData)
                        == false)
                    {
                        // The function failed, most likely because there are no more device interfaces. 
                        lastDevice = true;
                    }
                    else
                    {
                        // The call succeeded. Retrieve the device's path name.
                        // To do this, make this a two-step process: First call the function using a pointer to the buffer that's 0 bytes long.
                        // The function will fail and "helpfully" return the value required for the buffer. 
                        // Then make a second call 
                        // that contains the appropriately sized buffer. 
                        // SetupDiGetDeviceInterfaceDetail retrieves information about a device interface including the device path:

                        // First call: Get the length of the device path name.

                        SetupDiGetDeviceInterfaceDetail((deviceInfoSet),
                            ref mDeviceInterfaceData,
                            (IntPtr)0,
                            0,
                            ref bufferSize,
                            (IntPtr)0);

                        // Release the buffer of a previous device before allocating a new one.
                        if (detailDataBuffer != IntPtr.Zero)
                        {
                            // Only the current device's buffer is kept; the one from the previous
                            // iteration is freed here before the next allocation.
                            Marshal.FreeHGlobal(detailDataBuffer);
                        }

                        // Allocate a buffer to hold the path name information.
                        detailDataBuffer = Marshal.AllocHGlobal(bufferSize);

                        // The structure hasn't yet been defined, so define it
                        // and insert the correct value for cbSize.
                        // cbSize has to be set to the size of the fixed-sized part of the structure,
                        // which differs between 32-bit and 64-bit processes.
                        if (IntPtr.Size == 4)
                            Marshal.WriteInt32(detailDataBuffer, 4 + Marshal.SystemDefaultCharSize); // size for x86
                        else
                            Marshal.WriteInt32(detailDataBuffer, 8); // size for x64
                        
                        // Call the function again.
                        // This time it retrieves the info.

                        SetupDiGetDeviceInterfaceDetail((deviceInfoSet),
                            ref mDeviceInterfaceData,
                            (detailDataBuffer),
                            (bufferSize),
                            ref bufferSize,
                            (IntPtr)0);
                        
                        // pathName buffer address = (detailDataBuffer pointer + 4). This is because the detailDataBuffer pointer is a pointer
                        // to a structure that has just 1 4 byte(int) field (which is the cbSize) + then a wchar buffer of a few chars.
                        // So to move to the wchar buffer, we have to offset the pointer 4 bytes.
                        IntPtr pathPtr = new IntPtr(detailDataBuffer.ToInt64() + 4);
                        // The path starts 4 bytes into the buffer, right after the Int32 cbSize.
                        // The value written to that cbSize is 6 in a 32-bit process with 2-byte
                        // characters, or 8 in a 64-bit one.
                        devicePathName = Marshal.PtrToStringAuto(pathPtr);
                        // Each found interface overwrites devicePathName, so when several devices
                        // of the class are present, the path of the last one enumerated is
                        // returned. If none are present, the first enum call fails, false is
                        // returned and devicePathName keeps the caller's value.
                        deviceFound = true;
                        
                    }
                    // Member indexes start at 0 and count up until SetupDiEnumDeviceInterfaces
                    // reports failure.
                    memberIndex = memberIndex + 1;
                } while (!((lastDevice == true)));
                return deviceFound;

            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Free the memory reserved for detailDataBuffer.
                if (detailDataBuffer != IntPtr.Zero)
                {
                    // Frees the buffer of the last device handled; buffers of earlier devices were
                    // already freed inside the loop.
                    Marshal.FreeHGlobal(detailDataBuffer);
                }
                if (deviceInfoSet != IntPtr.Zero)
                {
                    // Releases the set from SetupDiGetClassDevs on both the normal and the
                    // exception path.
                    SetupDiDestroyDeviceInfoList(deviceInfoSet);
                }
            }
        }


        /// <summary>
        /// Request to receive messages when a device is attached or removed.
        /// </summary>
        /// <param name="devicePathName">Device pathname returned by SetupDiGetDeviceInterfaceDetail.</param>
        /// <param name="formHandle">Handle to the window that will receive device events.</param>
        /// <returns>
        /// True on success, False on failure.
        ///</returns>
        internal Boolean RegisterForDeviceNotifications(
            String devicePathName,
            IntPtr formHandle,
            Guid classGuid,
            ref IntPtr deviceNotificationHandle)
        {
            // The filter names a device interface class, so notifications arrive for every device
            // of classGuid and the window's handler narrows them with DeviceNameMatch.
            DEV_BROADCAST_DEVICEINTERFACE devBroadcastDeviceInterface =
                new DEV_BROADCAST_DEVICEINTERFACE();
            IntPtr devBroadcastDeviceInterfaceBuffer = IntPtr.Zero;
            Int32 size = 0;

            try
            {
                // Set the parameters in the DEV_BROADCAST_DEVICEINTERFACE structure.

                size = Marshal.SizeOf(devBroadcastDeviceInterface);
                // dbcc_size must equal the marshaled size of the structure handed to
                // RegisterDeviceNotification.
                devBroadcastDeviceInterface.dbcc_size = size;
                devBroadcastDeviceInterface.dbcc_devicetype = DBT_DEVTYP_DEVICEINTERFACE;
                devBroadcastDeviceInterface.dbcc_reserved = 0;
                devBroadcastDeviceInterface.dbcc_classguid = classGuid;

                //allocate memory for the buffer that receives the device information:
                devBroadcastDeviceInterfaceBuffer = Marshal.AllocHGlobal(size);

                // Copy the DEV_BROADCAST_DEVICEINTERFACE structure to the buffer.
                // Set fDeleteOld True to prevent memory leaks.
                Marshal.StructureToPtr(devBroadcastDeviceInterface, devBroadcastDeviceInterfaceBuffer, true);

                // Request to receive messages for devices of the interface class.
                deviceNotificationHandle = RegisterDeviceNotification(formHandle,
                    devBroadcastDeviceInterfaceBuffer,
                    DEVICE_NOTIFY_WINDOW_HANDLE);

                Marshal.PtrToStructure(devBroadcastDeviceInterfaceBuffer,
                    devBroadcastDeviceInterface);

                // The ref parameter is written on failure as well, and then holds IntPtr.Zero. On
                // success, the caller keeps the handle for StopReceivingDeviceNotifications.
                if (deviceNotificationHandle == IntPtr.Zero)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                //free memory for buffer that receives the device information
                if (devBroadcastDeviceInterfaceBuffer != IntPtr.Zero)
                {
                    // The unmanaged copy of the filter is freed whether or not registration
                    // succeeded.
                    Marshal.FreeHGlobal(devBroadcastDeviceInterfaceBuffer);
                }
            }
        }

        /// <summary>
        /// Discontinue receiving device events.
        /// </summary>
        /// <param name="deviceNotificationHandle"></param>
        internal void StopReceivingDeviceNotifications
            (IntPtr deviceNotificationHandle)
        {
            // Takes the handle filled in by RegisterForDeviceNotifications; the catch only
            // rethrows.
            try
            {

                // Stop receiving notification messages for this device.

                UnregisterDeviceNotification(deviceNotificationHandle);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
    }
}
