/*
 * Builds a zone request carrying a parameterless LowerLift command. The body assigned here matches
 * the one the base already built.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class LowerLiftRequest : ZoneLeapCommandRequestBase
	{
		public LowerLiftRequest(uint shadeGroupId)
			: base(shadeGroupId, LeapCommandTypes.LowerLift)
		{
			Body = new LeapCommandRequestBody()
			{
				Command = new LeapCommand()
				{
					CommandType = LeapCommandTypes.LowerLift,
				}
			};
		}
	}
}
