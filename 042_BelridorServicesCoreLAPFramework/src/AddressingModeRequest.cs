/*
 * Moves a link into or out of addressing by updating its status resource. The abstract base fixes
 * an UpdateRequest to /link/{id}/status. The enter and exit subclasses then set a body whose
 * LinkStatus lists exactly one operating mode: Association to enter, Normal to leave. Command
 * stays null in these bodies, because the payload travels in the added LinkStatus field.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public abstract class AddressingModeRequest : LeapCommandRequest
    {
        protected AddressingModeRequest(uint linkId)
        {
            CommuniqueType = "UpdateRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"/link/{linkId}/status",
            };
        }
    }

    /// <summary>
    /// Derives from the command body so that it can be assigned to Body while adding the status
    /// payload.
    /// </summary>
    public class EnterOrExitAddressingModeCommandRequestBody : LeapCommandRequestBody
    {
        [JsonProperty("LinkStatus")]
        public LinkStatus LinkStatus { get; set; }
    }

    public class EnterAddressingModeRequest : AddressingModeRequest
    {
        public EnterAddressingModeRequest(uint linkId)
            : base(linkId)
        {

            Body = new EnterOrExitAddressingModeCommandRequestBody
            {
                LinkStatus = new LinkStatus
                {
                    OperatingModes = new List<string>
                    {
                        LinkOperatingModes.Association
                    }
                }
            };
        }
    }

    public class ExitAddressingModeRequest : AddressingModeRequest
    {
        public ExitAddressingModeRequest(uint linkId)
            : base(linkId)
        {

            // Uses the same shape as the enter request; only the single mode in the list differs.
            Body = new EnterOrExitAddressingModeCommandRequestBody
            {
                LinkStatus = new LinkStatus
                {
                    OperatingModes = new List<string>
                    {
                        LinkOperatingModes.Normal
                    }
                }
            };
        }
    }
}
