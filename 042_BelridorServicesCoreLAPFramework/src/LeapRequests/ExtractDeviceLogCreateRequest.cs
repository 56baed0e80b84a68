/*
 * Builds the create request sent to /system/commandprocessor to generate a log package that
 * includes local files and the device files of each listed link. Each link id becomes a link
 * parameter whose href is /link/{id}. The command and parameter classes carry these nested values
 * into the JSON body.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Services.Core.LAPFramework.LeapRequests
{
    public class ExtractDeviceLogCreateRequest : LeapCommandRequest
    {
        public ExtractDeviceLogCreateRequest(IEnumerable<uint> linksId)
        {
            CommuniqueType = CommuniqueTypes.CreateRequest;
           
            Header = new LeapCommandRequestHeader()
            {
                Url = "/system/commandprocessor"
            };

            // The ids are enumerated once here, in the given order. Ids 3 and 7 give /link/3 and
            // /link/7, an empty list gives an empty array, and a null list makes Select throw
            // ArgumentNullException.
            Body = new LeapCommandRequestBody
            {
                Command = new ExtractDeviceLogCommand
                {
                    CommandType = CommandTypes.GenerateLogPackage,

                    GenerateLogPackageParameters = new GenerateLogPackageParameters()
                    {
                        IncludeLocalFiles = true,
                        DeviceFilesIncluded = new DeviceFilesIncluded
                        {
                            LinkParameters = linksId.Select(GetLinkParameter).ToArray()
                        }

                    }
                }
            };
        }

        private LinkParameter GetLinkParameter(uint id)
        {
            return new LinkParameter()
            {
                Link = new LinkHref
                {
                    Href = $"/link/{id}"
                }
            };
        }
    }

    internal class ExtractDeviceLogCommand : LeapCommand
    {
        public GenerateLogPackageParameters GenerateLogPackageParameters { get; set; }
    }

    public class DeviceFilesIncluded
    {
        public LinkParameter[] LinkParameters { get; set; }
    }

    public class LinkParameter
    {
        public LinkHref Link { get; set; }
    }
}
