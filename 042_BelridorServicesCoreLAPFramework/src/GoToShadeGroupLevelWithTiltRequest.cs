/*
 * Builds a zone create request under the level-with-tilt command type. It carries only a level.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class GoToShadeGroupLevelWithTiltRequest : ZoneLeapCommandRequestBase
	{
		public GoToShadeGroupLevelWithTiltRequest(uint shadeGroupId, double level)
			: base(shadeGroupId, LeapCommandTypes.GoToShadeLevelWithTilt)
		{
			// The whole body is replaced, so the base's placeholder command is discarded.
			Body = new LeapCommandRequestBody()
			{
				Command = new GoToShadeGroupLevelWithTiltCommand()
				{
					CommandType = LeapCommandTypes.GoToShadeLevelWithTilt,
					ShadeWithTiltLevelParameters = new ShadeLevelParameters()
					{
						Level = level
					}
				}
			};
		}
	}
}
