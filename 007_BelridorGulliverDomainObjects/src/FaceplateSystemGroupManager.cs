/*
 * Resolves and persists the faceplate style and colour preferences of faceplate system groups, and
 * derives the colour groups and faceplate styles those groups offer from the project's model list.
 * Each group id is mapped to its preference ids through a single database lookup whose results
 * stay in four id-keyed maps for the life of the instance. Group lookups by faceplate system and
 * control station device type, and the per-preference-type Maestro check, are cached separately.
 * Those two caches are emptied when the configured product type changes or on an explicit clear.
 * Preference reads and writes all go through the shared PreferenceManager singleton.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Linq;
using ColorFinish = Belridor.Gulliver.InfoObjects.ModelInfo.ColorFinish;

namespace Belridor.Gulliver.DomainObjects
{
    public class FaceplateSystemGroupManager: IFaceplateSystemGroupManager
    {
        /// <summary>
        /// Caches, per preference type, whether any listed model is a Maestro device; filled lazily
        /// by IsMaestroAvailableForPreferenceType.
        /// </summary>
        private readonly IDictionary<PreferenceTypes, bool>
            preferenceTypeToMaestroAvailability = new Dictionary<PreferenceTypes, bool>();
        /// <summary>
        /// Maps a faceplate system group id to its colour preference id.
        /// FetchPreferenceInfoIfNotPresent treats a key here as proof that the group's row has
        /// already been read.
        /// </summary>
        private readonly Dictionary<uint, PreferenceInfoType>
            colorPreferenceTypeMap = new();
        /// <summary>
        /// Holds a group id only when the database row gave a non-null faceplate system preference
        /// id.
        /// </summary>
        private readonly Dictionary<uint, PreferenceInfoType>
            faceplateSystemPreferenceTypeMap = new();
        /// <summary>
        /// Holds a group id only when the database row gave a non-null opening type preference id.
        /// </summary>
        private readonly Dictionary<uint, PreferenceInfoType>
            openingTypePreferenceTypeMap = new();
        /// <summary>
        /// Holds every fetched group id, with a null value when the row had no translucent lid
        /// preference id.
        /// </summary>
        private readonly Dictionary<uint, PreferenceInfoType?>
            hasTransculentPreferenceTypeMap = new();
        /// <summary>
        /// Keyed by preference type, then by the (FaceplateSystem, ControlStationDeviceType) pair
        /// that a group supports. Emptied by ClearFaceplateSystemGroups.
        /// </summary>
        private readonly Dictionary<PreferenceTypes, IDictionary<KeyValuePair<FaceplateSystem, ControlStationDeviceType>, 
            FaceplateSystemGroupInfo>>
            allowedFaceplateSystemGroups = new ();//cache of allowed ControlStationDeviceType objects for device types - as loading this information is relatively expensive
        /// <summary>
        /// Subscribing here means a product type change empties the group and Maestro caches. The
        /// preference id maps are not tied to product type and are kept.
        /// </summary>
        internal FaceplateSystemGroupManager()
        {
            GulliverConfiguration.Instance.ProductTypeChanged +=
                GulliverConfiguration_ProductTypeChanged;
        }

        /// <summary>
        /// Returns whatever the static FaceplateSystemGroupManagerResolver yields, so replacing
        /// that property changes the instance every caller receives.
        /// </summary>
        public static IFaceplateSystemGroupManager GetManager()
        {
            return FaceplateSystemGroupManagerResolver.ResolveFaceplateSystemGroupManager();
        }

        public bool AreMaestroDevicesAvailable(PreferenceTypes preferenceType)
        {
            return IsMaestroAvailableForPreferenceType(preferenceType);
        }

        public FaceplateStyle GetFaceplateStyle(
            FaceplateSystemGroupInfo faceplateSystemGroupInfo, PreferenceTypes preferenceType)
        {
            // Stays Unknown when the group does not allow its style to be changed; no preferences
            // are read in that case.
            var faceplateStyle = FaceplateStyle.Unknown;
            if (faceplateSystemGroupInfo.CanChangeFaceplateStyle)
            {
                var faceplateSystem = GetPreferenceValue<FaceplateSystem>(
                    GetFaceplateSystemPreferenceInfoType(faceplateSystemGroupInfo.Id), preferenceType);

                var openingType = GetPreferenceValue<OpeningType>(
                    GetOpeningTypePreferenceInfoType(faceplateSystemGroupInfo.Id), preferenceType);

                // The style comes from combining the two stored preferences, the faceplate system
                // and the opening type.
                faceplateStyle = FaceplateStyle.GetFaceplateStyle(faceplateSystem, openingType);
            }

            return faceplateStyle;
        }

        public ColorInfo GetFaceplateColor(
            FaceplateSystemGroupInfo faceplateSystemGroupInfo, PreferenceTypes preferenceType)
        {
            // The stored preference is converted to a uint with the invariant culture, so a string
            // value parses the same under any locale. That number is then used as the colour id.
            return ColorInfo.Fetch(
                Convert.ToUInt32(
                    Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                        GetColorPreferenceInfoType(faceplateSystemGroupInfo), preferenceType),
                    System.Globalization.CultureInfo.InvariantCulture));
        }
        
        public void SetFaceplateStyle(
            FaceplateSystemGroupInfo faceplateSystemGroupInfo,
            PreferenceTypes preferenceType,
            FaceplateStyle faceplateStyle)
        {
            // Groups whose style cannot change are skipped without any error. Both preferences are
            // written only together, so they stay consistent for GetFaceplateStyle.
            if (faceplateSystemGroupInfo.CanChangeFaceplateStyle)
            {
                SetPreferenceValue(
                    GetFaceplateSystemPreferenceInfoType(faceplateSystemGroupInfo.Id),
                    preferenceType, faceplateStyle.FaceplateSystem);
            
                SetPreferenceValue(
                    GetOpeningTypePreferenceInfoType(faceplateSystemGroupInfo.Id),
                    preferenceType, faceplateStyle.OpeningType);
            }
        }

        //This method returns color groups and corresponding color hence we use SortedDictionary with a custom list sorter implementation
        public IDictionary<ColorGroupInfo, List<ColorInfo>> GetColorGroups(
            FaceplateSystemGroupInfo faceplateSystemGroupInfo,
            PreferenceTypes preferenceType,
            bool includeObseleteModels = true)
        {
            // The sorted dictionary orders groups with ColorGroupInfoListSorter, so callers get
            // the colour groups already in display order.
            var finishMap =
                new SortedDictionary<ColorGroupInfo, List<ColorInfo>>(
                    new ColorGroupInfoListSorter());
            var faceplateStyle = GetFaceplateStyle(
                faceplateSystemGroupInfo, preferenceType);

            // Reads the first entry of FamilyCategoryInfoList for each model, which must therefore
            // be non-empty. The queries are deferred and only run when FillColorFinishColorInfoMap
            // enumerates them.
            var filteredModelInfoSet = from modelinfo in Project.GetAllModelInfoAsPerPreferenceType(preferenceType)
                where modelinfo.FamilyCategoryInfoList[0].FamilyType != 0
                select modelinfo;

            // With includeObseleteModels true, obsolete models are kept. The two branches differ
            // only in the IsObsolete test, and both keep only models that resolve to this exact
            // group.
            if (includeObseleteModels)
            {
                filteredModelInfoSet = from modelInfo in filteredModelInfoSet
                    where GetFaceplateSystemGroupInfo(modelInfo.ControlStationDeviceInfo, preferenceType) ==
                          faceplateSystemGroupInfo
                    select modelInfo;
            }
            else
            {
                filteredModelInfoSet = from modelInfo in filteredModelInfoSet
                    where modelInfo.IsObsolete == false &&
                          GetFaceplateSystemGroupInfo(modelInfo.ControlStationDeviceInfo, preferenceType) ==
                          faceplateSystemGroupInfo
                    select modelInfo;
            }
            
            // When the style is fixed, GetFaceplateStyle returned Unknown, so filtering on it
            // would drop every model. The filter is applied only to changeable groups.
            if (faceplateSystemGroupInfo.CanChangeFaceplateStyle)
            {
                filteredModelInfoSet = from modelInfo in filteredModelInfoSet
                    where modelInfo.ControlStationDeviceInfo.FaceplateStyle == faceplateStyle
                    select modelInfo;
            }

            FillColorFinishColorInfoMap(finishMap, filteredModelInfoSet);

            // Colours within each group are sorted after all models are merged, so the order does
            // not depend on model order.
            foreach(var colorList in finishMap.Values)
            {
                colorList.Sort(new ColorInfoListSorter());
            }
            return finishMap;
        }
        
        /// <summary>
        /// Returns an empty list for groups whose style cannot change. Otherwise it returns each
        /// distinct style of the models that resolve to this group.
        /// </summary>
        public IEnumerable<FaceplateStyle> GetSupportedFaceplateStyles(
            FaceplateSystemGroupInfo faceplateSystemGroupInfo,
            PreferenceTypes preferenceType)
        {
            var supportedStyles = new List<FaceplateStyle>();
            if (faceplateSystemGroupInfo.CanChangeFaceplateStyle)
            {
                supportedStyles.AddRange(
                    (from i in Project.GetAllModelInfoAsPerPreferenceType(preferenceType) 
                        where GetFaceplateSystemGroupInfo(i.ControlStationDeviceInfo, preferenceType) == 
                                  faceplateSystemGroupInfo 
                        select i.ControlStationDeviceInfo.FaceplateStyle)
                    .Distinct());
            }
            return supportedStyles;
        }

        /// <summary>
        /// Returns null when no cached group supports the given faceplate system and device type
        /// pair; TryGetValue leaves the out value at its default.
        /// </summary>
        private FaceplateSystemGroupInfo GetFaceplateSystemGroup(
            PreferenceTypes preferenceType,
            FaceplateSystem faceplateSystem,
            ControlStationDeviceType csdType)
        {
            var faceplateSystemGroupInfoMap = GetFaceplateGroupInfoMapForPreferenceType(preferenceType);
            FaceplateSystemGroupInfo returnValue = null;
            faceplateSystemGroupInfoMap.TryGetValue(
                new KeyValuePair<FaceplateSystem, ControlStationDeviceType>(
                    faceplateSystem, csdType), out returnValue);
            return returnValue;
        }

        //For Unit Testing purpose, clear faceplateSystemgroupInfo from backendcache through this method
        public void ClearFaceplateSystemGroups()
        {
            // Only the group and Maestro caches are cleared; the preference id maps keep their
            // entries.
            this.allowedFaceplateSystemGroups.Clear();
            this.preferenceTypeToMaestroAvailability.Clear();
        }

        /// <summary>
        /// Throws KeyNotFoundException when the database has no row for the id, because the fetch
        /// then adds nothing.
        /// </summary>
        public PreferenceInfoType GetColorPreferenceInfoType(
            FaceplateSystemGroupInfo faceplateSystemGroupInfo)
        {
            FetchPreferenceInfoIfNotPresent(faceplateSystemGroupInfo.Id);
            return colorPreferenceTypeMap[faceplateSystemGroupInfo.Id];
        }
        
        /// <summary>
        /// The result may be null when the group's row had no translucent lid preference id.
        /// </summary>
        public PreferenceInfoType? GetTransculentLidPreferenceInfoType(
            FaceplateSystemGroupInfo faceplateSystemGroupInfo)
        {
            FetchPreferenceInfoIfNotPresent(faceplateSystemGroupInfo.Id);
            return hasTransculentPreferenceTypeMap[faceplateSystemGroupInfo.Id];
        }

        /// <summary>
        /// Maps a device to its group through the cached lookup for the preference type; null when
        /// no group supports its faceplate system and device type.
        /// </summary>
        public FaceplateSystemGroupInfo GetFaceplateSystemGroupInfo(
           ControlStationDeviceInfo controlStationDeviceInfo,
           PreferenceTypes preferenceType)
        {
            return GetFaceplateSystemGroup(preferenceType, 
                controlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem,
                controlStationDeviceInfo.ControlStationDeviceType);
        }
     
        /// <summary>
        /// Settable so another resolver can supply the manager returned by GetManager.
        /// </summary>
        public static IFaceplateSystemGroupManagerResolver FaceplateSystemGroupManagerResolver { get; set; }
            = new SingletonFaceplateSystemGroupManagerResolver();
        private void GulliverConfiguration_ProductTypeChanged()
        {
            ClearFaceplateSystemGroups();
        }
        /// <summary>
        /// Clears only the Maestro cache, leaving the cached group lookups intact.
        /// </summary>
        public void ClearPreferenceTypeToMaestroDictionary()
        {
            preferenceTypeToMaestroAvailability.Clear();
        }
        /// <summary>
        /// A plain cast, so the object the PreferenceManager returns must be castable to T, or an
        /// InvalidCastException is thrown.
        /// </summary>
        private T GetPreferenceValue<T>(
            PreferenceInfoType preferenceInfoType,
            PreferenceTypes preferenceType)
        {
            return
                (T) Singleton<PreferenceManager>
                    .Instance.GetPreferenceValue(
                        preferenceInfoType, 
                        preferenceType);
        }

        private void SetPreferenceValue<T>(
            PreferenceInfoType preferenceInfoType,
            PreferenceTypes preferenceType,
            T value)
        {
            Singleton<PreferenceManager>
                .Instance.SetPreferenceValue(
                    preferenceInfoType, 
                    preferenceType, 
                    value);
        }

        /// <summary>
        /// Throws KeyNotFoundException if the group's row had a null faceplate system preference
        /// id, since that key is then never added. A later call does not query again, because the
        /// colour map already holds the id.
        /// </summary>
        public PreferenceInfoType GetFaceplateSystemPreferenceInfoType(uint id)
        {
            FetchPreferenceInfoIfNotPresent(id);
            return faceplateSystemPreferenceTypeMap[id];
        }

        /// <summary>
        /// Follows the same rule as the faceplate system lookup: the key exists only when the row's
        /// opening type preference id was non-null.
        /// </summary>
        public PreferenceInfoType GetOpeningTypePreferenceInfoType(uint id)
        {
            FetchPreferenceInfoIfNotPresent(id);
            return openingTypePreferenceTypeMap[id];
        }

        private void FillColorFinishColorInfoMap(
            SortedDictionary<ColorGroupInfo, List<ColorInfo>> finishMap,
            IEnumerable<ModelInfo> filteredModelInfoSet)
        {
            // Each model contributes all of its available colour groups, so the same group can
            // appear several times. It is merged into one map entry.
            foreach (var colorGroup in 
                filteredModelInfoSet
                    .SelectMany(modelInfo => modelInfo.ControlStationDeviceInfo.AvailableColorGroups))
            {
                // A glass group is dropped when the product type cannot use glass faceplates,
                // unless some model in the set is a Palladiom device. The Any call runs the
                // deferred query again for every such group.
                if (colorGroup.Finish == ColorFinish.Glass &&
                    !GulliverConfiguration.Instance.ProductType.SupportGlassFaceplate())
                {
                    //Dont add Glass Color Group in finishMap if no Palladiom device is among the models
                    if (!filteredModelInfoSet.Any(modelInfo => modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsPalladiomDevice()))
                    {
                        continue;
                    }
                }

                // Relies on ColorGroupInfoListSorter for key equality, since a SortedDictionary
                // finds keys through its comparer.
                if (!(finishMap.ContainsKey(colorGroup)))
                {
                    finishMap.Add(colorGroup, new List<ColorInfo>());
                }
                foreach (var color in colorGroup.Colors)
                {
                    // The key was just added, so TryGetValue always succeeds; only the Contains
                    // test decides. For example, two models offering the same group with colours A
                    // and B leave its list as A, B and not A, B, A, B.
                    if (!((finishMap.TryGetValue(colorGroup, out List<ColorInfo>? value))
                        && (value.Contains(color))))
                    {
                        finishMap[colorGroup].Add(color);
                    }
                }
            }
        }

        private void FetchPreferenceInfoIfNotPresent(uint id)
        {
            // The colour map acts as the marker that this id has been fetched. Ids whose query
            // returned no row are queried again on every call.
            if(!colorPreferenceTypeMap.ContainsKey(id))
            {
                using (var provider = DataAccessManager.NewReferenceInfoProvider("sel_preferenceid", true))
                {
                    provider.Add(
                        "@FaceplateSystemGroupInfoID", id);

                    IBelridorDataReader reader = provider.ExecuteReader();

                    // Only the first row is used; any further rows for the same group id are
                    // ignored.
                    if (reader.Read())
                    {
                        // The colour preference id must be non-null, unlike the other three
                        // columns, which may be null.
                        var colorPreferenceInfoType =
                            (PreferenceInfoType) reader.GetNotNullUInt32(
                                "ColorPreferenceId");
                        colorPreferenceTypeMap.Add(id, colorPreferenceInfoType);

                        int? faceplateSystemPreferenceTypeId = reader
                            .GetInt32("FaceplateSystemPreferenceId");
                        if (faceplateSystemPreferenceTypeId != null)
                        {
                            faceplateSystemPreferenceTypeMap.Add(id,
                                (PreferenceInfoType)
                                faceplateSystemPreferenceTypeId);
                        }
                        
                        int? openingTypePreferenceTypeId = reader
                            .GetInt32("OpeningTypePreferenceId");
                        if (openingTypePreferenceTypeId != null)
                        {
                            openingTypePreferenceTypeMap.Add(id,
                                (PreferenceInfoType) openingTypePreferenceTypeId);
                        }
                        // Added even when the column is null, so the translucent map has a key for
                        // every fetched id.
                        hasTransculentPreferenceTypeMap.Add(id, 
                            (PreferenceInfoType?) reader.GetInt32(
                                "hasTransculentPrefId"));

                    }
                }
            }
        }
        
        private IDictionary<KeyValuePair<FaceplateSystem, 
                ControlStationDeviceType>, 
                FaceplateSystemGroupInfo>
            GetFaceplateGroupInfoMapForPreferenceType(
                PreferenceTypes preferenceType)
        {
            IDictionary<KeyValuePair<FaceplateSystem, ControlStationDeviceType>, FaceplateSystemGroupInfo>
                faceplateSystemGroupInfoMap = null;
            // Built once per preference type, from the sorted group colours for the current
            // product type, then reused until a clear or product type change.
            if (!allowedFaceplateSystemGroups.ContainsKey(preferenceType))
            {
                faceplateSystemGroupInfoMap = new Dictionary<KeyValuePair<FaceplateSystem,
                    ControlStationDeviceType>, FaceplateSystemGroupInfo>();
                var sortedColors = 
                    Project.GetSortedChildFaceplateSystemGroupColors(GulliverConfiguration.Instance.ProductType,
                    preferenceType);
                foreach (var color in sortedColors)
                {
                    foreach (var supportedFSCSDTypes in color.SupportedFaceplateControlStationType)
                    {
                        // Add throws ArgumentException if two groups list the same
                        // (FaceplateSystem, ControlStationDeviceType) pair, so each pair must
                        // belong to one group only.
                        faceplateSystemGroupInfoMap.Add(supportedFSCSDTypes, color);
                    }
                }
                allowedFaceplateSystemGroups.Add(preferenceType, faceplateSystemGroupInfoMap);
            }
            else
            {
                faceplateSystemGroupInfoMap = allowedFaceplateSystemGroups[preferenceType];
            }

            return faceplateSystemGroupInfoMap;
        }

        private bool IsMaestroAvailableForPreferenceType(PreferenceTypes preferenceType)
        {
            // The first call for a preference type scans its models once; later calls return the
            // cached flag until a clear or product type change.
            if (!preferenceTypeToMaestroAvailability.ContainsKey(preferenceType))
            {
                var controlStationDeviceTypes =
                    Project.GetAllModelInfoAsPerPreferenceType(preferenceType);
                
                preferenceTypeToMaestroAvailability.Add(preferenceType, controlStationDeviceTypes.Any(
                    model => model.ControlStationDeviceInfo.ControlStationDeviceType.IsMaestroDevice()));
            }

            return preferenceTypeToMaestroAvailability[preferenceType];
        }
    }
}
