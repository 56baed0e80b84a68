/*
 * Written here (not in the first commit): the enums of the identify-loads and ballast diagnostics,
 * with the members their callers name. SwitchLegControllerStatusCode takes the processor's error
 * codes by name (Enum.Parse of 042's SwitchLegControllerErrorCodeResponse), so it holds every one of
 * them, in the same order, followed by the three states the screen sets itself.
 */
namespace Belridor.Gulliver.QuantumResi.Diagnostics.Enums
{
    public enum SwitchLegControllerStatusCode
    {
        Unknown = 0,
        Shorted_Component_D0 = 1,
        Shorted_Component_D1 = 2,
        Shorted_Component_D2 = 3,
        Airgap_Failure_D3 = 4,
        Airgap_Failure_D4 = 5,
        Over_Current_Error_D5 = 6,
        Over_Voltage_Error_D6 = 7,
        Over_Load_Error_D7 = 8,
        Unit_Warm_D8 = 9,
        Unit_Hot_D9 = 10,
        Unit_Overheated_DA = 11,
        Multiple_Errors_DB = 12,
        No_Error = 13,
        Missing_In_Action_E2 = 14,
        Not_Addressed_E0 = 15,
        Lamp_Failure_FC = 16,
        Backend_Failure_FD = 17,
        GroundFaultLeakage = 18,
        IN_Emergency_Mode = 19,
        Processing = 20,
        ProcessorNotConnected = 21,
        DeviceDisconnected = 22,
    }

    /// <summary>The loads the identify-loads screen lists.</summary>
    public enum IdentifyLoadsDiagnosticFilterOption
    {
        All = 0,
        Lights = 1,
        Shades = 2,
        Integration = 3,
        WhiteTune = 4,
        Receptacles = 5,
    }

    /// <summary>The failures a ballast reports through reserved level values.</summary>
    public enum BallastFailureType
    {
        Overtemp = 0,
        ResetCode = 1,
        BackendFailure = 2,
        AutoReplaced = 3,
        DBIMissing = 4,
        BallastMissing = 5,
    }
}
