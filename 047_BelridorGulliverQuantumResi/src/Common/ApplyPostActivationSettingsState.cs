/*
 * Progress states for applying post-activation settings to processors, from the firmware check to
 * full success, partial failure or no usable processors.
 */
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.QuantumResi.Common
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum ApplyPostActivationSettingsState
    {
        CheckingFirmwareVersion,
        FirmwareUpgradeRequired,
        ApplyingSettings,
        SettingsFailedForSomeProcs,
        SettingsSuccessForAllProcs,
        NoValidProcsAvailable
    }
}
