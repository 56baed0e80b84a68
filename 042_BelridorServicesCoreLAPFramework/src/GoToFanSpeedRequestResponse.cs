/*
 * Models the reply to a go-to fan speed command, whose body returns the new FanZoneStatus.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class GoToFanSpeedRequestResponse : LeapCommandResponse
    {
        public GoToFanSpeedRequestResponseBody Body { get; set; }
    }
    public class GoToFanSpeedRequestResponseBody
    {
        public FanZoneStatus ZoneStatus { get; set; }
    }

}
