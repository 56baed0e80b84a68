/*
 * Load-controller request whose body is only the StopIdentify command type, with no timeout.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class StopIdentifyShadeRequest : ShadeLeapCommandRequestBase
    {
        public StopIdentifyShadeRequest(string shadeId)
            : base(shadeId, LeapCommandTypes.StopIdentify)
        {
        }
    }
}
