/*
 * Parameterless load-controller request carrying only the ShadeLimitSaveOpenTilt command type.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class ShadeLimitSaveOpenTiltRequest : ShadeLeapCommandRequestBase
	{
		public ShadeLimitSaveOpenTiltRequest(string shadeId)
			: base(shadeId, LeapCommandTypes.ShadeLimitSaveOpenTilt)
		{
		}
	}
}
