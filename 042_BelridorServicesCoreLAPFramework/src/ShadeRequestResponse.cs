/*
 * Models a shade command reply that carries only the generic reply body.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class ShadeRequestResponse : LeapCommandResponse
    {
        public LeapCommandResponseBody Body { get; set; }
    }
}
