/*
 * Parameterless load-controller request carrying only the ShadeLimitSaveClosedLift command type.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class ShadeLimitSaveClosedLiftRequest : ShadeLeapCommandRequestBase
	{
		public ShadeLimitSaveClosedLiftRequest(string shadeId)
			: base(shadeId, LeapCommandTypes.ShadeLimitSaveClosedLift)
		{
		}
	}
}
