/*
 * JSON helpers shared by the loaders: a property lookup that names what is missing.
 */
using System.Text.Json;
using Belridor.CodeGen.ModelBridj.Bridj;

namespace Belridor.CodeGen.ModelBridj.Integration;

public static class JsonExtra
{
    /// <summary>
    /// Returns the named property, or throws a BridjException naming it and the object it is missing from.
    /// </summary>
    public static JsonElement GetRequiredProperty(this JsonElement element, string propertyName) =>
        element.TryGetProperty(propertyName, out JsonElement value)
            ? value
            : throw new BridjException($"Required property {propertyName} missing in {element}");
}
