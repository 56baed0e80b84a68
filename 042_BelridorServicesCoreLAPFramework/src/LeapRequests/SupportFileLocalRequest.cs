/*
 * Builds the create request sent to /system/commandprocessor for a support file package, choosing
 * the command by support file type. Each request gets a fresh client tag from a new GUID. The base
 * constructor sets the create communique type before this one runs.
 */
using System;


namespace Belridor.Services.Core.LAPFramework.LeapRequests
{
    public class SupportFileLocalRequest : SupportFileRequestBase
    {
        public SupportFileLocalRequest(SupportFileTypes supportFileType) : base()
        {
            Header = new LeapCommandRequestHeader()
            {
                ClientTag = Guid.NewGuid().ToString(),
                Url = "/system/commandprocessor"
            };

            // Only the two listed types get a body; for any other value, this constructor never
            // sets Body.
            switch (supportFileType)
            {
                // This case sends GenerateLogPackage with the include-processor-files flag under
                // GenerateLogPackageParameters.
                case SupportFileTypes.BelridorSupportFile:
                    Body = new LeapCommandRequestBody()
                    {
                        Command = new BelridorSupportFileCommand
                        {
                            CommandType = CommandTypes.GenerateLogPackage,
                            GenerateLogPackageParameters = new IncludeProcessorFilesInfo
                            {
                                IncludeProcessorFiles = true
                            }
                        }
                    };
                    break;
                // The customer case sends GenerateCustomerLogPackage and puts the same flag under
                // GenerateCustomerLogPackageParameters, so the JSON key differs as well as the
                // command.
                case SupportFileTypes.CustomerSupportFile:
                    Body = new LeapCommandRequestBody()
                    {
                        Command = new CustomerSupportFileCommand
                        {
                            CommandType = CommandTypes.GenerateCustomerLogPackage,
                            GenerateCustomerLogPackageParameters = new IncludeProcessorFilesInfo
                            {
                                IncludeProcessorFiles = true
                            }
                        }
                    };
                    break;
            }
        }
    }
}
