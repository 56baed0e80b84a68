/*
 * Load-controller request whose body is only the ExitShadeLimitSetMode command type, all built by
 * the base.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class ExitShadeLimitSetModeRequest : ShadeLeapCommandRequestBase
	{
		public ExitShadeLimitSetModeRequest(string shadeId)
			: base(shadeId, LeapCommandTypes.ExitShadeLimitSetMode)
		{
		}
	}
}
