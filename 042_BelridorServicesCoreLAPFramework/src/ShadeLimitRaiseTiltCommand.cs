/*
 * Limit-adjust command for raising tilt, carrying one action string.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class ShadeLimitRaiseTiltCommand : LeapCommand
	{
		public ShadeLimitRaiseLowerParameters ShadeLimitRaiseTiltParameters { get; set; }
	}
}
