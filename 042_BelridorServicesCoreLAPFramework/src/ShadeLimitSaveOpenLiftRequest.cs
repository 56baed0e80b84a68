/*
 * Parameterless load-controller request carrying only the ShadeLimitSaveOpenLift command type.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class ShadeLimitSaveOpenLiftRequest : ShadeLeapCommandRequestBase
	{
		public ShadeLimitSaveOpenLiftRequest(string shadeId)
			: base(shadeId, LeapCommandTypes.ShadeLimitSaveOpenLift)
		{
		}
	}
}
