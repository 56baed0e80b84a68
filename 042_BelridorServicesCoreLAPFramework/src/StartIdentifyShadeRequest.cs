/*
 * Builds a load-controller request that starts identification with a timeout string.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class StartIdentifyShadeRequest : ShadeLeapCommandRequestBase
	{
		public StartIdentifyShadeRequest(string shadeId, string timeoutDuration)
			: base(shadeId, LeapCommandTypes.StartIdentify)
		{
			// Replaces the base body so the command can carry its timeout. The command type is
			// preset by ShadeStartIdentifyCommand.
			Body = new LeapCommandRequestBody()
			{
				Command = new ShadeStartIdentifyCommand()
				{
					IdentifyParameters = new ShadeIdentifyParameters()
					{
						TimeOutDuration = timeoutDuration
					}
				}
			};
		}
	}
}
