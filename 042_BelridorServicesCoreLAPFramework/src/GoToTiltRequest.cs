/*
 * Builds a load-controller request that sets only a shade's tilt, optionally after a delay.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class GoToTiltRequest : ShadeLeapCommandRequestBase
	{
		public GoToTiltRequest(string shadeId, double tilt)
			: base(shadeId, LeapCommandTypes.GoToTilt)
		{
			// The command type comes from GoToTiltCommand's constructor, and DelayTime stays unset
			// here.
			Body = new LeapCommandRequestBody()
			{
				Command = new GoToTiltCommand()
				{
					TiltParameters = new ShadeLevelWithTiltOnlyParameters()
					{
						Tilt = tilt,
                    }
				}
			};
		}

		/// <summary>
		/// Same as the two-argument form, with the delay string passed through unchanged.
		/// </summary>
		public GoToTiltRequest(string shadeId, double tilt, string delayTime)
			: base(shadeId, LeapCommandTypes.GoToTilt)
		{
			Body = new LeapCommandRequestBody()
			{
				Command = new GoToTiltCommand()
				{
					TiltParameters = new ShadeLevelWithTiltOnlyParameters()
					{
						Tilt = tilt,
						DelayTime = delayTime
					}
				}
			};
		}
	}
}
