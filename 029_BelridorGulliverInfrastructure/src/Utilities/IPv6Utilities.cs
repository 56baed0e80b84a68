/*
 * Builds an RFC 4193 unique local IPv6 prefix for this machine. An NTP-format timestamp of the
 * current UTC time and the machine's MAC address in modified EUI-64 form are joined as 32 hex
 * digits, decoded to bytes and hashed with SHA-1. The last 40 bits of the hash become the Global
 * ID. The result is "fd", the Global ID and subnet 0001, written as four colon-separated groups of
 * four hex digits; each step logs its failure and rethrows.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.HardwareInformation;
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Microsoft.Extensions.Logging;
using System.Globalization;

namespace Belridor.Gulliver.Infrastructure.Utilities;

[BelridorLoggingAttribute]
public static partial class IPv6Utilities
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    private const string MidTextForMacToEUI64 = "fffe";
    private const string PrefiXForUniqueIPv6Address = "fd";
    private const string SubnetId = "0001";
    private const byte HexMacAddressLength = 12;

    public static string GetAllAlphanumericChars(string input)
    {
        // Strips every non-word character, so "00-1A:2b" becomes "001A2b"; underscores and other
        // word characters are kept.
        return Regex.Replace(input, @"[^\w]", "");
    }

    /// <summary>
    /// Converts the MAC address to the EUI - 64 format. Reference from RFC4291
    /// </summary>
    /// <param name="macAddress">Mac Address</param>
    /// <returns>MAC address in EUI-64 format</returns>
    public static string ConvertMacAddressInEUI64Format(string macAddress)
    {
        if (string.IsNullOrWhiteSpace(macAddress))
            throw new ArgumentException("Mac address should not be null or empty.");

        macAddress = GetAllAlphanumericChars(macAddress.ToLower());

        if (macAddress.Length != HexMacAddressLength)
            throw new ArgumentException("Invalid mac address format.");

        string subNetworkID = macAddress.Substring(0, 6);
        string hostName = macAddress.Substring(6, 6);
        var leftStr = new StringBuilder(ConvertHexToBinary(macAddress.Substring(0, 2)));
        // Flips the seventh of the eight bits (value 2), the universal/local bit. For
        // "00:1a:2b:3c:4d:5e", the first byte 00 becomes 02, giving "021a2bfffe3c4d5e" and then
        // "021a:2bff:fe3c:4d5e".
        leftStr[6] = (leftStr[6] == '0') ? '1' : '0';
        // After the flipped first byte come the next two bytes, then fffe, then the last three
        // bytes, 16 hex digits in all.
        var eui64Format = ConvertBinaryToHex(leftStr.ToString()) + subNetworkID.Remove(0, 2) + MidTextForMacToEUI64 + hostName;
        return ConvertToColonHexNotaion(eui64Format);
    }

    /// <summary>
    /// Generates the global identifier according to RFC4193
    /// </summary>
    /// <returns>Global ID</returns>
    public static string GenerateUniqueLocalIPv6NetworkAddress()
    {
        ulong ntpTimestamp;
        try
        {
            ntpTimestamp = DateTime.UtcNow.ToNTPTimestamp();
        }
        catch (Exception exp)
        {
            Log.LogError(exp, "IPv6 ULA generation: error occurred while generating NTP timestamp");
            throw;
        }
        return GenerateGlobalIdFromNTPAndMacAddress(ntpTimestamp, GetMACAddressOfLocalMachine());
    }

    /// <summary>
    /// Gets the MAC address of local machine using HardwareInformation dll's
    /// </summary>
    private static string GetMACAddressOfLocalMachine()
    {
        string macAddress = string.Empty;

        try
        {
            macAddress = NetworkAdapterConfigurationInfoProvider.MACAddress;
        }
        catch (Exception ex)
        {
            // If the hardware information property throws, the error is logged and the adapter
            // scan is tried. An exception from that second call propagates to the caller.
            Log.LogError(ex);
            //Try getting Mac with our own adapter iteration if any exeption is received from HWI call
            macAddress = NetworkAdapterConfigurationInfoProvider.GetMACAddress();
        }

        return macAddress;
    }

    internal static string GenerateGlobalIdFromNTPAndMacAddress(ulong ntpTimestamp, string macAddress)
    {
        // Sixteen lowercase, zero-padded hex digits, holding the full 64 bits of the timestamp.
        var ntpTimestampHex = string.Format(CultureInfo.InvariantCulture, "{0:x16}", ntpTimestamp);
        // Removes colons and dashes and regroups the MAC as, e.g., "001a:2b3c:4d5e". The EUI-64
        // step strips the separators again.
        var macAddressStr = ConvertToColonHexNotaion(macAddress).ToLower();
        string formattedMacAddress;
        try
        {
            formattedMacAddress = ConvertMacAddressInEUI64Format(macAddressStr).Replace(":", "").ToLower();
        }
        catch (Exception exp)
        {
            Log.LogError(exp, "IPv6 ULA generation: error occurred while converting mac address to EUI-64 format");
            throw;
        }
        // Sixteen hex digits of timestamp plus sixteen of EUI-64 give 32 digits, that is 16 bytes
        // for the hash.
        var stringToBeHashed = string.Format(CultureInfo.InvariantCulture, "{0}{1}", ntpTimestampHex, formattedMacAddress);
        string sha1;
        try
        {
            sha1 = ComputeSHA1Hash(stringToBeHashed);
        }
        catch (Exception exp)
        {
            Log.LogError(exp, "IPv6 ULA generation: error occurred while computing sha-1 hash");
            throw;
        }
        // SHA-1 gives 40 hex digits and the last 10 are the 40-bit Global ID. "fd" plus those 10
        // digits plus "0001" makes 16 digits, e.g. "fdab:cdef:0123:0001".
        var ulaSubnetID = sha1.Substring(sha1.Length - 10);

        return ConvertToColonHexNotaion(PrefiXForUniqueIPv6Address + ulaSubnetID + SubnetId);

    }

    private static string ComputeSHA1Hash(string hexInput)
    {
        using (System.Security.Cryptography.SHA1 sha1 = System.Security.Cryptography.SHA1.Create())
        {
            // The input is decoded from hex before hashing, so the hash covers the raw bytes, not
            // the text. The output is lowercase hex without dashes.
            return BitConverter.ToString(sha1.ComputeHash(ConvertHexStringToByteArray(hexInput))).Replace("-", "").ToLower();
        }
    }

    /// <summary>
    /// Converts the hex string to byte array.
    /// </summary>
    /// <param name="hexString">Hexa decimal string</param>
    /// <returns>Byte array</returns>
    private static byte[] ConvertHexStringToByteArray(string hexString)
    {
        // Odd length is rejected because each byte needs exactly two digits.
        if (hexString.Length % 2 != 0)
            throw new ArgumentException("The binary key cannot have an odd number of digits");

        byte[] returnValue = new byte[hexString.Length / 2];

        for (int i = 0; i < returnValue.Length; i++)
        {
            string twoDigitHexByte = hexString.Substring(i * 2, 2);
            returnValue[i] = byte.Parse(twoDigitHexByte, System.Globalization.NumberStyles.HexNumber,CultureInfo.InvariantCulture);
        }

        return returnValue;
    }

    private static string ConvertHexToBinary(string hexString)
    {
        // Each hex digit becomes four left-padded bits, so "0a" gives "00001010".
        return Convert.ToString(Convert.ToInt64(hexString, 16), 2).PadLeft(hexString.Length * 4, '0');
    }

    private static string ConvertBinaryToHex(string binaryString)
    {
        // Writes binaryString.Length / 4 zero-padded hex digits, so "00000010" gives "02".
        // Convert.ToInt32 limits the input to 32 bits.
        return Convert.ToInt32(binaryString, 2).ToString(string.Format(CultureInfo.InvariantCulture, "x{0}", binaryString.Length / 4));
    }

    private static string ConvertToColonHexNotaion(string hexString)
    {
        hexString = hexString.Replace(":", "").Replace("-", "");
        // Inserts a colon after every four characters except at the end, so "fd12345678900001"
        // becomes "fd12:3456:7890:0001".
        return Regex.Replace(hexString, @"....(?!$)", "$0:");
    }
}
