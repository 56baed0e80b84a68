/*
 * Builds a zone request carrying a parameterless RaiseTilt command. The body assigned here matches
 * the one the base already built.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class RaiseTiltRequest : ZoneLeapCommandRequestBase
	{
		public RaiseTiltRequest(uint shadeGroupId)
			: base(shadeGroupId, LeapCommandTypes.RaiseTilt)
		{
			Body = new LeapCommandRequestBody()
			{
				Command = new LeapCommand()
				{
					CommandType = LeapCommandTypes.RaiseTilt,
				}
			};
		}
	}
}
