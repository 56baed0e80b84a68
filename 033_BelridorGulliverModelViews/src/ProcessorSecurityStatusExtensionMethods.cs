/*
 * Reports whether a ProcessorSecurityStatus counts as a security failure. Only the four listed
 * states return true; any other value falls to the default and returns false.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews;

public static class ProcessorSecurityStatusExtensionMethods
{
    public static bool IsSecurityFailed(this ProcessorSecurityStatus status)
    {
        bool isSecurityFailed = false;
        switch (status)
        {
            case ProcessorSecurityStatus.UnknownError:
            case ProcessorSecurityStatus.CertificateNotReadable:
            case ProcessorSecurityStatus.OpenSSLCreationError:
            case ProcessorSecurityStatus.ReactivationRequired:
                isSecurityFailed = true;
                break;
            default:
                break;
        }
        return isSecurityFailed;
    }
}
