/*
 * Describes a content template by id, name and optional template id, with per-layer lighting
 * defaults keyed by ZoneLayerType. ContentLayerSetting carries each layer's intensity and optional
 * colour, colour temperature, warm-dim curve and natural show values.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.CuratedContentLibrary;

public class ContentTemplateInfo
{
    public int Id { get; init; }
    public string Name { get; init; } = string.Empty;
    public string? NameStringKey { get; init; }
    public string DisplayName
    {
        // Falls back to Name when the string key is blank, when the lookup returns null or empty,
        // or when the key is rejected with InvalidStringKeyException; other exceptions propagate.
        get
        {
            if (string.IsNullOrWhiteSpace(NameStringKey))
            {
                return Name;
            }
            else
            {
                var currentI18NStringKey = (I18NStringKey)NameStringKey;
                try
                {
                    var localizedName = VisualIdManager.GetManager().GetString(currentI18NStringKey);
                    return string.IsNullOrEmpty(localizedName) ? Name : localizedName;
                }
                catch (InvalidStringKeyException)
                {
                    return Name;
                }
            }
        }
    }
    public int? TemplateId { get; init; }
    /// <summary>
    /// Starts as an empty dictionary, so a template created without defaults has no entries rather
    /// than null.
    /// </summary>
    public IReadOnlyDictionary<ZoneLayerType, ContentLayerSetting> LayerDefaults { get; init; } = new Dictionary<ZoneLayerType, ContentLayerSetting>();
}

public class ContentLayerSetting
{
    public ZoneLayerType ZoneLayerType { get; init; }
    public int IntensityLevel { get; init; }
    public int? CIE1931X { get; init; }
    public int? CIE1931Y { get; init; }
    public int? CCTValue { get; init; }
    public int? WarmDimCurveId { get; init; }
    public int? NaturalShowObjectId { get; init; }
}
