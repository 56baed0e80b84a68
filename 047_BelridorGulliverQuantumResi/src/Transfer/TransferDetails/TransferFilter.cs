/*
 * Which transfer messages to show: all, only warnings, or only errors, each with a display string.
 * AllMessages is zero and the default.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Transfer.TransferDetails
{
    public enum TransferFilter
    {
        [I18NInformation(35079)]
        AllMessages,
        [I18NInformation(35080)]
        OnlyWarningMessages,
        [I18NInformation(35081)]
        OnlyErrorMessages
    }
}
