/*
 * Holds the plan kind; with StringEnumConverter, FloorPlan is written as floor_plan through its
 * EnumMember value.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PlanType
    {
        [EnumMember(Value = "floor_plan")]
        FloorPlan
    }
}
