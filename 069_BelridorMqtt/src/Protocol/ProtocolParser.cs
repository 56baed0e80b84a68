/*
 * Reads the fixed header byte, finds its packet type and delegates to that type's ParseFunction;
 * null means no byte was read or no parser exists.
 */
namespace Belridor.Mqtt.Protocol;

internal static class ProtocolParser
{
	#region Static methods

	public static IControlPacket? Parse(IByteReader byteReader, IProtocolBehavior protocolBehavior)
	{
		if (byteReader.TryReadByte(out byte fixedHeaderByte))
		{
			var packetType = ControlPacketType.GetFromByteValue(fixedHeaderByte);

			if (packetType.ParseFunction != null)
			{
				return packetType.ParseFunction.Invoke(fixedHeaderByte, byteReader, protocolBehavior);
			}
		}

		return null;
	}

	#endregion
}
