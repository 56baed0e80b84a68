/*
 * Two methods numbered 1 and 2 with I18N texts; the default value 0 names no member.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public enum ActivationMethodForCCX
    {
        [I18NInformation(Id.IDS_USING_USB_SYNC)] UsingUSBSync = 1,
        [I18NInformation(Id.IDS_USING_MANUAL_FILE_TRANSFER)] UsingManualFileTransfer = 2,
    }
}
