/*
 * Turns a 32-bit value into four bytes and back, most significant byte first, the same order the
 * stream reader and writer use for a ushort. The saved session uses it for its packet count.
 */
namespace Belridor.Mqtt;

internal static class IntUtilities
{
    /// <summary>
    /// Creates an int from four bytes; 0, 0, 1, 2 give 258.
    /// </summary>
    public static int Create(this byte[] bytes)
    {
        int value = 0;
        for (int index = 0; index < Constants.NumberOfBytesInInt; index++)
        {
            value = (value << Constants.BitsPerByte) | bytes[index];
        }

        return value;
    }

    public static byte[] GetBytes(this int value)
    {
        var bytes = new byte[Constants.NumberOfBytesInInt];
        for (int index = bytes.Length - 1; index >= 0; index--)
        {
            bytes[index] = (byte)value;
            value >>= Constants.BitsPerByte;
        }

        return bytes;
    }
}
