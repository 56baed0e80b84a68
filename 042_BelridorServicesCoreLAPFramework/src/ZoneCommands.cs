/*
 * Zone identify commands. The start command carries a timeout string, and the stop command has no
 * parameters; both preset their command type.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class ZoneStartIdentifyCommand : LeapCommand
    {
        public ZoneStartIdentifyCommand()
        {
            CommandType = LeapCommandTypes.StartIdentify;
        }

        public ZoneStartIdentifyParameters IdentifyParameters { get; set; }
    }

    public class ZoneStartIdentifyParameters
    {
        public string TimeOutDuration { get; set; }
    }

    /// <summary>
    /// No parameters: only the StopIdentify type is sent.
    /// </summary>
    public class ZoneStopIdentifyCommand : LeapCommand
    {
        public ZoneStopIdentifyCommand()
        {
            CommandType = LeapCommandTypes.StopIdentify;
        }
    }
}
