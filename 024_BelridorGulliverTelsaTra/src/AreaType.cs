/*
 * Area kinds, which go to and from JSON as their names: "Floor", "Room".
 */
namespace Belridor.Gulliver.TelsaTra;

[Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
public enum AreaType
{
    Floor,
    Room
}
