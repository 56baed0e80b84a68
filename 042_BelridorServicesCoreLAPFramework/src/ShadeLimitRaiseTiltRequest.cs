/*
 * Builds a load-controller request that adjusts the raise tilt limit, passing the caller's action
 * string through unchanged.
 */
using System;

namespace Belridor.Services.Core.LAPFramework
{
	public class ShadeLimitRaiseTiltRequest : ShadeLeapCommandRequestBase
	{
		public ShadeLimitRaiseTiltRequest(string shadeId, string action)
			: base(shadeId, LeapCommandTypes.ShadeLimitRaiseTilt)
		{
			// Replaces the base body because parameters are needed. The command type is set
			// explicitly since this command class does not set it.
			Body = new LeapCommandRequestBody()
			{
				Command = new ShadeLimitRaiseTiltCommand()
				{
					CommandType = LeapCommandTypes.ShadeLimitRaiseTilt,
					ShadeLimitRaiseTiltParameters = new ShadeLimitRaiseLowerParameters()
					{
						Action = action
					}
				}
			};
		}
	}
}
