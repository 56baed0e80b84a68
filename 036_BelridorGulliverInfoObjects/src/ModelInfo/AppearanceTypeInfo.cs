/*
 * Holds the per-target button and faceplate-engraving mapping lists that subclasses fill while
 * loading, and answers lookups by a target model's appearance enumeration value.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public abstract class AppearanceTypeInfo : ModelInfoObjectBase
{
    private readonly List<KeyValuePair<string, FaceplateEngravingMappingInfo>> faceplateEngravingMappingInfoList =
        [];

    protected ICollection<KeyValuePair<string, FaceplateEngravingMappingInfo>> FaceplateEngravingMappingInfoList =>
        faceplateEngravingMappingInfoList;

    protected List<KeyValuePair<string, ButtonMappingInfo>> buttonMappingInfoList = [];

    protected AppearanceTypeInfo(ModelInfoObjectType appearanceTypeInfo) : base(appearanceTypeInfo)
    {
    }

    public virtual ButtonMappingInfo GetButtonMappingInfo(ModelInfo targetModelInfo)
    {
        // SingleOrDefault returns the default pair, whose Value is null, when no key matches, and
        // throws when two entries share the key.
        return buttonMappingInfoList
            .SingleOrDefault(p => p.Key == targetModelInfo.ModelAppearanceEnumerationValue).Value;
    }

    public virtual FaceplateEngravingMappingInfo GetFaceplateMappingInfo(ModelInfo targetModelInfo)
    {
        return faceplateEngravingMappingInfoList
            .SingleOrDefault(p => p.Key == targetModelInfo.ModelAppearanceEnumerationValue).Value;
    }
}
