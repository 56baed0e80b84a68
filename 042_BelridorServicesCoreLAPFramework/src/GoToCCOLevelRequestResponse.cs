/*
 * Models the reply to a go-to CCO level command, whose body returns the new CCOZoneStatus.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class GoToCCOLevelRequestResponse : LeapCommandResponse
    {
        public GoToCCOLevelRequestResponseBody Body { get; set; }
    }
    public class GoToCCOLevelRequestResponseBody
    {
        public CCOZoneStatus ZoneStatus { get; set; }
    }
}
