/*
 * Stand-in for the usbmuxd client library Netimobiledevice (not served here), written from the calls of
 * 006 (Belridor.Gulliver.UsbCommunicationFramework). usbmuxd is the muxer that lists the iOS devices
 * plugged in over USB and opens TCP connections to apps listening on them. Here a device is an app
 * listening on this machine's loopback address: whoever stands in for the muxer plugs a device in with
 * Usbmux.Attach(serial) and pulls it out with Usbmux.Detach(serial). GetDeviceList lists the devices
 * plugged in, every subscriber hears of each attach and detach from then on, and UsbmuxdDevice.Connect
 * opens a real TCP connection to the device's port on loopback.
 */
using System.Net;
using System.Net.Sockets;
using Microsoft.Extensions.Logging;

namespace Netimobiledevice.Usbmuxd
{
    public enum UsbmuxdConnectionEventType
    {
        DEVICE_ADD,
        DEVICE_REMOVE
    }

    /// <summary>One device plugged in, known by its serial number.</summary>
    public class UsbmuxdDevice
    {
        internal UsbmuxdDevice(string serial)
        {
            Serial = serial;
        }

        public string Serial { get; }

        /// <summary>Opens a connection to the app listening on the given port of the device.</summary>
        public Socket Connect(ushort port)
        {
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                socket.Connect(new IPEndPoint(IPAddress.Loopback, port));
            }
            catch
            {
                socket.Dispose();
                throw;
            }

            return socket;
        }
    }

    public static class Usbmux
    {
        private static readonly object devicesLock = new object();
        private static readonly List<UsbmuxdDevice> devices = new List<UsbmuxdDevice>();
        private static readonly List<(Action<UsbmuxdDevice, UsbmuxdConnectionEventType> Callback, ILogger? Logger)> subscribers = new();

        public static List<UsbmuxdDevice> GetDeviceList()
        {
            lock (devicesLock)
            {
                return devices.ToList();
            }
        }

        /// <summary>Calls back on every attach and detach from now on, until Unsubscribe.</summary>
        public static void Subscribe(Action<UsbmuxdDevice, UsbmuxdConnectionEventType> callback, ILogger? logger = null)
        {
            lock (devicesLock)
            {
                subscribers.Add((callback, logger));
            }
        }

        public static void Unsubscribe()
        {
            lock (devicesLock)
            {
                subscribers.Clear();
            }
        }

        /// <summary>Plugs in the device with this serial (the muxer's side, not called by the program).</summary>
        public static void Attach(string serial)
        {
            var device = new UsbmuxdDevice(serial);
            lock (devicesLock)
            {
                devices.Add(device);
            }

            Notify(device, UsbmuxdConnectionEventType.DEVICE_ADD);
        }

        /// <summary>Pulls out the device with this serial (the muxer's side, not called by the program).</summary>
        public static void Detach(string serial)
        {
            UsbmuxdDevice? device;
            lock (devicesLock)
            {
                device = devices.FirstOrDefault(d => d.Serial == serial);
                if (device != null)
                {
                    devices.Remove(device);
                }
            }

            if (device != null)
            {
                Notify(device, UsbmuxdConnectionEventType.DEVICE_REMOVE);
            }
        }

        /// <summary>A subscriber's exception is logged to its logger and does not keep the others from hearing.</summary>
        private static void Notify(UsbmuxdDevice device, UsbmuxdConnectionEventType connectionEvent)
        {
            List<(Action<UsbmuxdDevice, UsbmuxdConnectionEventType> Callback, ILogger? Logger)> current;
            lock (devicesLock)
            {
                current = subscribers.ToList();
            }

            foreach (var subscriber in current)
            {
                try
                {
                    subscriber.Callback(device, connectionEvent);
                }
                catch (Exception ex)
                {
                    subscriber.Logger?.LogError(ex, "Device event handler failed.");
                }
            }
        }
    }
}
