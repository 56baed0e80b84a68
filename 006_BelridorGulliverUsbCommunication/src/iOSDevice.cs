/*
 * Wraps one iOS device reached through usbmuxd and exchanges a text payload with an app listening
 * on a TCP port on the device. TryToMakeConnection keeps retrying the usbmuxd connect on a worker
 * thread until it succeeds, fails or times out. The resulting socket is kept and reused by
 * ExportData and ImportData until Disconnect. Both directions use the same framing: a 4-byte
 * big-endian length, then that many UTF-8 bytes. Devices are identified and compared only by
 * serial number.
 */
namespace Belridor.Gulliver.UsbCommunicationFramework;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Netimobiledevice.Usbmuxd;
using System.Net.Sockets;
using System.Text;

/// <summary>Class for iOS device.</summary>
[BelridorLogging]
public class iOSDevice : IDevice, IDisposable
{
    #region Fields

    private readonly UsbmuxdDevice usbmuxdDevice;
    /// <summary>
    /// A single shared socket. Non-null means connected, and every send or receive helper assumes
    /// it is set.
    /// </summary>
    private Socket? connection;
    /// <summary>
    /// The lower bound, in milliseconds, for the connect retry window. A smaller requested timeout
    /// is raised to this value.
    /// </summary>
    private const int defaultConnectionTimeOut = 500;
    /// <summary>
    /// Largest read buffer used for the payload, so large payloads are read in slices rather than
    /// one huge array.
    /// </summary>
    private const int receiveChunkSize = 81920;

    /// <summary>
    /// Taken once at construction. It backs GetName and Equals.
    /// </summary>
    private readonly string serial;

    #endregion

    #region Constructors

    /// <summary>Initializes a new instance of the iOSDevice class.</summary>
    /// <param name="deviceType">The device type.</param>
    /// <param name="usbmuxdDevice">UsbmuxdDevice.</param>
    public iOSDevice(DeviceType deviceType, UsbmuxdDevice usbmuxdDevice)
    {
        // The serial is read before anything else, so two wrappers of the same device compare
        // equal.
        serial = usbmuxdDevice.Serial;
        DeviceType = deviceType;
        this.usbmuxdDevice = usbmuxdDevice;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the Device Type.
    /// </summary>
    public DeviceType DeviceType { get; private set; }

    private static ILogger<iOSDevice> Log
    {
        get { return BelridorLogging<iOSDevice>.Log; }
    }

    #endregion

    /// <summary>
    /// To get the device name.
    /// </summary>
    /// <returns>Device name.</returns>
    public string GetName()
    {
        // The name is the device serial.
        return serial;
    }

    /// <summary>
    /// Send the bleapdata to connected device.
    /// It tries to connect to port provided within the connectionString.
    /// </summary>
    /// <param name="connectionString">Port on which the client device is listening.</param>
    /// <param name="bleapData">Import file.</param>
    /// <param name="connectionTimeOut">Default 500ms(minimum) timeout is used for single port connection.</param>
    /// <returns>Task</returns>
    public async Task<bool> ExportData(string connectionString, string bleapData, uint connectionTimeOut)
    {
        bool dataSent = false;
        // Reuses an open socket. Only when none exists does it try to connect.
        bool isConnected = connection != null;
        if (!isConnected)
        {
            isConnected = await TryToMakeConnection(connectionString, connectionTimeOut);
        }

        if (isConnected)
        {
            // Calculate file size
            byte[] file = Encoding.UTF8.GetBytes(bleapData);
            // The prefix counts bytes, not characters. For example, "é" is 2 UTF-8 bytes, so "aé"
            // gives a length of 3.
            byte[] fileSizeByte = BitConverter.GetBytes(file.Length);
            if (BitConverter.IsLittleEndian)
            {
                // Turns the host-order bytes into big-endian network order, so a length of 3 goes
                // out as 00 00 00 03.
                Array.Reverse(fileSizeByte);
            }

            // Send file size
            dataSent = Send(fileSizeByte);
            // The payload is sent only if the length prefix was sent, so the receiver never gets
            // data without its length.
            if (dataSent)
            {
                // Send file
                dataSent = Send(file);
            }
        }

        return dataSent;
    }

    /// <summary>
    /// Receives data from the iOS device.
    /// Reads the data length first and then the data itself.
    /// </summary>
    /// <param name="connectionString">The connection string of the device.</param>
    /// <param name="connectionTimeOut">Timeout for connection.</param>
    /// <returns>Task.</returns>
    /// <exception cref="NoDataFoundOnConnection">While importing data.</exception>
    /// <exception cref="UsbConnectionDeniedException">If connection to device is denied.</exception>
    public async Task<string> ImportData(string connectionString, uint connectionTimeOut)
    {
        string data = string.Empty;
        // As in ExportData, an existing socket is reused and a connection is attempted only when
        // none exists.
        bool isConnected = connection != null;
        if (!isConnected)
        {
            isConnected = await TryToMakeConnection(connectionString, connectionTimeOut);
        }

        if (isConnected)
        {
            // Reads exactly the 4-byte length prefix written by the sender.
            byte[] fileLengthByteArray = new byte[4];
            var result = Receive(fileLengthByteArray, connectionTimeOut);
            if (result == ReadResult.Successful)
            {
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(fileLengthByteArray);
                }

                // After the bytes are reversed on little-endian hosts, 00 00 01 00 decodes as 256.
                uint fileLength = BitConverter.ToUInt32(fileLengthByteArray, 0);
                // Rejects announced lengths too large for one .NET array before any buffer is
                // allocated.
                if (fileLength > (uint)Array.MaxLength)
                {
                    throw new NoDataFoundOnConnection(string.Format("iOS device - {0} announced a file length of {1} bytes which cannot be received.", GetName(), fileLength));
                }

                // A zero length skips the read loop, and the method returns an empty string.
                if (fileLength > 0)
                {
                    using var receivedData = new MemoryStream();
                    // The buffer size is the smaller of the payload length and 81920. For a 100
                    // bytes payload only 100 bytes are allocated.
                    byte[] chunk = new byte[Math.Min(fileLength, (uint)receiveChunkSize)];
                    long remaining = fileLength;
                    while (remaining > 0 && result == ReadResult.Successful)
                    {
                        int chunkLength = (int)Math.Min(remaining, chunk.Length);
                        // The last slice may be shorter. For 100000 bytes the reads are 81920
                        // bytes, then a new 18080-byte buffer.
                        byte[] buffer = chunkLength == chunk.Length ? chunk : new byte[chunkLength];
                        result = Receive(buffer, connectionTimeOut);
                        if (result == ReadResult.Successful)
                        {
                            receivedData.Write(buffer, 0, chunkLength);
                            remaining -= chunkLength;
                        }
                    }

                    if (result == ReadResult.Successful)
                    {
                        // GetBuffer can be longer than the data written, so only the first Length
                        // bytes are decoded.
                        data = Encoding.UTF8.GetString(receivedData.GetBuffer(), 0, (int)receivedData.Length);
                        Log.LogInformation("Data Received from iOS device: {Data}", data);
                    }
                    else
                    {
                        Log.LogInformation("Could not receive data from the iOS device.");
                        throw new NoDataFoundOnConnection(string.Format("No bleap data found on ios device - {0}", GetName()));
                    }
                }
            }
            else
            {
                // The peer closed the socket before sending a complete length prefix.
                throw new NoDataFoundOnConnection(string.Format("Connected with iOS device - {0} but there was no data for file length to read from connection.", GetName()));
            }
        }
        else
        {
            // Reached when no socket exists and the connect attempt did not produce one, for
            // example because the port string was invalid.
            throw new UsbConnectionDeniedException(string.Format("Could not connect with iOS device - {0}", GetName()));
        }

        return data;
    }

    /// <summary>
    /// Tries to make secure connection with iOS device through muxer on the port indicated by the connectionString.
    /// </summary>
    /// <param name="connectionString">The port on which the ios device is listening.</param>
    /// <param name="connectionTimeOut">Default 500ms(minimum) timeout is used for single port connection.</param>
    /// <returns>Returns true or false based connection is succesful or not.</returns>
    public async Task<bool> TryToMakeConnection(string connectionString, uint connectionTimeOut)
    {
        bool isConnected = connection != null;
        if (!isConnected)
        {
            Log.LogInformation("Trying to Connect with iOS device on port: {Port}", connectionString);
            var port = GetConnectionPort(connectionString);
            bool isToTryConnection = true;
            if (!port.HasValue)
            {
                Log.LogInformation("Given port {Port} is not in correct format and cannot be used to connect to the iOS device.", connectionString);
                isToTryConnection = false;
            }

            if (isToTryConnection)
            {
                try
                {
                    // The retry window is the larger of the requested timeout and 500 ms. For
                    // example, 200 becomes 500, and 1500 stays 1500.
                    var cancellationToken = new CancellationTokenSource(connectionTimeOut > defaultConnectionTimeOut ? (int)connectionTimeOut : defaultConnectionTimeOut);
                    // Moves the retry loop off the caller's thread. The connection field is set by
                    // MakeConnection inside that task.
                    await Task.Run(() =>
                     {
                         this.MakeConnection(cancellationToken, port!.Value);
                     });
                    // Success is judged only by whether MakeConnection stored a socket, not by any
                    // value returned from the task.
                    isConnected = connection != null;
                    if (isConnected)
                    {
                        Log.LogInformation("Connected to iOS device.");
                    }
                    else
                    {
                        Log.LogInformation("Connection with iOS device failed.");
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                }
            }
        }
        else
        {
            Log.LogInformation("iOS device is already connected.");
        }

        return isConnected;
    }

    /// <summary>
    /// This function helps to read all the incoming data from iOS device.
    /// </summary>
    /// <param name="data">Data exchanged from the device.</param>
    /// <param name="connectionTimeOut">ConnectionTimeOut.</param>
    /// <exception cref="UsbConnectionLostException">If there is any exception on connection.</exception>
    /// <returns>Returns ReadResult of according to data read from iOS device.</returns>
    private ReadResult Receive(byte[] data, uint connectionTimeOut)
    {
        // The status stays Successful unless the peer closes the socket before the buffer is full.
        ReadResult receiveStatus = ReadResult.Successful;
        int expectedLength = data.Length;
        int expectedLengthToRead = expectedLength;
        int readIndex = 0;

        try
        {
            while (expectedLengthToRead > 0)
            {
                byte[] read = new byte[expectedLengthToRead];
                // The timeout is applied to every read, in milliseconds. A read that times out
                // throws, which is reported as a lost connection.
                connection!.ReceiveTimeout = (int)connectionTimeOut;
                int status = connection.Receive(read, expectedLengthToRead, SocketFlags.None);

                // A zero-byte read means the peer closed the socket, so the partly filled buffer
                // is reported as NoDataOnStream.
                if (status == 0)
                {
                    Log.LogInformation("There is no data present on the connection.");
                    receiveStatus = ReadResult.NoDataOnStream;
                    break;
                }
                else
                {
                    // A receive may return fewer bytes than asked for. The bytes are appended at
                    // readIndex and the loop asks for the rest.
                    for (uint i = 0; i < status; i++)
                    {
                        data[readIndex + i] = read[i];
                    }

                    readIndex += status;
                    expectedLengthToRead -= status;
                }
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
            // Any socket error, including a timeout, is turned into UsbConnectionLostException
            // rather than returned as a status.
            throw new UsbConnectionLostException(string.Format("Connection lost with iOS device - {0}", GetName()));
        }

        return receiveStatus;
    }

    /// <summary>
    /// This function wraps writing data to the connection stream.
    /// </summary>
    /// <param name="data">Data to be send to the remote end.</param>
    /// <returns>Returns true or false based on data send is succesful or not.</returns>
    private bool Send(byte[] data)
    {
        bool isSent = true;
        try
        {
            // A zero-byte send, or any exception, counts as failure.
            if (connection!.Send(data, data.Length, SocketFlags.None) == 0)
            {
                isSent = false;
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
            isSent = false;
        }

        return isSent;
    }

    /// <summary>
    /// Makes the connection with iOS device.
    /// </summary>
    /// <param name="cancellationTokenSource">Cancellation token source.</param>
    /// <param name="port">Port to connect to.</param>
    private void MakeConnection(CancellationTokenSource cancellationTokenSource, ushort port)
    {
        // Keeps retrying until a socket is obtained or the token's timer expires.
        while (!cancellationTokenSource.IsCancellationRequested && connection == null)
        {
            try
            {
                this.connection = this.usbmuxdDevice.Connect(port);
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                // The first exception from Connect ends the retries, leaving the connection null.
                break;
            }
        }
    }

    /// <summary>Get connection port.</summary>
    /// <param name="connectionString">connectionString.</param>
    /// <returns>ushort value if able to parse, else returns null.</returns>
    private static ushort? GetConnectionPort(string connectionString)
    {
        ushort port = 0;
        // Accepts only a plain number from 0 to 65535. Anything else, such as "abc" or "70000",
        // gives null.
        if (!ushort.TryParse(connectionString, out port))
        {
            return null;
        }

        return port;
    }

    /// <inheritdoc/>
    public void Disconnect()
    {
        if (connection != null)
        {
            // Setting the field to null lets the next import or export open a fresh connection.
            connection.Dispose();
            connection = null;
        }
    }

    /// <inheritdoc/>
    public void Dispose()
    {
        this.Disconnect();
    }

    public override bool Equals(object? obj)
    {
        bool result = false;
        iOSDevice? obj1 = obj as iOSDevice;
        if (obj1 != null)
        {
            // Two wrappers are equal when their serials match, whatever their socket state or
            // device type.
            result = serial.Equals(obj1.serial);
        }

        return result;
    }

    /// <summary>Devices equal by serial hash alike, so Distinct drops a device listed twice.</summary>
    public override int GetHashCode() => serial.GetHashCode();
}
