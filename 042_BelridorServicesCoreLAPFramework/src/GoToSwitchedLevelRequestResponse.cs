/*
 * Models the reply to a go-to switched level command, whose body returns the new
 * SwitchedZoneStatus.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class GoToSwitchedLevelRequestResponse : LeapCommandResponse
    {
        public GoToSwitchedLevelRequestResponseBody Body { get; set; }
    }
    public class GoToSwitchedLevelRequestResponseBody
    {
        public SwitchedZoneStatus ZoneStatus { get; set; }
    }
}
