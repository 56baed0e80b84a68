/*
 * Builds a load-controller request that adjusts the raise lift limit, passing the caller's action
 * string through unchanged.
 */
using System;

namespace Belridor.Services.Core.LAPFramework
{
	public class ShadeLimitRaiseLiftRequest : ShadeLeapCommandRequestBase
	{
		public ShadeLimitRaiseLiftRequest(string shadeId, string action)
			: base(shadeId, LeapCommandTypes.ShadeLimitRaiseLift)
		{
			// Replaces the base body because parameters are needed. The command type is set
			// explicitly since this command class does not set it.
			Body = new LeapCommandRequestBody()
			{
				Command = new ShadeLimitRaiseLiftCommand()
				{
					CommandType = LeapCommandTypes.ShadeLimitRaiseLift,
					ShadeLimitRaiseLiftParameters = new ShadeLimitRaiseLowerParameters()
					{
						Action = action
					}
				}
			};
		}
	}
}
