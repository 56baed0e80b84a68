/*
 * Parameterless load-controller request carrying only the ShadeLimitSaveClosedTilt command type.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class ShadeLimitSaveClosedTiltRequest : ShadeLeapCommandRequestBase
	{
		public ShadeLimitSaveClosedTiltRequest(string shadeId)
			: base(shadeId, LeapCommandTypes.ShadeLimitSaveClosedTilt)
		{
		}
	}
}
