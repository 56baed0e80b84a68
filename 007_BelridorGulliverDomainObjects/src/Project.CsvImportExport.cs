/*
 * Supplies the project's faceplate colour groups, model filtering, child loading, ignored-word
 * storage and CSV import and export. Faceplate groups are fetched for the product, narrowed by
 * location state and the match-colours setting, then sorted for display. Resetting them writes
 * back a supported style and an offered colour wherever the stored preference names one the group
 * no longer has. Model lists come either from the project's own cached filter or from a filter
 * built out of global preferences with fixed fallbacks. Fixture import reads a CSV header row,
 * maps renamed columns and validates them, collects the rows, then imports rows with free names
 * before rows whose names clash, counting successes for the result code.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Microsoft.VisualBasic.FileIO;
using Microsoft.Extensions.Logging.Abstractions;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Project : ProjectDomainObjectBase, ICustomWordDictionary, IGloballyUniquelyIdentifiable,
        IBelridorCloudSyncable, IInstanceDataProvider<ProjectInstanceData>
    {
        #region FaceplateSystemGroup

        /// <summary>
        /// Returns a list of Faceplate System Groups sorted in the way they should be displayed
        /// </summary>
        public static IList<FaceplateSystemGroupInfo> GetSortedChildFaceplateSystemGroupColors(ProductType productType, PreferenceTypes preferenceType)
        {
            // The product's faceplate group ids feed the default-colour filter below together with
            // the state and match-colours flag.
            Dictionary<uint, int?> facePlateSystemGroupInfoIds =
                ProductInfo.Instance.GetFaceplateSystemGroupInfoIdsForProduct(productType);

            // Stays false for global preferences; only the project-level match-colours preference
            // can turn it on.
            bool isMatchColorProjectSettingEnabled = false;
            if (preferenceType == PreferenceTypes.Project)
            {
                PreferenceDomainObjectBase preference = GetPreference(PreferenceInfoType.MatchColorsTemperatureUnit,
                    preferenceType);
                if (preference != null)
                {
                    // Cast with (bool), so the stored preference value must be a boolean.
                    isMatchColorProjectSettingEnabled = (bool)preference.PreferenceValue;
                }
            }
            
            // The state preference is converted with the invariant culture, and
            // FetchFromIdOrDefault supplies a state when the id is not found.
            LocationState locationState = LocationState.FetchFromIdOrDefault(Convert.ToUInt32(
                        GetPreferenceValue(PreferenceInfoType.Location_SelectedStateID, preferenceType), CultureInfo.InvariantCulture));

            List<FaceplateSystemGroupInfo> sortedFaceplateSystemGroupInfoList = GetFilteredDefaultFacePlateSystemGroupColors(facePlateSystemGroupInfoIds,
                locationState, isMatchColorProjectSettingEnabled);
            // Orders groups by DisplayInfo.SortOrder ascending, so orders 3, 1, 2 come out as 1,
            // 2, 3; a pair with a null entry compares as equal.
            sortedFaceplateSystemGroupInfoList.Sort((g1, g2) =>
            {
                if (g1 != null && g2 != null)
                {
                    return g1.DisplayInfo.SortOrder.CompareTo(g2.DisplayInfo.SortOrder);
                }

                return 0;
            });

            return sortedFaceplateSystemGroupInfoList;
        }

        /// <summary>
        /// Returns a sorted list of Faceplate System Group from global preferences.
        /// </summary>
        public static IList<FaceplateSystemGroupInfo> GetSortedChildFaceplateSystemGroupColorsGlobalPreferences(ProductType productType)
        {
            // Runs the same path with GLOBAL, so the match-colours project setting is never
            // applied here.
            return GetSortedChildFaceplateSystemGroupColors(productType, PreferenceTypes.Global);
        }

        /// <summary>
        /// This method takes preference type as input and returns the list of Supported model info as per
        /// preference type.
        /// </summary>
        internal static IList<ModelInfo> GetAllModelInfoAsPerPreferenceType(PreferenceTypes preferenceType)
        {
            // Project preferences use the fetched project's cached, project-filtered list; any
            // other preference type is served from global preferences.
            if (preferenceType == PreferenceTypes.Project)
            {
                Project project = Fetch();
                return project.GetAllControlStationModelInfos();
            }

            return GetModelInfoAsPerGlobalPreferences();
        }

        internal static List<ModelInfo> GetModelInfoAsPerGlobalPreferences()
        {
            // Fallback state id, used only when no global State preference is stored.
            uint locationStateId = 12;
            PreferenceDomainObjectBase globalLocationStateDomainObject = GetGlobalPreference(
                PreferenceInfoType.Location_SelectedStateID);

            if (globalLocationStateDomainObject != null)
            {
                locationStateId = Convert.ToUInt32(globalLocationStateDomainObject.PreferenceValue);
            }

            LocationState locationState = LocationState.FetchFromIdOrDefault(locationStateId);

            // The city name starts as the default city's name and is replaced by the global City
            // preference when one is stored.
            string locationCityName = LocationCity.Fetch(DefaultLocationCityId).Name;
            PreferenceDomainObjectBase cityPreferenceObj = GetGlobalPreference(PreferenceInfoType.Location_SelectedCityName);
            if (cityPreferenceObj != null)
            {
                locationCityName = cityPreferenceObj.PreferenceValue.ToString();
            }

            // Matches on the invariant-culture name with ordinal string equality, so a stored city
            // name must equal it exactly to be found here.
            LocationCity locationCity = locationState.ObservableLocationCities
                                                        .FirstOrDefault(city => city.InvariantCultureName == locationCityName);

            // If value is not found through state. Use locationCity by name.
            locationCity = locationCity ?? locationState.GetApplicationCityByNameAndState(locationCityName);

            // If value still not found, create a custom city from the global preference values.
            if (locationCity == null)
            {
                locationCity = CreateCustomCityFromGlobalPreferenceValues();
            }

            // If the city has no info record, the first city listed for its state stands in, so
            // that state must list at least one city.
            LocationCityInfo currentLocationCityInfo = LocationCityInfo.Fetch(locationCity.Id);
            if (currentLocationCityInfo == null)
            {
                currentLocationCityInfo = LocationCityInfo.Fetch(locationCity.LocationState.ObservableLocationCities[0].Id);
            }

            // Each setting below starts from a fixed default and is replaced only when the
            // matching global preference exists; the stored value is cast straight to the enum
            // type.
            RFFrequencyType rfFrequency = RFFrequencyType.FourHundredThirtyFourMHz;
            PreferenceDomainObjectBase globalRtnr2RFFrequencyDomainObject = GetGlobalPreference(
                PreferenceInfoType.RFPropductFrequency);
            if (globalRtnr2RFFrequencyDomainObject != null)
            {
                rfFrequency = (RFFrequencyType)globalRtnr2RFFrequencyDomainObject.PreferenceValue;
            }

            VoltageTypes commonVoltage = VoltageTypes.OneHundredTwentyVolts;
            PreferenceDomainObjectBase globalCommonVoltageDomainObject = GetGlobalPreference(
                PreferenceInfoType.MostCommonVoltage);
            if (globalCommonVoltageDomainObject != null)
            {
                commonVoltage = (VoltageTypes)globalCommonVoltageDomainObject.PreferenceValue;
            }

            VoltageTypes alternateVoltage = VoltageTypes._0V;
            PreferenceDomainObjectBase globalAlternateVoltageDomainObject = GetGlobalPreference(
                PreferenceInfoType.AlternateVoltage);
            if (globalAlternateVoltageDomainObject != null)
            {
                alternateVoltage = (VoltageTypes)globalAlternateVoltageDomainObject.PreferenceValue;
            }

            // Transformer type, demo flag, temperature unit and location override are fixed for
            // this filter and are not read from preferences.
            TransformerType transformerType = TransformerType.MagneticLowVoltage;

            // Every model id for the product is fetched on each call before filtering; unlike the
            // project path, nothing is cached here.
            var allModelInfoIds = ProductInfo.Instance.GetAllModelInfoIdsForProduct();
            List<ModelInfo> listOfModels = new List<ModelInfo>();
            foreach (uint modelInfoId in allModelInfoIds)
            {
                listOfModels.Add(ModelInfo.Fetch(modelInfoId));
            }

            ModelFilterParameters modelFilterParameters = new ModelFilterParameters
            {
                LocationCityInfo = currentLocationCityInfo,
                RfFrequency = rfFrequency,
                CommonVoltage = commonVoltage,
                AlternateVoltage = alternateVoltage,
                TransformerType = transformerType,
                IsDemoProject = false,
                TemperatureUnitType = TemperatureUnitType.Fahrenheit,
                IsLocationOverrideEnabled = false
            };

            // Keeps only models with control-station device info that also pass the shared filter
            // with the parameters assembled above.
            return listOfModels.Where(modelInfo => modelInfo.ControlStationDeviceInfo != null &&
                                                    ProductInfoHelper.IsModelFiltered(modelInfo, modelFilterParameters)).ToList();
        }

        private IList<ModelInfo> GetAllControlStationModelInfos()
        {
            // Built on first use and stored in allFilteredCSDModelInfos; later calls return that
            // same list while the field stays non-null, without filtering again.
            if (allFilteredCSDModelInfos == null)
            {
                // Uses the instance IsModelFiltered, which applies this project's own settings
                // rather than the global preferences.
                allFilteredCSDModelInfos = ProductInfo.Instance.GetAllModelInfoIdsForProduct().
                                                Select(infoId => ModelInfo.Fetch(infoId)).
                                                Where(model => model.ControlStationDeviceInfo != null && IsModelFiltered(model)).
                                                ToList();
            }

            return allFilteredCSDModelInfos;
        }

        /// <summary>
        /// This method will set some default values after loading the project model. 
        /// </summary>
        internal void InitializeColorDefaultValuesFromPreference()
        {
            // Called after the project model is loaded; each child group takes its colour from its
            // project colour preference, and groups with no stored preference keep their current
            // colour.
            foreach (FaceplateSystemGroupColor faceplateSystemGroupColor in ChildFacePlateSystemGroupColors)
            {
                SetDefaultColorFromPreference(FaceplateSystemGroupManager.GetManager().GetColorPreferenceInfoType(faceplateSystemGroupColor.FaceplateSystemGroupInfo), faceplateSystemGroupColor);
            }
        }

        internal void InitializeHasTransculentLidDefaultValuesFromPreference()
        {
            foreach (FaceplateSystemGroupColor faceplateSystemGroupColor in ChildFacePlateSystemGroupColors)
            {
                // Groups without a lid preference type get null and are skipped; a stored lid
                // value is read through Convert.ToBoolean.
                PreferenceInfoType? preferenceType = FaceplateSystemGroupManager.GetManager().GetTransculentLidPreferenceInfoType(faceplateSystemGroupColor.FaceplateSystemGroupInfo);
                if (preferenceType != null)
                {
                    PreferenceDomainObjectBase transculentLidPref =
                        GetProjectPreference((PreferenceInfoType)preferenceType);
                    if (transculentLidPref != null)
                    {
                        faceplateSystemGroupColor.HasTranslucentLid = Convert.ToBoolean(transculentLidPref.PreferenceValue);
                    }
                }
            }
        }

        public static void ResetFaceplateGroupPreferences(PreferenceTypes preferenceType)
        {
            // Clears the manager's faceplate groups before the sorted list is rebuilt and each
            // group checked below.
            FaceplateSystemGroupManager.GetManager().ClearFaceplateSystemGroups();
            var sortedFaceplateSystemGroupInfoList = GetSortedChildFaceplateSystemGroupColors(GulliverConfiguration.Instance.ProductType, preferenceType);
            foreach (FaceplateSystemGroupInfo faceplateSystemInfo in sortedFaceplateSystemGroupInfoList)
            {
                // Only groups whose style can change are checked; when the supported list is empty
                // the stored style is left as it is.
                if (faceplateSystemInfo.CanChangeFaceplateStyle)
                {
                    FaceplateStyle faceplateStyle = FaceplateSystemGroupManager.GetManager().GetFaceplateStyle(faceplateSystemInfo, preferenceType);
                    IEnumerable<FaceplateStyle> supportedFaceplateStyles = FaceplateSystemGroupManager.GetManager().GetSupportedFaceplateStyles(faceplateSystemInfo, preferenceType);

                    // If the style from the preference value is not in the supported list.
                    if (supportedFaceplateStyles.Any() && !supportedFaceplateStyles.Contains(faceplateStyle))
                    {
                        FaceplateSystemGroupManager.GetManager().SetFaceplateStyle(faceplateSystemInfo, preferenceType, supportedFaceplateStyles.First());
                    }
                }

                ColorInfo color = FaceplateSystemGroupManager.GetManager().GetFaceplateColor(faceplateSystemInfo, preferenceType);
                // Flattens every colour group of this faceplate group into one sequence of
                // candidate colours.
                IEnumerable<ColorInfo> colorInfos = FaceplateSystemGroupManager.GetManager().GetColorGroups(faceplateSystemInfo, preferenceType, true)
                                                                                .Values.SelectMany(colors => colors);
                
                // A colour that is already offered, or an empty candidate list, leaves the colour
                // preference unchanged.
                if (!colorInfos.Contains(color) && colorInfos.Count() > 0)
                {
                    // A replacement is first sought by equal Abbreviation, so another ColorInfo
                    // with the same abbreviation wins; failing that, the first candidate is
                    // stored.
                    ColorInfo colorInfofromWhiteLegend = colorInfos.FirstOrDefault(listColor => listColor.Abbreviation.Equals(color.Abbreviation));
                    if (colorInfofromWhiteLegend != null)
                    {
                        PreferenceManager.Instance.SetPreferenceValue(FaceplateSystemGroupManager.GetManager().GetColorPreferenceInfoType(faceplateSystemInfo), preferenceType, colorInfofromWhiteLegend);
                    }
                    else
                    {
                        PreferenceManager.Instance.SetPreferenceValue(FaceplateSystemGroupManager.GetManager().GetColorPreferenceInfoType(faceplateSystemInfo), preferenceType, colorInfos.First());
                    }
                }
            }
        }

        private void SetDefaultColorFromPreference(PreferenceInfoType preferenceInfoType, FaceplateSystemGroupColor faceplateSystemGroupColor)
        {
            // Reads the project-level preference only; its value is converted to a uint colour id
            // and fetched, and a missing preference leaves the colour unchanged.
            PreferenceDomainObjectBase colorPreference = GetProjectPreference(preferenceInfoType);
            if (colorPreference != null)
            {
                uint colorId = Convert.ToUInt32(colorPreference.PreferenceValue);
                faceplateSystemGroupColor.ColorInfo = ColorInfo.Fetch(colorId);
            }
        }
        #endregion

        #region DomainObjectBase
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Routes each loaded child to its collection by ObjectType; every fixture variant,
            // from plain to table-and-floor, shares ChildFixtures.
            switch (child.ObjectType)
            {
                case ObjectType.Fixture:
                case ObjectType.PendantFixture:
                case ObjectType.CanFixture:
                case ObjectType.TrackFixture:
                case ObjectType.SelfContainedTrackLight:
                case ObjectType.CeilingFixture:
                case ObjectType.FloodFixture:
                case ObjectType.LanternFixture:
                case ObjectType.TableAndFloorFixture:
                    // The child is cast with as, so an object whose runtime type does not match
                    // its ObjectType reaches LoadItem as null.
                    ChildFixtures.LoadItem(child as Fixture);
                    break;

                case ObjectType.Domain:
                    Domains.LoadItem(child as Domain);
                    break;

                case ObjectType.DeviceToolbox:
                    ChildDeviceToolboxes.LoadItem(child as DeviceToolbox);
                    break;

                case ObjectType.ContactInformation:
                    ChildContactInformations.LoadItem(child as ContactInformation);
                    break;

                case ObjectType.FaceplateSystemGroupColor:
                    ChildFacePlateSystemGroupColors.LoadItem(child as FaceplateSystemGroupColor);
                    break;

                case ObjectType.LoadTypeValues:
                    LoadTypeValuesList.LoadItem(child as LoadTypeValues);
                    break;
                case ObjectType.IgnoredWordsDict:
                    // The ignored-words dictionary is a single child, so Set replaces any earlier
                    // one rather than adding to a list.
                    IgnoredWordsDictSingleChild.Set(child as IgnoredWordsDict);
                    break;

                case ObjectType.NaturalShow:
                    ChildNaturalShows.LoadItem(child as NaturalShow);
                    break;

                case ObjectType.PowerOnState:
                    ChildPowerOnStates.LoadItem(child as PowerOnState);
                    break;
                    
                default:
                    // Any object type not listed above is rejected with an invalid-argument
                    // exception.
                    throw new BelridorInvalidArgumentException(
                        I18NStringKey.Infrastructure_ExceptionFramework_InvalidArgumenttype,
                        typeof(Domain).ToString());
            }
        }

        #endregion

        #region CustomWordDictionaryImplementation
        public void AddIgnoredWords(string word)
        {
            // The stored text gets the CSV-friendly form of the word, while IgnoredWordsList below
            // gets the word as passed in.
            string sanitizedWord = DomainObjectImporter.MakeValueCsvFriendly(word);
            StringBuilder sb = new StringBuilder();

            // The first word creates the dictionary and is stored with no separator; later words
            // are appended after a comma. With sanitised words alpha, beta and gamma, stored
            // "alpha,beta" becomes "alpha,beta,gamma", and a fresh dictionary holds just "gamma".
            if (IgnoredWordsDict == null)
            {
                IgnoredWordsDict = IgnoredWordsDict.Create("IgnoredWordsDict", this);
            }
            else
            {
                sb.Append(IgnoredWordsDict.IgnoredWords);
                sb.Append(',');
            }
            sb.Append(sanitizedWord);
            IgnoredWordsDict.IgnoredWords = sb.ToString();
            IgnoredWordsList.Add(word);
        }
        #endregion

        #region ImportExport
        public void ExportRFIToCSV(string filePath)
        {
            string data = string.Empty;

            // RFIs are written grouped by RFIType and, within each type, by SortOrder.
            if (ObservableRFIs.Any())
            {
                data = ImportExportCsvUtility.GetDomianObjectDataAsCSVData(ObservableRFIs.OrderBy(rfi => rfi.RFIType)
                                            .ThenBy(rfi => rfi.SortOrder));
            }
            else
            {
                // With no RFIs the file still gets a header row built from RFI.PropertyNames, so
                // the export is never empty.
                data = ImportExportCsvUtility.GetHeaders(RFI.PropertyNames);
            }

            ImportExportCsvManager.ExportCSVFile(filePath, new string[] { data }, true);
        }

        public void ExportFixtureToCSV(string filePath)
        {
            // Export only regular (non-shade) fixtures.
            ReadOnlyCollection<Fixture> fixturesToExport = GetNonShadeFixtures();

            string data = string.Empty;

            if (fixturesToExport.Any())
            {
                // Same shape as the RFI export: data rows when regular fixtures exist, otherwise
                // only headers from Fixture.PropertyNames.
                data = ImportExportCsvUtility.GetDomianObjectDataAsCSVData(fixturesToExport);
            }
            else
            {
                data = ImportExportCsvUtility.GetHeaders(Fixture.PropertyNames);
            }

            ImportExportCsvManager.ExportCSVFile(filePath, new string[] { data }, true);
        }

        public ImportErrorCodeType ImportFixtureFromCSV(string filePath)
        {
            return ImportFixtureList(filePath);
        }

        private ImportErrorCodeType ImportFixtureList(string filePath)
        {
            // Fields are comma-separated and may be quoted, so a comma inside a quoted value stays
            // within one field.
            FileStream fs = new FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            StreamReader sr = new StreamReader(fs);
            Microsoft.VisualBasic.FileIO.TextFieldParser txtParse = new Microsoft.VisualBasic.FileIO.TextFieldParser(sr);
            try
            {
            txtParse.SetDelimiters(new string[] { ','.ToString() });
            txtParse.HasFieldsEnclosedInQuotes = true;

            // The first record is the header row; a file with no records yields null here and
            // leaves headers empty.
            string[] headerFields = txtParse.ReadFields();
            List<string> headers = new List<string>();

            if (headerFields != null)
            {
                headers = headerFields.ToList();
            }

            // Old column names are rewritten to their current property names before validation;
            // only the first header equal to a renamed key is replaced by its mapped value.
            foreach (KeyValuePair<string, string> renamedProperty in Fixture.RenamedPropertiesForImportExport)
            {
                int index = headers.IndexOf(renamedProperty.Key);
                if (index != -1)
                {
                    headers[index] = renamedProperty.Value;
                }
            }

            // Headers are validated against the known property names; an empty header list fails,
            // so no data rows are read.
            List<string> allPropertyNames = GetPropertyNames();
            bool headerMatches = true;
            if (headers.Count > 0)
            {
                headerMatches = ValidateHeaders(allPropertyNames, headers);
            }
            else
            {
                // This means the header can not be parsed from the file.
                headerMatches = false;
            }

            List<string[]> fixturesToImport = new List<string[]>();
            if (headerMatches)
            {
                string[] importedFixtureValues = null;
                // Reads every remaining record until ReadFields returns null at the end of the
                // file.
                while ((importedFixtureValues = txtParse.ReadFields()) != null)
                {
                    Dictionary<string, string> fixtureProperties = GetPropertiesMappingForFixture(importedFixtureValues, headers);
                    // A row is dropped only when an identical row was already collected and it has
                    // no non-empty AssociatedFixtureGroup, so repeated grouped rows are kept and
                    // each can join its group. A row whose field count differs from the header
                    // gives an empty map and is judged by the identical-row test alone.
                    if (fixturesToImport.Count(fix => fix.SequenceEqual(importedFixtureValues)) == 0 ||
                        (fixtureProperties.Count != 0 &&
                        fixtureProperties.ContainsKey("AssociatedFixtureGroup") &&
                        !string.IsNullOrEmpty(fixtureProperties["AssociatedFixtureGroup"])))
                    {
                        fixturesToImport.Add(importedFixtureValues);
                    }
                }
            }

            // Reader and stream are closed before importing, since every row needed is already
            // held in fixturesToImport.
            sr.Close();
            fs.Close();

            // An empty list still passes through ImportFixtures, which then reports a result for
            // zero of zero.
            return ImportFixtures(fixturesToImport, headers);
            }
            finally
            {
                txtParse.Close();
            }
        }

        private ImportErrorCodeType ImportFixtures(List<string[]> fixturesToImport, List<string> propertiesName)
        {
            // The total is taken before clashing rows are split off, so it covers both import
            // passes.
            int totalFixturesToImport = fixturesToImport.Count;
            int succesfullyImportedFixtures = 0;

            // Removes clashing rows from fixturesToImport in place, so the first pass below sees
            // only rows whose names are free.
            List<string[]> fixturesHavingNameConflict =
                                        GetAndRemoveFixturesHavingNameConfilict(fixturesToImport, propertiesName);

            // Import fixtures with non-conflict names
            succesfullyImportedFixtures += ImportFixtures(fixturesToImport, propertiesName, false);

            // Import fixtures with conflicting names under the next available name
            succesfullyImportedFixtures += ImportFixtures(fixturesHavingNameConflict, propertiesName, true);

            // The success count from both passes is weighed against the original total to choose
            // the result code.
            return GetImportErrorCode(totalFixturesToImport, succesfullyImportedFixtures);
        }

        /// <summary>
        /// Imports fixtures and returns the number of successfully imported fixtures.
        /// </summary>
        private int ImportFixtures(List<string[]> fixturesToImport, List<string> propertiesName, bool getNextAvailableName)
        {
            int successfullyImportedFixturesCount = 0;
            // allFixtureProperties and compatibleLoadTypes are built once per pass and reused for
            // every row in it.
            if (fixturesToImport.Count > 0)
            {
                // get all fixture properties for this project.
                List<Dictionary<string, string>> allFixtureProperties = GetAllFixtureProperties();
                Convert.ToBoolean(PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.Rgb, PreferenceTypes.Project));
                List<LoadType> compatibleLoadTypes = ProductInfoHelper.GetLoadTypesWithDisplayString().Select(p => p.Value).ToList();

                // Maps a group id from the file to the FixtureGroup created for it, so rows
                // sharing an id join one group; for group ids 7, 7, 9 two groups are made. The map
                // is local to one pass, so the same id seen in both passes creates two separate
                // groups.
                Dictionary<uint, uint> groupImportIdToFixtureGroupId = new Dictionary<uint, uint>();

                foreach (string[] importedFixture in fixturesToImport)
                {
                    Dictionary<string, string> propertiesMap = GetPropertiesMappingForFixture(importedFixture, propertiesName);

                    // Incompatible rows are skipped without a message and only lower the success
                    // count.
                    if (IsFixtureCompatible(propertiesMap, allFixtureProperties, compatibleLoadTypes))
                    {
                        string fixtureName = string.Empty;

                        if (propertiesMap.ContainsKey("Name"))
                        {
                            // With getNextAvailableName the name becomes the next free name in
                            // ChildFixtures; Name is then removed from the map, so initialisation
                            // never applies it again.
                            fixtureName = propertiesMap["Name"];

                            if (getNextAvailableName)
                            {
                                fixtureName = ChildFixtures.GenerateNextObjectNameInList(fixtureName);
                            }
                            propertiesMap.Remove("Name");
                        }

                        Fixture fixture = null;
                        // Grouped rows go through AddNewFixture with their group; other rows are
                        // built by CreateFixtureBasedOnLoadType from the ObjectType column.
                        if (propertiesMap.ContainsKey("AssociatedFixtureGroup") &&
                            !string.IsNullOrEmpty(propertiesMap["AssociatedFixtureGroup"]))
                        {
                            // A row whose group id is not a valid unsigned number is skipped.
                            uint associatedFixtureGroupImportId;
                            if (!uint.TryParse(propertiesMap["AssociatedFixtureGroup"], out associatedFixtureGroupImportId))
                            {
                                continue;
                            }
                            FixtureGroup fixtureGroup = null;
                            if (!groupImportIdToFixtureGroupId.ContainsKey(associatedFixtureGroupImportId))
                            {
                                // A new group takes the name of the first fixture that names its
                                // id.
                                fixtureGroup = AddNewFixtureGroup(fixtureName);
                                groupImportIdToFixtureGroupId.Add(
                                    associatedFixtureGroupImportId, fixtureGroup.Id);
                            }
                            else
                            {
                                fixtureGroup = FixtureGroup.Fetch(
                                            groupImportIdToFixtureGroupId[associatedFixtureGroupImportId]);
                            }
                            fixture = AddNewFixture(
                                (ObjectType)Enum.Parse(typeof(ObjectType), propertiesMap["ObjectType"]), fixtureGroup);
                            // The group column is dropped so it is not applied again while the
                            // fixture is initialised.
                            propertiesMap.Remove("AssociatedFixtureGroup");
                        }
                        else
                        {
                            fixture = CreateFixtureBasedOnLoadType(
                                (ObjectType)Enum.Parse(typeof(ObjectType), propertiesMap["ObjectType"]),
                                fixtureName);
                        }

                        // A null fixture is neither counted nor deleted; only a fixture that
                        // initialises successfully adds to the count.
                        if (fixture != null)
                        {
                            if (InitializeImportedFixture(fixture, propertiesMap))
                            {
                                successfullyImportedFixturesCount++;
                            }
                            else
                            {
                                // Got some thing wrong? delete that fixture.
                                fixture.Delete();
                            }
                        }
                    }
                }
            }

            return successfullyImportedFixturesCount;
        }

        private bool IsFixtureProductTypeValid(Dictionary<string, string> propertiesMap)
        {
            bool isValid = true;
            // A missing FixtureProductType column counts as valid and is only logged.
            if (propertiesMap.ContainsKey("FixtureProductType"))
            {
                SmartLampFixtureType fixtureProductType = SmartLampFixtureType.FromName(propertiesMap["FixtureProductType"]);
                // LoadType is read without a key check, so when the product type column exists it
                // must be present and parse as a LoadType name.
                LoadType loadType = (LoadType)Enum.Parse(typeof(LoadType), propertiesMap["LoadType"]);

                // Not valid if only the fixture product type is not 'None' and the fixture product type isn't supported for the current load type.
                if (!fixtureProductType.Equals(SmartLampFixtureType.None))
                {
                    // Valid only when the load type's fixture types, fetched with false, include
                    // the product type; None is always accepted.
                    isValid = loadType.GetFixtureTypes(false).Contains(fixtureProductType);
                }
            }
            else
            {
                Log.LogInformation("Fixture properties do not contain FixtureProductType info");
            }

            return isValid;
        }

        private List<string[]> GetAndRemoveFixturesHavingNameConfilict(List<string[]> fixturesToImport, List<string> propertiesName)
        {
            List<string[]> fixturesHavingNameConflict = new List<string[]>();
            // Iterates over a copy so rows can be removed from fixturesToImport inside the loop
            // without breaking the enumeration.
            foreach (string[] importedFixture in fixturesToImport.ToList())
            {
                Dictionary<string, string> propertiesMap = GetPropertiesMappingForFixture(
                                                                        importedFixture, propertiesName);

                string importedFixtureName = string.Empty;
                if (propertiesMap.ContainsKey("Name"))
                {
                    importedFixtureName = propertiesMap["Name"];
                }

                // Check if there is any fixture with same name in the project
                if (GetNonShadeFixtures().Any(fix =>
                            fix.Name.Equals(importedFixtureName, StringComparison.OrdinalIgnoreCase)))
                {
                    fixturesHavingNameConflict.Add(importedFixture);
                    fixturesToImport.Remove(importedFixture);
                }
            }

            return fixturesHavingNameConflict;
        }

        private Dictionary<string, string> GetPropertiesMappingForFixture(string[] importedFixture,
                                                                    List<string> propertiesName)
        {
            Dictionary<string, string> propertiesMap = new Dictionary<string, string>();
            List<string> importedValues = importedFixture.ToList();
            // Values are paired with headers by position only when the counts match, and any other
            // row gives an empty map. Headers Name, LoadType with values A, B give Name=A and
            // LoadType=B; a header listed twice makes Dictionary.Add throw.
            if (importedValues.Count == propertiesName.Count)
            {
                int index = 0;
                foreach (string propertyName in propertiesName)
                {
                    propertiesMap.Add(propertyName, importedValues[index]);
                    index++;
                }
            }

            return propertiesMap;
        }

        private bool IsFixtureCompatible(Dictionary<string, string> propertiesMap,
                                        List<Dictionary<string, string>> allFixtureProperties,
                                        List<LoadType> compatibleLoadTypes)
        {
            // The uniqueness, voltage and supported-fixture checks always run, and
            // GetSupportedFixtures is called anew for each row; the product-type check runs only
            // when all three pass, by short-circuit evaluation.
            bool isUniqueToTheProject = IsFixtureUniqueToTheProject(propertiesMap, allFixtureProperties);
            bool isVoltageValid = IsVoltageAndLoadTypeValid(propertiesMap, compatibleLoadTypes);
            bool isFixtureSupported = IsFixtureSupported(propertiesMap, GetSupportedFixtures());
            return isVoltageValid && isUniqueToTheProject && isFixtureSupported && IsFixtureProductTypeValid(propertiesMap);
        }
        #endregion
    }
}
