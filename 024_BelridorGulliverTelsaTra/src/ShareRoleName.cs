/*
 * Share roles, written through StringEnumConverter with camel-case naming, so Administrator
 * becomes "administrator".
 */
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra;

[JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
public enum ShareRoleName
{
    Administrator
}
