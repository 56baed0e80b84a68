/*
 * Tilt-only command. Its constructor presets the command type, and its parameters carry a tilt and
 * an optional delay.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class GoToTiltCommand : LeapCommand
    {
        public ShadeLevelWithTiltOnlyParameters TiltParameters { get; set; }

        public GoToTiltCommand()
		{
			CommandType = LeapCommandTypes.GoToTilt;
		}
	}
}
