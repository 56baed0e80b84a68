/*
 * Manages faceplate system groups and answers style and colour questions for them per
 * PreferenceTypes. Most calls take a FaceplateSystemGroupInfo, which a caller gets for a control
 * station from GetFaceplateSystemGroupInfo. With it the caller reads or sets the faceplate style,
 * and reads the colour, supported styles and grouped colour choices. Preference info types come
 * back by numeric id or by group. The two Clear methods drop the groups and a per-preference-type
 * dictionary.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IFaceplateSystemGroupManager
    {
        bool AreMaestroDevicesAvailable(PreferenceTypes preferenceType);

        void ClearFaceplateSystemGroups();
        void ClearPreferenceTypeToMaestroDictionary();

        ///<summary>
        ///Gets the faceplate style or engraving background color or printed keycap color for the faceplate system group correponding to the id, based on the preferebce type
        ///</summary>
        PreferenceInfoType GetFaceplateSystemPreferenceInfoType(uint id);

        PreferenceInfoType GetColorPreferenceInfoType(FaceplateSystemGroupInfo faceplateSystemGroupInfo);

        FaceplateSystemGroupInfo GetFaceplateSystemGroupInfo(ControlStationDeviceInfo controlStationDeviceInfo, PreferenceTypes preferenceType);

        /// <summary>
        /// The result is nullable, so a group may have no translucent lid preference.
        /// GetColorPreferenceInfoType, by contrast, always returns a value.
        /// </summary>
        PreferenceInfoType? GetTransculentLidPreferenceInfoType(FaceplateSystemGroupInfo faceplateSystemGroupInfo);

        void SetFaceplateStyle(FaceplateSystemGroupInfo faceplateSystemGroupInfo, PreferenceTypes preferenceType,
            FaceplateStyle faceplateStyle);

        IEnumerable<FaceplateStyle> GetSupportedFaceplateStyles(FaceplateSystemGroupInfo faceplateSystemGroupInfo,
            PreferenceTypes preferenceType);

        ColorInfo GetFaceplateColor(FaceplateSystemGroupInfo faceplateSystemGroupInfo,
            PreferenceTypes preferenceType);

        FaceplateStyle GetFaceplateStyle(FaceplateSystemGroupInfo faceplateSystemGroupInfo,
            PreferenceTypes preferenceType);

        /// <summary>
        /// includeObseleteModels defaults to true when omitted; pass false to narrow the colour
        /// choices returned.
        /// </summary>
        IDictionary<ColorGroupInfo, List<ColorInfo>> GetColorGroups(FaceplateSystemGroupInfo faceplateSystemGroupInfo, PreferenceTypes preferenceType, bool includeObseleteModels = true);

        PreferenceInfoType GetOpeningTypePreferenceInfoType(uint id);
    }
}
