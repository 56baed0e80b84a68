/*
 * Describes named sets as JSON messages, each holding indexed elements with their translator
 * properties; Newtonsoft requires every field here to be present and non-null when reading.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator;

public record SetProperties
{
    [JsonProperty("name", Required = Required.Always)]
    public required string Name { get; init; }

    [JsonProperty("elements", Required = Required.Always)]
    public required List<SetElement> Elements { get; init; }
}

public record SetElement
{
    [JsonProperty("index", Required = Required.Always)]
    public required int Index { get; init; }

    /// <summary>
    /// Each element's property list is kept as a list of DesignerTranslatorProperty values.
    /// </summary>
    [JsonProperty("properties", Required = Required.Always)]
    public required List<DesignerTranslatorProperty> Properties { get; init; }
}
