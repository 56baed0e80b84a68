/*
 * Two sync channels numbered 0 and 1 with I18N texts. ManualFileTransfer uses the same text id as
 * ActivationMethodForCCX.UsingManualFileTransfer.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public enum BLEDataSyncChannel
    {
        /// <summary>
        /// USB FETCH and AUTO SEND
        /// </summary>
        [I18NInformation(Id.IDS_USB_FILE_TRANSFER)] USBFileTransfer = 0,
        /// <summary>
        /// MANUAL IMPORT and EXPORT - FTP/File Systems/Other Devices
        /// </summary>
        [I18NInformation(Id.IDS_USING_MANUAL_FILE_TRANSFER)] ManualFileTransfer = 1,
        // members named by 047, written here; numbers not in the first commit
        Auto = 2,
    }
}
