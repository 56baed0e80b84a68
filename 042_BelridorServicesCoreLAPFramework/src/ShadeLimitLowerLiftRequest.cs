/*
 * Builds a load-controller request that adjusts the lower lift limit, passing the caller's action
 * string through unchanged.
 */
using System;

namespace Belridor.Services.Core.LAPFramework
{
	public class ShadeLimitLowerLiftRequest : ShadeLeapCommandRequestBase
	{
		public ShadeLimitLowerLiftRequest(string shadeId, string action)
			: base(shadeId, LeapCommandTypes.ShadeLimitLowerLift)
		{
			// Replaces the base body because parameters are needed. The command type is set
			// explicitly since this command class does not set it.
			Body = new LeapCommandRequestBody()
			{
				Command = new ShadeLimitLowerLiftCommand()
				{
					CommandType = LeapCommandTypes.ShadeLimitLowerLift,
					ShadeLimitLowerLiftParameters = new ShadeLimitRaiseLowerParameters
					{
						Action = action
					}
				}
			};
		}
	}
}
