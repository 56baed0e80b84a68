/*
 * Models the reply to a go-to dimmed level command, whose body returns the new DimmedZoneStatus.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class GoToDimmedLevelRequestResponse : LeapCommandResponse
    {
        public GoToDimmedLevelRequestResponseBody Body { get; set; }
    }
    public class GoToDimmedLevelRequestResponseBody
    {
        public DimmedZoneStatus ZoneStatus { get; set; }
    }
}
