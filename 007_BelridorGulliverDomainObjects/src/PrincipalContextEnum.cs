/*
 * Principal context kinds with explicit values; only Application carries display text, and
 * NotDefined 0 is the default.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    public enum PrincipalContextEnum
    {
        NotDefined          = 0,
        [I18NInformationAttribute(ResourceConstants.CONTEXT_APPLICATION)]
        Application         = 1,
        Network             = 2
    }
}
