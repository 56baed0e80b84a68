/*
 * Builds a load-controller request that sends a level and a tilt under the when-closed command
 * type.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class GoToShadeLevelWithTiltWhenClosedRequest : ShadeLeapCommandRequestBase
    {
		public GoToShadeLevelWithTiltWhenClosedRequest(string shadeId,double level,double tilt)
			: base(shadeId, LeapCommandTypes.GoToShadeLevelWithTiltWhenClosed)
		{
			// The command type is assigned explicitly because this command class has no
			// constructor that sets it.
			Body = new LeapCommandRequestBody()
			{
				Command = new GoToShadeLevelWithTiltWhenClosedCommand()
				{
					CommandType = LeapCommandTypes.GoToShadeLevelWithTiltWhenClosed,
                    ShadeWithTiltWhenClosedLevelParameters = new ShadeLevelWithTiltParameters()
					{
						Tilt = tilt,
						Level = level,
					}
				}
			};
		}
	}
}
