/*
 * Builds a create request that moves a zone's shades to one level through the zone's command
 * processor.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class GoToShadeGroupLevelRequest : ZoneLeapCommandRequestBase
    {
		public GoToShadeGroupLevelRequest(uint shadeGroupId, double level)
			: base(shadeGroupId, LeapCommandTypes.GoToShadeLevel)
		{
			// Overwrites the base's bare command, and DelayTime is left unset.
			Body = new LeapCommandRequestBody()
			{
				Command = new GoToShadeLevelCommand()
				{
					CommandType = LeapCommandTypes.GoToShadeLevel,
                    ShadeLevelParameters = new ShadeLevelParameters()
					{
						Level = level,
					}
				}
			};
		}
	}
}
