/*
 * Reply to a firmware image definition read; its body holds the returned FirmwareImage.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class ReadFirmwareImageDefinitionCommandResponse : LeapCommandResponse
	{
		public ReadFirmwareImageDefinitionCommandResponseBody Body { get; set; }
	}

	public class ReadFirmwareImageDefinitionCommandResponseBody : LeapCommandResponseBody
	{
		public FirmwareImage FirmwareImage { get; set; }
	}
}
