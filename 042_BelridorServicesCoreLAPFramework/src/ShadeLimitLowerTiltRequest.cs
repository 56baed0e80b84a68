/*
 * Builds a load-controller request that adjusts the lower tilt limit, passing the caller's action
 * string through unchanged.
 */
using System;

namespace Belridor.Services.Core.LAPFramework
{
	public class ShadeLimitLowerTiltRequest : ShadeLeapCommandRequestBase
	{
		public ShadeLimitLowerTiltRequest(string shadeId, string action)
			: base(shadeId, LeapCommandTypes.ShadeLimitLowerTilt)
		{
			// Replaces the base body because parameters are needed. The command type is set
			// explicitly since this command class does not set it.
			Body = new LeapCommandRequestBody()
			{
				Command = new ShadeLimitLowerTiltCommand()
				{
					CommandType = LeapCommandTypes.ShadeLimitLowerTilt,
					ShadeLimitLowerTiltParameters = new ShadeLimitRaiseLowerParameters()
					{
						Action = action
					}
				}
			};
		}
	}
}
