/*
 * Converts text to and from the protocol's string form: a two-byte byte count, most significant
 * byte first, followed by the UTF-8 bytes. Encoding and validation share one length check that
 * rejects strings over 65535 encoded bytes. TryCreate reads the same form back from a byte reader.
 */
namespace Belridor.Mqtt.Protocol;

using Belridor.Mqtt.Exceptions;
using System.Text;

internal static class ProtocolStringUtilities
{
	#region Extension methods

	/// <summary>
	/// Gets the protocol byte count based on the encoding used, which is UTF8.
	/// </summary>
	/// <param name="text">String to be checked</param>
	/// <returns>The number of bytes in the string</returns>
	public static int GetProtocolByteCount(this string text)
	{
		return UTF8Encoding.UTF8.GetByteCount(text);
	}

	/// <summary>
	/// For "abc" the result is 0, 3, 'a', 'b', 'c', five bytes in all. Null gives just the two zero
	/// length bytes, exactly what an empty string produces.
	/// </summary>
	public static byte[] ToProtocolBytes(this string? text)
	{
		if (text == null)
		{
			// Just send an empty string
			return new byte[] { 0, 0 };
		}

		int byteCount = text.GetAndValidateByteCount();

		// This cast is safe because of the length validation work done above
		ushort protocolStringLengthBytesCount = (ushort)byteCount;

		var bytes = new byte[byteCount + 2]; // Length of the text plus the length bytes

		// Set length bytes.
		bytes[0] = protocolStringLengthBytesCount.GetMostSignificantByte();
		bytes[1] = protocolStringLengthBytesCount.GetLeastSignificantByte();

		// Copy the protocol string
		Encoding.UTF8.GetBytes(text, 0, text.Length, bytes, 2);

		return bytes;
	}

	/// <summary>
	/// Null passes without a check; only non-null text can throw StringLengthException.
	/// </summary>
	public static void ValidateProtocolString(this string? text)
	{
		text?.GetAndValidateByteCount();
	}

	/// <summary>
	/// Measures the UTF-8 byte count, not the character count, so multi-byte characters reach the
	/// limit sooner.
	/// </summary>
	private static int GetAndValidateByteCount(this string text)
	{
		int byteCount = text.GetProtocolByteCount();

		if (byteCount > ushort.MaxValue)
		{
			throw new StringLengthException(text.Length, ushort.MaxValue);
		}

		return byteCount;
	}

	#endregion

	#region Static Methods

	/// <summary>
	/// Reads the two length bytes, then exactly that many bytes. If either read fails, the result
	/// is null and the method returns false.
	/// </summary>
	public static bool TryCreate(IByteReader byteReader, out string? stringCreated)
	{
		if (byteReader.TryReadUShort(out ushort length))
		{
			if (byteReader.TryReadBytes(length, out byte[] stringBytes))
			{
				stringCreated = Encoding.UTF8.GetString(stringBytes);

				return true;
			}
		}

		stringCreated = null;

		return false;
	}

	#endregion
}
