/*
 * Command shape for a zone's level-with-tilt move, carrying a level and a delay but no tilt.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
	public class GoToShadeGroupLevelWithTiltCommand : LeapCommand
	{
        public ShadeLevelParameters ShadeWithTiltLevelParameters { get; set; }
	}
}
