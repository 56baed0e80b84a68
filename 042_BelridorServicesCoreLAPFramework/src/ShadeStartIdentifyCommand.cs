/*
 * Identify command for a load controller. Its constructor presets StartIdentify, so only the
 * timeout is supplied.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class ShadeStartIdentifyCommand : LeapCommand
	{
		public ShadeIdentifyParameters IdentifyParameters { get; set; }

		public ShadeStartIdentifyCommand()
		{
			CommandType = LeapCommandTypes.StartIdentify;
		}
	}
}
