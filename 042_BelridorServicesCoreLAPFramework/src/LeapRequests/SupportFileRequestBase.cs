/*
 * Base class for the support file requests; its protected constructor sets the create communique
 * type for every subclass.
 */
namespace Belridor.Services.Core.LAPFramework.LeapRequests
{
    public class SupportFileRequestBase : LeapCommandRequest
    {
        protected SupportFileRequestBase() : base()
        {
            CommuniqueType = CommuniqueTypes.CreateRequest;
        }
    }
}
