/*
 * Two certificate kinds: SubLoobK is 0 and the default, and SubCloudSub is 1.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.CertificateHelpers
{
    public enum CertificateType
    {                
        SubLoobK, //Sub LoobK Certificate
        SubCloudSub        
    }
}
