/*
 * Wraps one MediaDevices MediaDevice reached over MTP and moves a single text file between the PC
 * and the device. TryToMakeConnection connects, then searches each storage root for the folder in
 * the connection string and remembers the matching root in currentConnectedParentDir. ExportData
 * and ImportData call it first and build device paths from that root. In both directions the data
 * passes through a local temp file: export writes the string to it and uploads it, and import
 * downloads the one matching file and reads it back. Blocking device calls run on the thread pool
 * under a cancellation timeout of at least 500 ms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using MediaDevices;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace Belridor.Gulliver.UsbCommunicationFramework;

[BelridorLogging]
public class MTPDevice : IDevice, IDisposable
{
    /// <summary>
    /// Null when the constructor receives anything other than a MediaDevice. Every public method
    /// checks for that and then returns empty or false, except ImportData, which throws
    /// UsbConnectionDeniedException.
    /// </summary>
    private MediaDevice mediaDevice;

    /// <summary>
    /// Threshold for the caller's timeout in milliseconds: any value not above it falls back to
    /// waitTime.
    /// </summary>
    private const uint defaultConnectionTimeOut = 500;

    /// <summary>
    /// In milliseconds, both the floor for cancellation timeouts and the pause before the single
    /// connection retry.
    /// </summary>
    private const Int32 waitTime = 500;

    /// <summary>
    /// Name of the storage root where the last successful connection found the requested folder. It
    /// stays unchanged when no root matches, and ExportData and ImportData prefix every device path
    /// with it.
    /// </summary>
    private string currentConnectedParentDir;

    public DeviceType DeviceType { get; private set; }

    public MTPDevice(DeviceType deviceType, object actualObject)
    {
        DeviceType = deviceType;
        mediaDevice = actualObject as MediaDevice;
    }

    /// <summary>
    /// Reconnects to read FriendlyName, or builds "Description - DeviceId" when that name is empty.
    /// The finally block always disconnects, so calling this closes any open connection. Returns an
    /// empty string on a null device or on any error.
    /// </summary>
    public string GetName()
    {
        var deviceName = string.Empty;
        if (mediaDevice != null)
        {
            try
            {
                mediaDevice.Disconnect();
                mediaDevice.Connect();
                deviceName = mediaDevice.FriendlyName;
                if (string.IsNullOrEmpty(deviceName))
                {
                    deviceName = string.Format("{0} - {1}", mediaDevice.Description, mediaDevice.DeviceId);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
            finally
            {
                mediaDevice.Disconnect();
            }
        }

        return deviceName;
    }

    public void Disconnect()
    {
        if (mediaDevice != null)
        {
            try
            {
                mediaDevice.Disconnect();
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
        }
    }

    /// <summary>
    /// Writes bleapData to the device at connectionString below the matched storage root, replacing
    /// any existing file. Returns false for blank data, a connection string with no file name, a
    /// failed connection or any logged exception. Returns true only after the upload call returns.
    /// </summary>
    public async Task<Boolean> ExportData(string connectionString, string bleapData, UInt32 connectionTimeOut)
    {
        var isExportSuccessful = false;
        if (!string.IsNullOrWhiteSpace(bleapData))
        {
            try
            {
                string fileExtension = null;
                // Example: "Data/Export/camera.db" gives the file name "camera.db" and the
                // extension ".db"; only the name is used here.
                GetFileNameAndExtension(connectionString, out var fileName, out fileExtension);
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    Log.LogInformation("File name is missing in connectionString, hence could not proceeding with export to usb MTP device.");
                    return isExportSuccessful;
                }

                // Must succeed before destFilePath is built, because it is what sets
                // currentConnectedParentDir.
                if (await TryToMakeConnection(connectionString, connectionTimeOut))
                {
                    // The local copy lives in a fresh temp directory under the file name taken
                    // from connectionString.
                    using var tempFileDirectory = new TempDirectory();
                    var bleapDataFile = Path.Combine(tempFileDirectory.DirectoryName, fileName);
                    if (File.Exists(bleapDataFile))
                    {
                        File.SetAttributes(bleapDataFile, FileAttributes.Normal);
                        File.Delete(bleapDataFile);
                    }

                    // Creates the file, or truncates it, so that the append below leaves exactly
                    // bleapData in it.
                    using (var fileStream = new FileStream(bleapDataFile, FileMode.Create))
                    {
                        fileStream.Close();
                    }

                    File.AppendAllText(bleapDataFile, bleapData);

                    // With root "Internal storage" and "Data/Export/camera.db" this becomes
                    // "Internal storage\Data/Export/camera.db".
                    var destFilePath = Path.Combine(currentConnectedParentDir, connectionString);
                    // An existing device file is deleted first so that the upload writes a fresh
                    // copy.
                    if (mediaDevice.FileExists(destFilePath))
                    {
                        mediaDevice.DeleteFile(destFilePath);
                    }

                    using (var fileStream = File.OpenRead(bleapDataFile))
                    {
                        mediaDevice.UploadFile(fileStream, destFilePath);
                    }

                    isExportSuccessful = true;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
        }

        return isExportSuccessful;
    }

    /// <summary>
    /// Returns the text of the single file in the connection string's folder that the extension
    /// search finds. Returns an empty string when the extension is missing, or when zero or several
    /// files match. Throws UsbConnectionDeniedException when connecting fails, and
    /// UsbConnectionLostException, after logging, for any error once connected.
    /// </summary>
    public async Task<String> ImportData(string connectionString, UInt32 connectionTimeOut)
    {
        var importedData = string.Empty;
        if (await TryToMakeConnection(connectionString, connectionTimeOut))
        {
            try
            {
                string fileExtension = null;
                GetFileNameAndExtension(connectionString, out var fileName, out fileExtension);
                if (string.IsNullOrWhiteSpace(fileExtension))
                {
                    Log.LogInformation("File extension is missing, hence could not proceed with import from usb MTP device.");
                    return importedData;
                }

                // Lists the folder part of connectionString under the matched root; the file name
                // itself plays no part in the search.
                var importDirectory = mediaDevice.GetDirectoryInfo(Path.Combine(currentConnectedParentDir, GetPathWithoutFileName(connectionString)));
                // The timeout is the caller's value in ms when it is above 500, otherwise 500:
                // 2000 gives 2000, and 300 gives 500.
                var cancellationTokenSource = new CancellationTokenSource(connectionTimeOut > defaultConnectionTimeOut ? (int)connectionTimeOut : waitTime);
                //added timeout for listing bleap files as it is causing deadlock sometimes
                var enumerableBleapFiles = await Task.Run(() => GetBleapFiles(fileExtension, importDirectory, cancellationTokenSource));
                // Exactly one match is required, so the file to read is never ambiguous.
                if (enumerableBleapFiles.Count() == 1)
                {
                    using var tempFileDirectory = new TempDirectory();
                    // The local file takes its name from connectionString, whatever the device
                    // file is called.
                    var bleapDataFile = Path.Combine(tempFileDirectory.DirectoryName, fileName);
                    if (File.Exists(bleapDataFile))
                    {
                        File.SetAttributes(bleapDataFile, FileAttributes.Normal);
                        File.Delete(bleapDataFile);
                    }

                    using (var fileStream = File.Create(bleapDataFile))
                    {
                        mediaDevice.DownloadFile(enumerableBleapFiles.First().FullName, fileStream);
                    }

                    importedData = File.ReadAllText(bleapDataFile);
                }
                else if (enumerableBleapFiles.Count() > 1)
                {
                    Log.LogInformation("More than 1 files are present, hence could not proceed with import from usb MTP device.");
                }
                else
                {
                    Log.LogInformation("No file is present, hence could not proceed with import from usb MTP device.");
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                // GetName reconnects and then disconnects, so the device is left disconnected when
                // this exception is thrown.
                throw new UsbConnectionLostException(string.Format("Connection lost with MTP device - {0}", GetName()));
            }
        }
        else
        {
            throw new UsbConnectionDeniedException(string.Format("Could not connect to MTP device - {0}", GetName()));
        }

        return importedData;
    }

    /// <summary>
    /// Polls the folder, with no pause between attempts, until a listing is non-empty or the token
    /// is cancelled. An enumeration error ends the loop and yields the empty list. It contains no
    /// await, so all polling happens on the thread-pool thread started by the caller's Task.Run.
    /// </summary>
    private async Task<IEnumerable<MediaFileSystemInfo>> GetBleapFiles(string fileExtension, MediaDirectoryInfo importDirectory, CancellationTokenSource cancellationTokenSource)
    {
        IEnumerable<MediaFileSystemInfo> enumerableBleapFiles = new List<MediaFileSystemInfo>();
        while (!cancellationTokenSource.IsCancellationRequested && !enumerableBleapFiles.Any())
        {
            try
            {
                //it is taking time to detect the file present in usb MTP device, hence added retry
                enumerableBleapFiles = importDirectory.EnumerateFileSystemInfos(fileExtension, System.IO.SearchOption.TopDirectoryOnly);
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                break;
            }
        }

        return enumerableBleapFiles;
    }

    /// <summary>
    /// Connects and checks that some storage root contains the folder of connectionString, leaving
    /// the device connected on success. A COMException on the first attempt triggers one retry
    /// after 500 ms. Any other exception, any exception on the retry, or a null device gives false.
    /// </summary>
    public async Task<Boolean> TryToMakeConnection(string connectionString, UInt32 connectionTimeOut)
    {
        var isConnected = false;
        if (mediaDevice != null)
        {
            try
            {
                var retry = false;
                try
                {
                    isConnected = await MakeConnection(connectionString, connectionTimeOut, isConnected);
                }
                catch (COMException comException)
                {
                    Log.LogError(comException, "Retrying connection with device because of exception");
                    retry = true;
                }

                if (retry)
                {
                    await Task.Delay(waitTime);
                    isConnected = await MakeConnection(connectionString, connectionTimeOut, isConnected);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                isConnected = false;
            }
        }
        else
        {
            isConnected = false;
        }

        return isConnected;
    }

    /// <summary>
    /// Disconnects first so each attempt starts a new connection, then connects on a worker thread
    /// and probes the storage roots in enumeration order. The first root where GetDirectories does
    /// not throw DirectoryNotFoundException is stored and gives true. Other exceptions propagate to
    /// TryToMakeConnection.
    /// </summary>
    private async Task<bool> MakeConnection(string connectionString, uint connectionTimeOut, bool isConnected)
    {
        Disconnect();
        var cancellationTokenSource = new CancellationTokenSource(connectionTimeOut > defaultConnectionTimeOut ? (int)connectionTimeOut : waitTime);
        // Calling MakeConnection on the UI thread causes deadlocks, so we need to run the loop on another thread
        if (await Task.Run(() => MakeConnection(cancellationTokenSource)))
        {
            var enumerableDirectories = mediaDevice.GetRootDirectory().EnumerateDirectories();
            if (enumerableDirectories.Any())
            {
                //GetRootDirectory().EnumerateDirectories() - to fetch all the internal storages present in device
                //If cameradb file is present in SDCard instead of internal storage then this code would crash
                //as we are checking directoryexistance in internal storage root path. Hence we need to check all the directories until we find cameradb file
                foreach (var enumerableDirectory in enumerableDirectories)
                {
                    // Example: root "SD card" with "Data/Export/camera.db" probes "SD
                    // card\Data/Export". A connection string without separators is probed whole,
                    // as the folder.
                    var directoryName = Path.Combine(enumerableDirectory.Name, GetPathWithoutFileName(connectionString));
                    try
                    {
                        mediaDevice.GetDirectories(directoryName);
                        isConnected = true;
                        currentConnectedParentDir = enumerableDirectory.Name;
                        break;
                    }
                    catch (DirectoryNotFoundException)
                    {
                        isConnected = false;
                    }
                }
            }
        }

        return isConnected;
    }

    /// <summary>
    /// Returns false without connecting when the token is already cancelled. Otherwise it calls
    /// Connect once and returns true, and any exception from Connect reaches the caller.
    /// </summary>
    private Boolean MakeConnection(CancellationTokenSource cancellationTokenSource)
    {
        var isConnected = false;
        while (!cancellationTokenSource.IsCancellationRequested && !isConnected)
        {
            mediaDevice.Connect();
            isConnected = true;
        }

        return isConnected;
    }

    public void Dispose()
    {
        Disconnect();
    }

    /// <summary>
    /// Two devices are equal when their MediaDevice DeviceIds match exactly. The result is false
    /// when the other object is not an MTPDevice, or when this one has no device or a blank
    /// DeviceId.
    /// </summary>
    public override Boolean Equals(Object obj)
    {
        var equals = false;
        var device = obj as MTPDevice;
        if (device != null && mediaDevice != null)
        {
            if (!string.IsNullOrWhiteSpace(mediaDevice.DeviceId))
            {
                equals = mediaDevice.DeviceId.Equals(device.mediaDevice.DeviceId);
            }
        }

        return equals;
    }

    /// <summary>Devices equal by DeviceId hash alike, so Distinct drops a device that two finders list.</summary>
    public override int GetHashCode() => mediaDevice?.DeviceId?.GetHashCode() ?? 0;

    /// <summary>
    /// Splits the path with Path.GetFileName and Path.GetExtension. On any exception both outputs
    /// are empty strings, which the callers treat as missing.
    /// </summary>
    private void GetFileNameAndExtension(string filePath, out string fileName, out string fileExtension)
    {
        try
        {
            fileName = Path.GetFileName(filePath);
            fileExtension = Path.GetExtension(filePath);
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
            fileName = string.Empty;
            fileExtension = string.Empty;
        }
    }

    /// <summary>
    /// Cuts at the last '/', and falls back to the last '\' only when there is no '/': "A/B/c.db"
    /// gives "A/B", "A\B\c.db" gives "A\B", and "c.db" is returned whole.
    /// </summary>
    private string GetPathWithoutFileName(string filePath)
    {
        var lastIndexOf = filePath.LastIndexOf(Path.AltDirectorySeparatorChar);
        if (lastIndexOf == -1)
        {
            lastIndexOf = filePath.LastIndexOf(Path.DirectorySeparatorChar);
        }

        if (lastIndexOf != -1)
        {
            return filePath.Substring(0, lastIndexOf);
        }

        return filePath;
    }

    private static ILogger<MTPDevice> Log => BelridorLogging<MTPDevice>.Log;
}
