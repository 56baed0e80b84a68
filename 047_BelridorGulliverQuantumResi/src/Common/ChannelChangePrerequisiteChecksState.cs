/*
 * Result of the checks run before a channel change. Success is zero and has no display id, while
 * every other state carries an I18NInformation message id.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum ChannelChangePrerequisiteChecksState
    {
        Success,
        [I18NInformation(37337)]
        OfflineProcessor,
        [I18NInformation(37359)]
        CoprocFirmwareNotUpToDate,
        [I18NInformation(37650)]
        DeviceFirmwareNotUpToDate,
        [I18NInformation(37322)]
        FirmwareUnreachableForOnlineDevices,
        [I18NInformation(37549)]
        FirmwareUnreachableForOfflineDevices
    }
}
