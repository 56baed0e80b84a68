/*
 * Models the reply to setting a logging level, which carries only the generic reply body.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class SetLoggingLevelCommandResponse : LeapCommandResponse
    {
        public LeapCommandResponseBody Body { get; set; }
    }
}
