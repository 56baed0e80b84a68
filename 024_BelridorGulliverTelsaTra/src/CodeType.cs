/*
 * Code kinds, which go to and from JSON as camel-case names such as "permanent".
 */
namespace Belridor.Gulliver.TelsaTra;

[Newtonsoft.Json.JsonConverter(
    typeof(Newtonsoft.Json.Converters.StringEnumConverter), 
    typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy)
    )]
public enum CodeType
{
    Permanent,
}
