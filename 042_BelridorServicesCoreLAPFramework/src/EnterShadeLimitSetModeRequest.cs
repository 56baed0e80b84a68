/*
 * Load-controller request whose body is only the EnterShadeLimitSetMode command type, all built by
 * the base.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class EnterShadeLimitSetModeRequest : ShadeLeapCommandRequestBase
	{
		public EnterShadeLimitSetModeRequest(string shadeId)
			: base(shadeId, LeapCommandTypes.EnterShadeLimitSetMode)
		{
		}
	}
}
