/*
 * Quote line model number types, written to JSON as their EnumMember strings, some of which
 * contain spaces or differ from the member names.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Belridor.Gulliver.TelsaTra;

[JsonConverter(typeof(StringEnumConverter))]
public enum ModelNumberType
{
    /// <summary>
    /// Unknown is -1, so default(ModelNumberType) is Standard (0), not Unknown.
    /// </summary>
    [EnumMember(Value = nameof(Unknown))] Unknown = -1,
    /// <summary>
    /// The string written for Standard differs from the member name.
    /// </summary>
    [EnumMember(Value = "QTT Product")] Standard = 0,
    [EnumMember(Value = nameof(Text))] Text = 1,
    [EnumMember(Value = nameof(Custom))] Custom = 2,
    [EnumMember(Value = nameof(Services))] Services = 3,
    [EnumMember(Value = nameof(Configured))] Configured = 4,
    [EnumMember(Value = nameof(Adjustment))] Adjustment = 5,
    [EnumMember(Value = "By Others")] ByOthers = 6,
    [EnumMember(Value = nameof(Calculator))] Calculator = 7,
    [EnumMember(Value = "Is Calculated")] IsCalculated = 8,
    [EnumMember(Value = "Designer Tag")] DesignerTag = 9,
    [EnumMember(Value = "Startup Adj")] StartupAdj = 10,
    [EnumMember(Value = "EX-Product")] EXProduct = 11,
    [EnumMember(Value = "Project Mgmt")] ProjectMgmt = 12,
    [EnumMember(Value = "Proj Exception")] ProjException = 13,
    [EnumMember(Value = "Oblania Custom Product")] OblaniaCustomProduct = 14,
    [EnumMember(Value = "Product Config")] ProductConfig = 15,
    /// <summary>
    /// Oblania jumps to 99, which leaves the numbers from 16 to 98 unassigned.
    /// </summary>
    [EnumMember(Value = nameof(Oblania))] Oblania = 99,
}
