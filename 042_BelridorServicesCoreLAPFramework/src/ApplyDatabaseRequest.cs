/*
 * Builds a create request that applies a transferred database. It posts to the transfer's command
 * processor with both apply options filled in.
 */
using Belridor.Services.Core.LAPFramework.Enums;

namespace Belridor.Services.Core.LAPFramework
{
    public class ApplyDatabaseRequest : LeapCommandRequest
    {
        public ApplyDatabaseRequest(string transferHref, bool force, MergeStrategyType mergeStrategy)
        {
            CommuniqueType = LeapCommuniqueType.CreateRequest.ToString();
            // The transfer href has the command-processor path appended directly, so it must be
            // the href of the transfer session to apply.
            Header = new LeapCommandRequestHeader()
            {
                Url = transferHref + LeapEndPointProvider.CommandProcessor
            };
            // Both parameter objects are always created, so a false force flag and the chosen
            // merge strategy are still sent, not left out.
            Body = new LeapCommandRequestBody()
            {
                Command = new ApplyDatabaseCommand()
                {
                    CommandType = LeapCommandTypes.ApplyNow,
                    ApplyNowParameters = new ApplyDatabaseRequestParameters()
                    {
                        EndDeviceTransferParameters = new EndDeviceTransferParameters()
                        {
                            Force = force
                        },
                        UnsychronizedChanges = new UnsychronizedChangesParameters()
                        {
                            MergeStrategy = mergeStrategy
                        }
                    }
                }
            };
        }
    }
}
