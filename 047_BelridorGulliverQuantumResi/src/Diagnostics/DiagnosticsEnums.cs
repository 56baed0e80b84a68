/*
 * Written here (not in the first commit): the enums of the diagnostics view models, with the members
 * their callers name. DeviceStatus is a set of flags: the device list filters and exports combine the
 * selected statuses with | and test a device's status against them with &.
 */
using System;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>The diagnostic status of a CCX/LEAP device, as a filter flag.</summary>
    [Flags]
    public enum DeviceStatus
    {
        None = 0,
        Connected = 1,
        NotConnected = 2,
        RequireFirmwareUpdate = 4,
        NotActivated = 8,
        Unknown = 16,
        NotInDatabase = 32,
    }

    /// <summary>Whether a load or device is being identified (flashing).</summary>
    public enum LoadIdentificationState
    {
        Idle = 0,
        Flashing = 1,
    }

    /// <summary>The zones the diagnostics zone tree shows.</summary>
    public enum DiagnosticTreeFilterOption
    {
        All = 0,
        Lights = 1,
        Shades = 2,
        Integration = 3,
        Motor = 4,
        CCOMaintained = 5,
        Fan = 6,
    }

    /// <summary>What the identify-loads screen learnt from the processors.</summary>
    public enum ProcessorCommunicationStatus
    {
        FetchingProcessorResponseState = 0,
        NoActivatedProcessors = 1,
        NoProcessorResponding = 2,
        ProcessorResponding = 3,
    }
}
