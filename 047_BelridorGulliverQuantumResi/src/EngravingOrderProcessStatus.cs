/*
 * Order process states numbered 0 to 4 with I18N texts. CommunicationFailed and UploadFailed share
 * one text id, so both display the same words.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi
{
    public enum EngravingOrderProcessStatus
    {
	    [I18NInformation(Id.IDS_SENDING)] Sending = 0,
	    [I18NInformation(Id.IDS_COMPLETED)] Completed = 1,
        [I18NInformation(Id.IDS_COMMUNICATION_FAILED)] CommunicationFailed = 2,
        [I18NInformation(Id.IDS_COMMUNICATION_FAILED)] UploadFailed = 3,
        [I18NInformation(Id.IDS_SAVE_STATUS_SUCCESSFUL)] SaveSuccessful = 4
    }
}
