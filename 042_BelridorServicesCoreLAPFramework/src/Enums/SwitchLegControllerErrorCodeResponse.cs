/*
 * Maps switch leg controller error codes, which JSON carries as short strings, to named members.
 * Newtonsoft reads and writes each member as its EnumMember value rather than its name.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Belridor.Services.Core.LAPFramework.Enums
{
    /// <summary>
    /// Because the converter sits on the type itself, every serialization of this type writes a
    /// string, not a number.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SwitchLegControllerErrorCodeResponse
    {
        /// <summary>
        /// Unknown is zero, the default for an unset field.
        /// </summary>
        [EnumMember(Value = "Unknown")]
        Unknown,

        [EnumMember(Value = "D0")]
        Shorted_Component_D0,

        [EnumMember(Value = "D1")]
        Shorted_Component_D1,

        [EnumMember(Value = "D2")]
        Shorted_Component_D2,

        [EnumMember(Value = "D3")]
        Airgap_Failure_D3,

        [EnumMember(Value = "D4")]
        Airgap_Failure_D4,

        [EnumMember(Value = "D5")]
        Over_Current_Error_D5,

        [EnumMember(Value = "D6")]
        Over_Voltage_Error_D6,

        [EnumMember(Value = "D7")]
        Over_Load_Error_D7,

        [EnumMember(Value = "D8")]
        Unit_Warm_D8,

        [EnumMember(Value = "D9")]
        Unit_Hot_D9,

        [EnumMember(Value = "DA")]
        Unit_Overheated_DA,

        [EnumMember(Value = "DB")]
        Multiple_Errors_DB,

        /// <summary>
        /// No_Error is written as an empty string.
        /// </summary>
        [EnumMember(Value = "")]
        No_Error,

        [EnumMember(Value = "E2")]
        Missing_In_Action_E2,

        [EnumMember(Value = "E0")]
        Not_Addressed_E0,

        [EnumMember(Value = "FC")]
        Lamp_Failure_FC,

        [EnumMember(Value = "FD")]
        Backend_Failure_FD,

        [EnumMember(Value = "GroundFaultLeakage")]
        GroundFaultLeakage,

        [EnumMember(Value = "08")]
        IN_Emergency_Mode
    }
}
