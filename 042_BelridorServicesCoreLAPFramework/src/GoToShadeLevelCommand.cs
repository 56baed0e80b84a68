/*
 * Shade level command. Its constructor presets the command type, so request builders need not set
 * it.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class GoToShadeLevelCommand : LeapCommand
	{
        public ShadeLevelParameters ShadeLevelParameters { get; set; }

		public GoToShadeLevelCommand()
		{
			CommandType = LeapCommandTypes.GoToShadeLevel;
		}
	}
}
