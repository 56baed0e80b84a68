/*
 * Limit-adjust command for lowering tilt, carrying one action string.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class ShadeLimitLowerTiltCommand : LeapCommand
	{
		public ShadeLimitRaiseLowerParameters ShadeLimitLowerTiltParameters { get; set; }
	}
}
