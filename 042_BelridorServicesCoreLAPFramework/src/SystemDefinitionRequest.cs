/*
 * Builds a read request for the system endpoint. It has no body and no parameters.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class SystemDefinitionRequest : LeapCommandRequest
    {
        public SystemDefinitionRequest()
            : base()
        {
            CommuniqueType = LeapCommuniqueType.ReadRequest.ToString();
            Header = new LeapCommandRequestHeader()
            {
                Url = LeapEndPointProvider.System
            };
        }
    }
}
