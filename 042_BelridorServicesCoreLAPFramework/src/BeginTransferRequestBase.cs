/*
 * Shared header for transfer-session requests: a create request posted to the database href plus
 * the command-processor path. Subclasses supply the body.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public abstract class BeginTransferRequestBase : LeapCommandRequest
    {
        public BeginTransferRequestBase(string databaseHref)
        {
            CommuniqueType = LeapCommuniqueType.CreateRequest.ToString();
            Header = new LeapCommandRequestHeader()
            {
                Url = databaseHref + LeapEndPointProvider.CommandProcessor
            };
        }
    }
}
