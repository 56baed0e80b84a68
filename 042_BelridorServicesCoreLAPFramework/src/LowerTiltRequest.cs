/*
 * Builds a zone request carrying a parameterless LowerTilt command. The body assigned here matches
 * the one the base already built.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class LowerTiltRequest : ZoneLeapCommandRequestBase
	{
		public LowerTiltRequest(uint shadeGroupId)
			: base(shadeGroupId, LeapCommandTypes.LowerTilt)
		{
			Body = new LeapCommandRequestBody()
			{
				Command = new LeapCommand()
				{
					CommandType = LeapCommandTypes.LowerTilt,
				}
			};
		}
	}
}
