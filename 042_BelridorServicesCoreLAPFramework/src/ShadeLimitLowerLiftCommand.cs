/*
 * Limit-adjust command for lowering lift, carrying one action string.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class ShadeLimitLowerLiftCommand : LeapCommand
	{
		public ShadeLimitRaiseLowerParameters ShadeLimitLowerLiftParameters { get; set; }
	}
}
