/*
 * Carries no data; its empty constructor leaves nothing to set.
 */
namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters
{
    public class FetchCertificateRequestParameter : IParameters
    {
        public FetchCertificateRequestParameter()
        {

        }
    }
}
