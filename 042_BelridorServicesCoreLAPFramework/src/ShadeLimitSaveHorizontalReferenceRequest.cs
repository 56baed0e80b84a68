/*
 * Parameterless load-controller request carrying only the ShadeLimitSaveHorizontalReference
 * command type.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class ShadeLimitSaveHorizontalReferenceRequest : ShadeLeapCommandRequestBase
	{
		public ShadeLimitSaveHorizontalReferenceRequest(string shadeId)
			: base(shadeId, LeapCommandTypes.ShadeLimitSaveHorizontalReference)
		{
		}
	}
}
