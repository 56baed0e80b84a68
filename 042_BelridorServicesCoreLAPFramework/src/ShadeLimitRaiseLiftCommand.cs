/*
 * Limit-adjust command for raising lift, carrying one action string.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class ShadeLimitRaiseLiftCommand : LeapCommand
	{
		public ShadeLimitRaiseLowerParameters ShadeLimitRaiseLiftParameters { get; set; }
	}
}
