/*
 * Models the reply to a go-to receptacle level command, whose body returns the new
 * ReceptacleZoneStatus.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class GoToReceptacleLevelRequestResponse : LeapCommandResponse
    {
        public GoToReceptacleLevelRequestResponseBody Body { get; set; }
    }
    public class GoToReceptacleLevelRequestResponseBody
    {
        public ReceptacleZoneStatus ZoneStatus { get; set; }
    }
}
