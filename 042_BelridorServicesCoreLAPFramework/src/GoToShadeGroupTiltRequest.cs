/*
 * Builds a zone request that sets only the tilt of a zone's shades.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class GoToShadeGroupTiltRequest : ZoneLeapCommandRequestBase
	{
		public GoToShadeGroupTiltRequest(uint shadeGroupId, double tilt)
			: base(shadeGroupId, LeapCommandTypes.GoToTilt)
		{
			// GoToTiltCommand's constructor already sets this command type, and the assignment
			// below repeats it.
			Body = new LeapCommandRequestBody()
			{
				Command = new GoToTiltCommand()
				{
					CommandType = LeapCommandTypes.GoToTilt,
					TiltParameters = new ShadeLevelWithTiltOnlyParameters()
					{
						Tilt = tilt,
					}
				}
			};
		}
	}
}
