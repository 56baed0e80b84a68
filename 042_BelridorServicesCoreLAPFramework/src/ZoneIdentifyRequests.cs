/*
 * Declared nowhere in the first commit; written from their caller (033's ZoneRequestHandler):
 * requests that start identifying a zone for a timeout and stop it again, shaped as the shade
 * identify requests are, on the zone's command processor.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class ZoneStartIdentifyRequest : ZoneLeapCommandRequestBase
    {
        public ZoneStartIdentifyRequest(uint zoneId, string timeoutDuration)
            : base(zoneId, LeapCommandTypes.StartIdentify)
        {
            // The body carries the timeout, as StartIdentifyShadeRequest's does.
            Body = new LeapCommandRequestBody()
            {
                Command = new ShadeStartIdentifyCommand()
                {
                    IdentifyParameters = new ShadeIdentifyParameters()
                    {
                        TimeOutDuration = timeoutDuration
                    }
                }
            };
        }
    }

    public class ZoneStopIdentifyRequest : ZoneLeapCommandRequestBase
    {
        public ZoneStopIdentifyRequest(uint zoneId)
            : base(zoneId, LeapCommandTypes.StopIdentify)
        {
        }
    }
}
