/*
 * Identifies which cloud API an error came from, serialized by StringEnumConverter using the
 * EnumMember strings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace Belridor.Gulliver.TelsaTra
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SourceOfError
    {
        /// <summary>
        /// Unknown has no EnumMember attribute, so it is written as its member name; it is also the
        /// zero default.
        /// </summary>
        Unknown,
        [EnumMember(Value = "PlaceAPI")]
        PlaceAPI,
        [EnumMember(Value = "DesignOptionAPI")]
        DesignOptionAPI,
        [EnumMember(Value = "ChangeOrderAPI")]
        ChangeOrderAPI,
        [EnumMember(Value = "QTTAPI")]
        QTTAPI
    }
}
