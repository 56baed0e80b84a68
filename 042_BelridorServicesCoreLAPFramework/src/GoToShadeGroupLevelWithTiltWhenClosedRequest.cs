/*
 * Builds a zone request that sends both a level and a tilt under the when-closed command type.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class GoToShadeGroupLevelWithTiltWhenClosedRequest : ZoneLeapCommandRequestBase
    {
		public GoToShadeGroupLevelWithTiltWhenClosedRequest(uint shadeGroupId, double level, double tilt)
			: base(shadeGroupId, LeapCommandTypes.GoToShadeLevelWithTiltWhenClosed)
		{
			// CommandType has to be set here because GoToShadeLevelWithTiltWhenClosedCommand has
			// no constructor that sets it.
			Body = new LeapCommandRequestBody()
			{
				Command = new GoToShadeLevelWithTiltWhenClosedCommand()
				{
					CommandType = LeapCommandTypes.GoToShadeLevelWithTiltWhenClosed,
                    ShadeWithTiltWhenClosedLevelParameters = new ShadeLevelWithTiltParameters()
					{
						Level = level,
						Tilt = tilt
					}
				}
			};
		}
	}
}
