/*
 * Models the reply to a device log extraction, which counts as valid only while its header status
 * is exactly "102 Processing".
 */


namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters
{
    public class ExtractDeviceLogResponse : LeapCommandResponse
    {
        public ProgressResponseHeader Header { get; set; }

        public override bool IsValid()
        {
            // A missing header gives null, which fails the comparison, and so does any other
            // status text.
            return Header?.StatusCode == "102 Processing";
        }
    }
}
