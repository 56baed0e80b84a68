/*
 * Plan kinds, written to JSON by StringEnumConverter as their EnumMember strings, so FloorPlan
 * appears as "floor_plan".
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Belridor.Gulliver.TelsaTra;

[JsonConverter(typeof(StringEnumConverter))]
public enum PlanType
{
    /// <summary>
    /// This is the only member, so default(PlanType) is FloorPlan.
    /// </summary>
    [EnumMember(Value = "floor_plan")]
    FloorPlan,
    // members named by 047, written here; numbers not in the first commit
    Indoor = 1
}
