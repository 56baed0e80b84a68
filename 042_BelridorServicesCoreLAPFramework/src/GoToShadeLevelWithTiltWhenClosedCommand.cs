/*
 * Carries a level and a tilt. Unlike its siblings, callers must set its command type.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class GoToShadeLevelWithTiltWhenClosedCommand : LeapCommand
    {
		public ShadeLevelWithTiltParameters ShadeWithTiltWhenClosedLevelParameters { get; set; }
	}
}
