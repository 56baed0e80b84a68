/*
 * Models a zone command reply that carries only the generic reply body.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class ZoneRequestResponse : LeapCommandResponse
    {
        public LeapCommandResponseBody Body { get; set; }
    }
}
