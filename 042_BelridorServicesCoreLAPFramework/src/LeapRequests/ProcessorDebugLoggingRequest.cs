/*
 * Builds the create request that sets a device's logging level to "Debug" through its logger
 * command processor. The request asks for an automatic reset on reboot and after the given
 * duration.
 */
namespace Belridor.Services.Core.LAPFramework.LeapRequests
{
    public class ProcessorDebugLoggingRequest : LeapCommandRequest
    {
        private const string SetLoggingLevelCommandLevel = "Debug";

        public ProcessorDebugLoggingRequest(string afterDuration, string deviceId)
        {
            CommuniqueType = CommuniqueTypes.CreateRequest;
            // deviceId goes in front of /logger with no slash added, so it must already be an href
            // such as /device/1 to give /device/1/logger/commandprocessor.
            Header = new LeapCommandRequestHeader()
            {
                Url = $"{deviceId}/logger/commandprocessor"
            };

            // afterDuration is copied as given, with no parsing or checks.
            Body = new LeapCommandRequestBody()
            {
                Command = new ProcessorDebugLoggingCommand()
                {
                    CommandType = LeapCommandRequestTypes.SetLoggingLevel,
                    SetLoggingLevelParameters = new SetLoggingLevelParameters
                    {
                        LoggingLevel = SetLoggingLevelCommandLevel,
                        AutomaticReset = new AutomaticReset
                        {
                            OnReboot = true,
                            AfterDuration = afterDuration
                        }
                    }
                }
            };
        }
    }

    public class ProcessorDebugLoggingCommand : LeapCommand
    {
        public SetLoggingLevelParameters SetLoggingLevelParameters { get; set; }
    }

    public class SetLoggingLevelParameters
    {
        public string LoggingLevel { get; set; }

        public AutomaticReset AutomaticReset { get; set; }
    }

    public class AutomaticReset
    {
        public bool OnReboot { get; set; }

        public string AfterDuration { get; set; }
    }
}
