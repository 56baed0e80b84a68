/*
 * Models a shade group reply whose body returns the resulting zone status as a ZoneStatus object.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class ShadeGroupRequestResponse : LeapCommandResponse
    {
        public ShadeGroupRequestResponseBody Body { get; set; }
    }
    public class ShadeGroupRequestResponseBody
    {
        public ZoneStatus ZoneStatus { get; set; }
    }
}
