/*
 * One method, FromThePC = 1, so the default value 0 names no member.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public enum ActivationMethodForCCA
    {
        [I18NInformation(Id.IDS_FROM_THE_PC)] FromThePC = 1,
    }
}
