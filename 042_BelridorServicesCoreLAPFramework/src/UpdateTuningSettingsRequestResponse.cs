/*
 * Models a tuning update reply whose body echoes the TuningSettings along with a message and an
 * error code.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class UpdateTuningSettingsRequestResponse : LeapCommandResponse
    {
        public ProgressResponseHeader Header { get; set; }

        public override bool IsValid()
        {
            // Checks only this class's own ProgressResponseHeader for "200 OK" and does not call
            // base.IsValid.
            return Header.StatusCode == "200 OK";
        }
        public UpdateTuningSettingsRequestResponseBody Body { get; set; }
    }

    public class UpdateTuningSettingsRequestResponseBody
    {
        public TuningSettings TuningSettings { get; set; }
        public string Message { get; set; }
        public int ErrorCode { get; set; }
    }
}
