/*
 * Turns the embedded content-template JSON resource into a validated list of ContentTemplateInfo
 * objects. Load reads the manifest resource as text and hands it to Parse. Parse deserializes the
 * text into the private DTO classes and builds one template per entry through BuildTemplate.
 * BuildTemplate rejects reserved ids and runs ValidateLayer on each layer before adding it to the
 * template's per-layer dictionary. Any bad entry aborts the whole load with an
 * InvalidOperationException that names the template and layer. Nothing is cached here, so each
 * call reads and parses the resource again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
 
namespace Belridor.Gulliver.DomainObjects.CuratedContentLibrary
{
    /// <summary>
    /// Loads gal-defined content templates from the embedded
    /// <c>Resources/CuratedContentLibrary/content-templates.json</c> asset, which supplies the
    /// template layer presets of <see cref="ContentTemplateStore"/>.
    /// </summary>
    internal static class ContentTemplateJsonLoader
    {
        /// <summary>
        /// Manifest resource name, looked up in this class's own assembly. It must match the
        /// embedded resource name exactly or ReadEmbeddedAsset throws.
        /// </summary>
        private const string ResourceName =
            "Belridor.Gulliver.DomainObjects.CuratedContentLibrary.content-templates.json";
 
        /// <summary>
        /// Reads and parses the embedded JSON asset, returning the full template list.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Thrown with a descriptive message when the asset is missing, malformed, or contains an
        /// invalid template (bad id range, bad layer type, duplicate layer, mixed color spaces, or
        /// missing intensity).
        /// </exception>
        public static List<ContentTemplateInfo> Load()
        {
            string json = ReadEmbeddedAsset();
            return Parse(json);
        }
 
        /// <summary>
        /// Internal so JSON text can be parsed without the embedded resource. Templates are built
        /// in asset order and the first invalid one stops the whole parse, so a partial list is
        /// never returned.
        /// </summary>
        internal static List<ContentTemplateInfo> Parse(string json)
        {
            ContentTemplateAsset asset = JsonConvert.DeserializeObject<ContentTemplateAsset>(json);
 
            // Covers a document that deserializes to null or has no 'templates' key. An empty
            // 'templates' array passes and yields an empty list.
            if (asset?.Templates == null)
                throw new InvalidOperationException(
                    "Curated content template asset is empty or malformed (no 'templates' array).");
 
            return asset.Templates.Select(BuildTemplate).ToList();
        }
 
        /// <summary>
        /// Returns the whole resource as one string. The reader and stream are disposed before the
        /// caller parses it.
        /// </summary>
        private static string ReadEmbeddedAsset()
        {
            Assembly assembly = typeof(ContentTemplateJsonLoader).Assembly;
            using (Stream stream = assembly.GetManifestResourceStream(ResourceName))
            {
                if (stream == null)
                    throw new InvalidOperationException(
                        $"Embedded curated content template asset '{ResourceName}' was not found. " +
                        "Confirm the JSON file is included as an <EmbeddedResource> in DomainObjects.csproj.");
 
                using (StreamReader reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
        }
 
        private static ContentTemplateInfo BuildTemplate(ContentTemplateDto templateDto)
        {
            // Ids below 100 belong to built-in templates and 100 and above are refused, so 99
            // loads and 100 throws. Negative ids are not rejected here.
            if (templateDto.Id >= 100)
                throw new InvalidOperationException(
                    $"Curated content asset invalid: template id {templateDto.Id} ('{templateDto.Name}') is in the range " +
                    $"reserved for custom templates (>= {100}).");
 
            Dictionary<ZoneLayerType, ContentLayerSetting> layerDefaults = new Dictionary<ZoneLayerType, ContentLayerSetting>();
 
            // A null or missing 'layers' array gives a template with an empty LayerDefaults
            // dictionary rather than an error.
            foreach (ContentLayerDto layerDto in templateDto.Layers ?? Enumerable.Empty<ContentLayerDto>())
            {
                // Validation runs before the entry is stored, because the duplicate check looks at
                // the layers already stored for this template.
                ZoneLayerType zoneLayerType = ValidateLayer(templateDto, layerDto, layerDefaults);
                // IntensityLevel!.Value cannot throw here, because ValidateLayer has already
                // rejected layers without intensityLevel. Optional color, curve and show values
                // are copied through as they are, nulls included.
                layerDefaults[zoneLayerType] = new ContentLayerSetting
                {
                    ZoneLayerType = zoneLayerType,
                    IntensityLevel = layerDto.IntensityLevel!.Value,
                    CIE1931X = layerDto.CIE1931X,
                    CIE1931Y = layerDto.CIE1931Y,
                    CCTValue = layerDto.CCTValue,
                    WarmDimCurveId = layerDto.WarmDimCurveId,
                    NaturalShowObjectId = layerDto.NaturalShowObjectId
                };
            }
 
            // Id and TemplateId both take the asset's id. A missing name becomes an empty string,
            // while NameStringKey may stay null.
            return new ContentTemplateInfo
            {
                Id = templateDto.Id,
                Name = templateDto.Name ?? string.Empty,
                NameStringKey = templateDto.NameStringKey,
                TemplateId = templateDto.Id,
                LayerDefaults = layerDefaults
            };
        }
 
        private static ZoneLayerType ValidateLayer(ContentTemplateDto templateDto, ContentLayerDto layerDto,
            IReadOnlyDictionary<ZoneLayerType, ContentLayerSetting> layersSoFar)
        {
            // Prefix for every error message so a failure points to the exact template and layer,
            // e.g. "template id 3 ('Evening'), zoneLayerType 2".
            string context = $"template id {templateDto.Id} ('{templateDto.Name}'), zoneLayerType {layerDto.ZoneLayerType}";
 
            // The raw int from JSON is checked against the enum before the cast, because casting
            // an undefined number would not fail by itself.
            if (!Enum.IsDefined(typeof(ZoneLayerType), layerDto.ZoneLayerType))
                throw new InvalidOperationException(
                    $"Curated content asset invalid: {context} is not a defined ZoneLayerType.");
 
            ZoneLayerType zoneLayerType = (ZoneLayerType)layerDto.ZoneLayerType;
 
            if (zoneLayerType == ZoneLayerType.NotaLight)
                throw new InvalidOperationException(
                    $"Curated content asset invalid: {context} is NotaLight, which content templates do not drive.");
 
            if (!layerDto.IntensityLevel.HasValue)
                throw new InvalidOperationException(
                    $"Curated content asset invalid: {context} is missing the required 'intensityLevel'.");
 
            if (layersSoFar.ContainsKey(zoneLayerType))
                throw new InvalidOperationException(
                    $"Curated content asset invalid: {context} appears more than once in the template.");
 
            // X and Y must come as a pair. After this check, hasCie is true exactly when both are
            // present.
            if (layerDto.CIE1931X.HasValue != layerDto.CIE1931Y.HasValue)
                throw new InvalidOperationException(
                    $"Curated content asset invalid: {context} specifies only one of cie1931X/cie1931Y; " +
                    "CIE color requires both coordinates.");
 
            bool hasCie = layerDto.CIE1931X.HasValue || layerDto.CIE1931Y.HasValue;
            // A layer may set CIE coordinates, or cct, or neither, but not both.
            if (hasCie && layerDto.CCTValue.HasValue)
                throw new InvalidOperationException(
                    $"Curated content asset invalid: {context} specifies both CIE (cie1931X/cie1931Y) and cct; " +
                    "a layer must drive color via one or the other.");
 
            return zoneLayerType;
        }
 
        #region Json DTOs
 
        /// <summary>
        /// Private shapes matching the JSON property names through JsonProperty. They are only used
        /// to build ContentTemplateInfo.
        /// </summary>
        private sealed class ContentTemplateAsset
        {
            [JsonProperty("templates")]
            public List<ContentTemplateDto> Templates { get; set; }
        }
 
        /// <summary>
        /// A missing numeric 'id' deserializes as 0, which passes the range check.
        /// </summary>
        private sealed class ContentTemplateDto
        {
            [JsonProperty("id")]
            public int Id { get; set; }
 
            [JsonProperty("name")]
            public string Name { get; set; }
 
            [JsonProperty("nameStringKey")]
            public string NameStringKey { get; set; }
 
            [JsonProperty("layers")]
            public List<ContentLayerDto> Layers { get; set; }
        }
 
        private sealed class ContentLayerDto
        {
            /// <summary>
            /// Kept as an int and only cast to ZoneLayerType after the IsDefined check. A missing
            /// value deserializes as 0.
            /// </summary>
            [JsonProperty("zoneLayerType")]
            public int ZoneLayerType { get; set; }
 
            /// <summary>
            /// Nullable so a missing value can be told apart from 0, which ValidateLayer relies on
            /// to require it.
            /// </summary>
            [JsonProperty("intensityLevel")]
            public int? IntensityLevel { get; set; }
 
            [JsonProperty("cie1931X")]
            public int? CIE1931X { get; set; }
 
            [JsonProperty("cie1931Y")]
            public int? CIE1931Y { get; set; }
 
            [JsonProperty("cct")]
            public int? CCTValue { get; set; }
 
            [JsonProperty("warmDimCurveId")]
            public int? WarmDimCurveId { get; set; }
 
            [JsonProperty("naturalShowObjectId")]
            public int? NaturalShowObjectId { get; set; }
        }
 
        #endregion
    }
}
