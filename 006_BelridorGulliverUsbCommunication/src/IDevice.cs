/*
 * Contract for one USB device: connect and check a path within a timeout, write or read the data
 * file there, disconnect, and report a name.
 */
using System;
using System.Threading.Tasks;

namespace Belridor.Gulliver.UsbCommunicationFramework;

public interface IDevice
{
    DeviceType DeviceType { get; }
    Task<Boolean> TryToMakeConnection(string connectionString, UInt32 connectionTimeOut);
    Task<Boolean> ExportData(string connectionString, string bleapData, UInt32 connectionTimeOut);
    Task<String> ImportData(string connectionString, UInt32 connectionTimeOut);
    void Disconnect();
    String GetName();
}
