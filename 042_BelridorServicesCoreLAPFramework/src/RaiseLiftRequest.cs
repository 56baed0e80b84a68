/*
 * Builds a zone request carrying a parameterless RaiseLift command. The body assigned here matches
 * the one the base already built.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class RaiseLiftRequest : ZoneLeapCommandRequestBase
	{
		public RaiseLiftRequest(uint shadeGroupId)
			: base(shadeGroupId, LeapCommandTypes.RaiseLift)
		{
			Body = new LeapCommandRequestBody()
			{
				Command = new LeapCommand()
				{
					CommandType = LeapCommandTypes.RaiseLift,
				}
			};
		}
	}
}
