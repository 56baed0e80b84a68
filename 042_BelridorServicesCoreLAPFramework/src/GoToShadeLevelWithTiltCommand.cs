/*
 * Level-and-tilt command. Its constructor presets the command type, so callers supply only the
 * parameters.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class GoToShadeLevelWithTiltCommand : LeapCommand
    {
		public ShadeLevelWithTiltParameters ShadeWithTiltLevelParameters { get; set; }

		public GoToShadeLevelWithTiltCommand()
		{
			CommandType = LeapCommandTypes.GoToShadeLevelWithTilt;
		}
	}
}
