/*
 * Builds a load-controller request that moves one shade to a level and a tilt together, optionally
 * after a delay.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class GoToShadeLevelWithTiltRequest : ShadeLeapCommandRequestBase
	{
		public GoToShadeLevelWithTiltRequest(string shadeId, double level, double tilt)
			: base(shadeId, LeapCommandTypes.GoToShadeLevelWithTilt)
		{
			// CommandType is set by GoToShadeLevelWithTiltCommand's constructor, so only the
			// parameters are filled, and DelayTime stays unset.
			Body = new LeapCommandRequestBody()
			{
				Command = new GoToShadeLevelWithTiltCommand()
				{
					ShadeWithTiltLevelParameters = new ShadeLevelWithTiltParameters()
					{
						Level = level,
						Tilt = tilt
					}
				}
			};
		}

		/// <summary>
		/// Adds a delay string, copied into the same parameters object that holds the level and
		/// tilt.
		/// </summary>
		public GoToShadeLevelWithTiltRequest(string shadeId, double level, double tilt, string delayTime)
			: base(shadeId, LeapCommandTypes.GoToShadeLevelWithTilt)
		{
			Body = new LeapCommandRequestBody()
			{
				Command = new GoToShadeLevelWithTiltCommand()
				{
					ShadeWithTiltLevelParameters = new ShadeLevelWithTiltParameters()
					{
						Level = level,
						Tilt = tilt,
						DelayTime = delayTime
					}
				}
			};
		}
	}
}
