/*
 * Maps a model number or a set of option selections to a catalog ModelInfo and wraps it in a
 * ModelInfoSelection that records the product kind, its colour abbreviation and, for lamps, the
 * matching SmartLampInfo. Free-text model numbers are first screened against a rejection list.
 * They are then matched against smart lamp bases, or split into a base number plus colour by three
 * regex strategies tried in a fixed order. Each strategy gets candidates from
 * FindMatchingModelInfo, which queries the database and caches results in a map the caller
 * supplies, and the first candidate allowed in the project wins. Option selections are matched
 * against stored unit item configurations instead, with control stations expanded per gang and
 * possibly merged into dual column keypads.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.DomainObjects.SystemSyncUtils
{
    /// <summary>
    /// Holds no instance state; all shared data is the static regexes and constants at the bottom
    /// plus whatever map a caller passes in.
    /// </summary>
    [BelridorLogging]
    public class ModelInfoSelector : IModelInfoSelector
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        #region nested classes

        /// <summary>
        /// Result carrier returned by every lookup path; modelInfo is null whenever nothing usable
        /// was found, and that null, not the selection type, is what the lookup chain tests.
        /// </summary>
        public class ModelInfoSelection
        {
            public ModelInfo modelInfo;
            public ModelInfoSelectionType modelInfoSelectionType;
            /// <summary>
            /// Filled only for control station devices and for selections carrying a COLOR entry;
            /// other kinds keep the empty string from the three-argument constructor or null from
            /// the parameterless one.
            /// </summary>
            public string colorAbbreviation;
            /// <summary>
            /// Set only by the smart lamp matchers; every other path leaves it null.
            /// </summary>
            public SmartLampInfo smartLampInfo;

            /// <summary>
            /// Leaves every field at its default, so modelInfo and colorAbbreviation are null;
            /// ProcessSingleConfiguredModelInfoSelection returns it unchanged when no configuration
            /// matches.
            /// </summary>
            public ModelInfoSelection()
            {

            }

            public ModelInfoSelection(ModelInfo modelInfo, ModelInfoSelectionType modelInfoSelectionType, string colorAbbreviation)
            {
                this.modelInfo = modelInfo;
                this.modelInfoSelectionType = modelInfoSelectionType;
                this.colorAbbreviation = colorAbbreviation;
                this.smartLampInfo = null;
            }
        }

        #endregion nested classes

        #region static public

        /// <summary>
        /// Order of the non-lamp stages matters: the full number or its colour-suffix-stripped base
        /// is tried first, then the Pico -GXX- form, then a colour between dashes. Each stage
        /// replaces the previous result, so the value returned comes from the last stage that ran.
        /// Every stage reads and writes the map, so reusing one map across calls avoids repeated
        /// database queries.
        /// </summary>
        public static ModelInfoSelection GetModelInfoSelection(string modelNumber, string familyType, string faceplateSystem, Project project, IDictionary<string, List<ModelInfo>> baseModelNumberMap)
        {
            ModelInfoSelection modelInfoSelection = new ModelInfoSelection(null, ModelInfoSelectionType.Unknown, "");

            if (IsValidModelNumberPattern(modelNumber))
            {
                // Case-sensitive comparison; any other family type, including null, goes through
                // the catalog lookups.
                if (familyType == "Lighting")
                {
                    modelInfoSelection = MatchSmartLampSelection(modelNumber);
                }
                else
                {
                    // First, check non Dual Column Keypads CSD or Equipment
                    modelInfoSelection = MatchCSDAndEquipmentSelection(project, modelNumber, baseModelNumberMap);

                    // A stage counts as failed only through a null modelInfo, so a base that
                    // resolves to a product with none of the recognised info parts also falls
                    // through to the next stage.
                    if (modelInfoSelection.modelInfo == null)
                    {
                        // Second, check ControlStationDevices ( e.g. Pico )
                        modelInfoSelection = MatchPicoSelection(project, modelNumber, faceplateSystem, baseModelNumberMap);
                        if (modelInfoSelection.modelInfo == null)
                        {
                            // Last, remove color suffix to find modelInfo ( e.g. GR:2 )
                            modelInfoSelection = MatchProductWithNonColorSuffix(project, modelNumber, baseModelNumberMap);
                        }
                    }
                }
            }
            else
            {
                // Invalid numbers skip every lookup, and the Unknown selection with null modelInfo
                // is returned.
                Log.LogInformation("Dropping unsupported modelInfo due to it being listed as invalid model #: {ModelNumber}", modelNumber);
            }

            return modelInfoSelection;
        }

        /// <summary>
        /// Only lighting families are resolved here; any other defined family, or an id outside
        /// ConfigurableProductFamily, yields the Unknown selection.
        /// </summary>
        public ModelInfoSelection GetModelInfoSelection(TranslateToDesignerResponse translateToDesignerResponse)
        {
            var modelInfoSelection = new ModelInfoSelection(null, ModelInfoSelectionType.Unknown, "");

            // Checked before the cast because casting an undefined integer to an enum succeeds
            // without error and would give a family value no lamp can match.
            if (!Enum.IsDefined(typeof(ConfigurableProductFamily), translateToDesignerResponse.DesignerProductFamilyId))
            {
                return modelInfoSelection;
            }

            var productFamily = (ConfigurableProductFamily)translateToDesignerResponse.DesignerProductFamilyId;
            if (productFamily.IsLightingFamily())
            {
                modelInfoSelection = MatchSmartLampSelection(productFamily);
            }

            return modelInfoSelection;
        }

        /// <summary>
        /// A new empty map is passed on every call, so nothing is cached between calls and each
        /// lookup reaches the database. The null family type routes to the catalog strategies, and
        /// the null faceplate leaves only the generic Pico pick.
        /// </summary>
        public ModelInfoSelection GetModelInfoSelection(string modelNumber, Project project)
        {
            return GetModelInfoSelection(modelNumber, /*familyType*/ null, /*faceplate*/ null, project, /*empty map*/ new Dictionary<string, List<ModelInfo>>());
        }

        /// <summary>
        /// Returns a selection with null modelInfo when no configuration matches or the matched
        /// model is not allowed in the project.
        /// </summary>
        public static ModelInfoSelection GetModelInfoSelection(Dictionary<string, string> selections, Project project)
        {
            return ProcessSingleConfiguredModelInfoSelection(selections, project);
        }

        /// <summary>
        /// Returns an empty list unless the selections describe a keypad or base-unit-only control
        /// station. Otherwise one selection is built per gang, and when there are two or more the
        /// helper may merge them into dual column keypads. Example: two gangs whose two ModelInfos
        /// the helper combines into one give a single selection. Rebuilt entries all take the
        /// colour and type of the first original entry.
        /// </summary>
        public static IList<ModelInfoSelection> GetControlStationOfModelInfoSelections(Dictionary<string, string> selections, Project project)
        {
            IList<ModelInfoSelection> modelInfoSelections = new List<ModelInfoSelection>();
            if (IsControlStation(selections))
            {
                modelInfoSelections = BuildControlStationOfModelInfoSelections(selections, project);
                if (modelInfoSelections != null && modelInfoSelections.Count > 1)
                {
                    // BuildControlStationOfModelInfoSelections adds only entries with a non-null
                    // modelInfo, so every element passed to the helper is a real ModelInfo.
                    var originalModelInfos = modelInfoSelections.Select(model => model.modelInfo).ToList();
                    IList<ModelInfo> modelInfos = new SingleToDualColumnKeypadMapHelper().CalculateControlStationForDualColumnKeypads(originalModelInfos);
                    // An equal count is read as no merge, so the original selections, each with
                    // its own colour, are kept.
                    if (originalModelInfos.Count != modelInfos.Count)
                    {
                        var colorAbbreviation = modelInfoSelections[0].colorAbbreviation;
                        var modelInfoSelectionType = modelInfoSelections[0].modelInfoSelectionType;
                        modelInfoSelections.Clear();
                        foreach (ModelInfo modelInfo in modelInfos)
                        {
                            var modelInfoSelection = new ModelInfoSelection(modelInfo, modelInfoSelectionType, colorAbbreviation);
                            modelInfoSelections.Add(modelInfoSelection);
                        }
                    }
                }
            }

            return modelInfoSelections;
        }
        #endregion static public

        #region static private

        /// <summary>
        /// Picks the first stored configuration whose every key/value pair is also present in the
        /// selections, comparing both key and value; extra selections are ignored. Under LINQ All,
        /// a configuration with no pairs matches any input, so configuration order decides ties. A
        /// match that the project does not allow is not passed over for a later configuration; the
        /// result simply stays empty.
        /// </summary>
        static private ModelInfoSelection ProcessSingleConfiguredModelInfoSelection(Dictionary<string, string> unitItemInstanceSelections, Project project)
        {
            var modelInfoSelection = new ModelInfoSelection();

            UnitItemConfigurationInfo deviceConfiguration = ModelInfoController.GetController().GetAllUnitItemConfigurations().FirstOrDefault(deviceConf => deviceConf.GetConfiguration().All(conf => unitItemInstanceSelections.Contains(conf)));
            if (deviceConfiguration != null)
            {
                var modelInfo = deviceConfiguration.ModelInfo;
                if (ProductInfoHelper.IsModelInfoAllowedInProject(modelInfo, project))
                {
                    // GetModelInfoSelectionForModel sets modelInfo only for control stations,
                    // enclosures, enclosure devices and sensors, so a configuration for any other
                    // kind still yields null modelInfo.
                    modelInfoSelection = GetModelInfoSelectionForModel(modelInfo);

                    // Runs after classification, so a COLOR selection overrides the null colour
                    // set by the classifier, and it is written even when modelInfo stayed null.
                    AssignColorIfPossible(modelInfoSelection, unitItemInstanceSelections);
                }
            }

            return modelInfoSelection;
        }

        /// <summary>
        /// Requires a GANG value that uint.Parse accepts and a BUTTON_CONFIG entry suffixed 1
        /// through n for a gang of n; otherwise the parse or the dictionary indexer throws. A gang
        /// of 0 returns an empty list. Gangs whose configuration does not resolve are dropped, so
        /// the result can be shorter than the gang count.
        /// </summary>
        private static IList<ModelInfoSelection> BuildControlStationOfModelInfoSelections(Dictionary<string, string> selections, Project project) 
        {
            uint gang = uint.Parse(selections[ModelInfoSelector.GangKey]);
            IList<ModelInfoSelection> modelInfoSelections = new List<ModelInfoSelection>();

            for (int i = 1; i <= gang; i++)
            {
                // A fresh copy per button keeps the plain BUTTON_CONFIG key added in one pass out
                // of the next, where Add would throw on the duplicate; Add also throws if the
                // input already holds BUTTON_CONFIG.
                var selectionForButton = new Dictionary<string, string>(selections);
                // Example: with a gang of 2, the second pass copies the value of BUTTON_CONFIG2
                // under BUTTON_CONFIG, so configurations keyed on BUTTON_CONFIG can match that
                // button.
                selectionForButton.Add(ButtonConfigKey, selectionForButton[ButtonConfigKey + i.ToString()]);
                var modelInfoSelection = ProcessSingleConfiguredModelInfoSelection(selectionForButton, project);
                if(modelInfoSelection.modelInfo != null)
                {
                    modelInfoSelections.Add(modelInfoSelection);
                }
            }
            return modelInfoSelections;
        }
        static private void AssignColorIfPossible(ModelInfoSelection modelInfoSelection, Dictionary<string, string> unitItemInstanceSelections)
        {
            if (unitItemInstanceSelections != null && unitItemInstanceSelections.ContainsKey(ColorKey))
            {
                modelInfoSelection.colorAbbreviation = unitItemInstanceSelections[ColorKey];
            }
        }


        /// <summary>
        /// Returns true if the selection is considered a control station,
        /// </summary>
        private static bool IsControlStation(Dictionary<string, string> unitItemInstanceSelections)
        {
            // The COMPONENTS value must be exactly KP or BO; any other value sends the selections
            // down the single configured device path instead.
            return (unitItemInstanceSelections is not null)
                && (unitItemInstanceSelections.ContainsKey(GangKey))
                && (unitItemInstanceSelections.ContainsKey(ComponentsKey))
                && ((unitItemInstanceSelections[ComponentsKey] == KeypadValue) || (unitItemInstanceSelections[ComponentsKey] == BaseUnitOnlyValue));
        }

        /// <summary>
        /// Returns the first smart lamp, in FilteredSmartLampInfos order, whose trimmed base occurs
        /// anywhere in the model number, so a shorter base listed earlier can win over a longer
        /// one. Example: a base of AB-1234XX becomes 1234 after both trims and matches XY-1234-WH.
        /// </summary>
        static private ModelInfoSelection MatchSmartLampSelection(string modelNumber)
        {
            ModelInfoSelection modelInfoSelection = new ModelInfoSelection(null, ModelInfoSelectionType.Unknown, "");

            foreach (SmartLampInfo smartLampInfo in ProductInfoHelper.FilteredSmartLampInfos.Where((smartLamp) => smartLamp.FixtureProductType.IsSmartLamp()))
            {
                string baseModelNumber = smartLampInfo.ModelInfo.BelridorModelNumberBase;
                // ignore the trailing X placeholders of the model number
                baseModelNumber = Regex.Replace(baseModelNumber, @"X+$", "");
                // ignore the letter prefix and its dash at the beginning
                baseModelNumber = Regex.Replace(baseModelNumber, @"^[A-Z]{2,}-", "");
                // The trimmed base serves as an unanchored regex pattern, so it can match in the
                // middle of the model number.
                if (Regex.IsMatch(modelNumber, baseModelNumber))
                {
                    modelInfoSelection.modelInfoSelectionType = ModelInfoSelectionType.SmartLamp;
                    modelInfoSelection.modelInfo = smartLampInfo.ModelInfo;
                    modelInfoSelection.smartLampInfo = smartLampInfo;
                    break;
                }
            }

            return modelInfoSelection;
        }

        static private ModelInfoSelection MatchSmartLampSelection(ConfigurableProductFamily productFamily)
        {
            var modelInfoSelection = new ModelInfoSelection(null, ModelInfoSelectionType.Unknown, "");
            // Takes the first lamp whose ModelInfo belongs to the family; the order of
            // FilteredSmartLampInfos decides when several share a family.
            var smartLampInfo = ProductInfoHelper.FilteredSmartLampInfos.FirstOrDefault(sm => sm.ModelInfo.ConfigurableProductFamily == productFamily);
            if (smartLampInfo != null)
            {
                modelInfoSelection.modelInfoSelectionType = ModelInfoSelectionType.SmartLamp;
                modelInfoSelection.modelInfo = smartLampInfo.ModelInfo;
                modelInfoSelection.smartLampInfo = smartLampInfo;
            }

            return modelInfoSelection;

        }

        /// <summary>
        /// When no known colour suffix resolves, the whole model number is tried as the base, so
        /// plain numbers without a colour still match here with a null colour.
        /// </summary>
        static private ModelInfoSelection MatchCSDAndEquipmentSelection(Project project, string modelNumber, IDictionary<string, List<ModelInfo>> baseModelNumberMap)
        {
            ModelInfoSelection modelInfoSelection = new ModelInfoSelection(null, ModelInfoSelectionType.Unknown, "");
            ModelNumberInfo modelNumInfo = DecomposeModelNumber(modelNumber, baseModelNumberMap);

            if (modelNumInfo.baseModelNumber == null)
            {
                modelNumInfo.baseModelNumber = modelNumber;
            }

            if (modelNumInfo.baseModelNumber != null)
            {
                ModelInfo modelInfo = PickModelInfo(FindMatchingModelInfo(modelNumInfo.baseModelNumber, baseModelNumberMap), project);
                if (modelInfo != null)
                {
                    // The decomposed colour is carried over only if the picked model turns out to
                    // be a control station device.
                    modelInfoSelection = GetModelInfoSelectionForModel(modelInfo, modelNumInfo);
                }
            }

            return modelInfoSelection;
        }

        /// <summary>
        /// Used for configuration-based matches, where colour comes from the selections rather than
        /// from the model number.
        /// </summary>
        static private ModelInfoSelection GetModelInfoSelectionForModel(ModelInfo modelInfo)
        {
            return GetModelInfoSelectionForModel(modelInfo, new ModelNumberInfo(baseModelNumber: null, colorAbbreviation   : null));
        }

        /// <summary>
        /// The checks run in this order, so a ModelInfo with both control station and enclosure
        /// info is classed as a control station device. A ModelInfo with none of the four parts
        /// returns the Unknown selection with null modelInfo even though it was found, and callers
        /// treat that as no match.
        /// </summary>
        static private ModelInfoSelection GetModelInfoSelectionForModel(ModelInfo modelInfo, ModelNumberInfo modelNumInfo)
        {
            ModelInfoSelection modelInfoSelection = new ModelInfoSelection(null, ModelInfoSelectionType.Unknown, "");

            if (modelInfo.ControlStationDeviceInfo != null)
            {
                modelInfoSelection.modelInfo = modelInfo;
                modelInfoSelection.colorAbbreviation = modelNumInfo.colorAbbreviation;
                modelInfoSelection.modelInfoSelectionType = ModelInfoSelectionType.ControlStationDevice;
            }
            else if (modelInfo.EnclosureInfo != null)
            {
                modelInfoSelection.modelInfo = modelInfo;
                modelInfoSelection.modelInfoSelectionType = ModelInfoSelectionType.Enclosure;
            }
            else if (modelInfo.EnclosureDeviceInfo != null)
            {
                modelInfoSelection.modelInfo = modelInfo;
                modelInfoSelection.modelInfoSelectionType = ModelInfoSelectionType.EnclosureDevice;
            }
            else if(modelInfo.FirstSensorInfo != null)
            {
                modelInfoSelection.modelInfo = modelInfo;
                modelInfoSelection.modelInfoSelectionType = ModelInfoSelectionType.Sensor;
            }

            return modelInfoSelection;
        }

        /// <summary>
        /// Final stage for numbers with a colour between dashes; whatever the picked ModelInfo is,
        /// the result is typed as a control station device.
        /// </summary>
        static private ModelInfoSelection MatchProductWithNonColorSuffix(Project project, string modelNumber, IDictionary<string, List<ModelInfo>> baseModelNumberMap)
        {
            var modelInfoSelection = new ModelInfoSelection(null, ModelInfoSelectionType.Unknown, "");
            var modelNumInfo = DecomposeModelNumberWithNonColorSuffix(modelNumber, baseModelNumberMap);

            if (modelNumInfo.baseModelNumber != null)
            {
                var modelInfo = PickModelInfo(FindMatchingModelInfo(modelNumInfo.baseModelNumber, baseModelNumberMap), project);
                if (modelInfo != null)
                {
                    modelInfoSelection.modelInfo = modelInfo;
                    modelInfoSelection.colorAbbreviation = modelNumInfo.colorAbbreviation;
                    modelInfoSelection.modelInfoSelectionType = ModelInfoSelectionType.ControlStationDevice;
                }
            }

            return modelInfoSelection;
        }

        /// <summary>
        /// Uses the faceplate-aware picker because one Pico base number maps to several ModelInfos
        /// that differ by faceplate system.
        /// </summary>
        static private ModelInfoSelection MatchPicoSelection(Project project, string modelNumber, string faceplateSystem, IDictionary<string, List<ModelInfo>> baseModelNumberMap)
        {
            var modelInfoSelection = new ModelInfoSelection(null, ModelInfoSelectionType.Unknown, "");

            // Pico is a very special ControlStationDevice as it has two modelInfo for each ModelNumber, 
            // we need to take it out from the generic MatchProduct.
            // In the future, if there is any other special cases, we may split it into separate methods.
            var modelNumInfo = DecomposePicoModelNumber(modelNumber, baseModelNumberMap);
            if (modelNumInfo.baseModelNumber != null)
            {
                ModelInfo modelInfo = PickModelInfoForPico(FindMatchingModelInfo(modelNumInfo.baseModelNumber, baseModelNumberMap), 
                                                    project, 
                                                    faceplateSystem);
                if (modelInfo != null)
                {
                    modelInfoSelection.modelInfo = modelInfo;
                    modelInfoSelection.colorAbbreviation = modelNumInfo.colorAbbreviation;
                    modelInfoSelection.modelInfoSelectionType = ModelInfoSelectionType.ControlStationDevice;
                }
            }

            return modelInfoSelection;
        }

        static private Match GetPicoStyleModelNumberRegexMatch(string modelNumber)
        {
            return PicoColorSuffixRegex.Match(modelNumber);
        }

        static private Match GetColorWithinModelNumberControlStationDeviceModelNumberRegexMatch(string modelNumber, int startIndex)
        {
            return ColorWithinModelNumberRegex.Match(modelNumber, startIndex);
        }

        static private Match GetColorSuffixControlStationDeviceModelNumberRegexMatch(string modelNumber)
        {
            return ColorSuffixRegex.Match(modelNumber);
        }

        /// <summary>
        /// Strips a trailing colour of two or three capitals and checks what remains. Example:
        /// ABC-1-WH gives colour WH and base ABC-1; if ABC-1 has no ModelInfos, ABC-1-XX is tried,
        /// and if that also has none, both parts come back null. Without a suffix match both parts
        /// are null too, and the caller falls back to the whole model number.
        /// </summary>
        static private ModelNumberInfo DecomposeModelNumber(string modelNumber, IDictionary<string, List<ModelInfo>> baseModelNumberMap)
        {
            string foundColorAbbreviation = null;
            string pickedBaseModelNumber = null;
            
            // First, check if the model has a known color suffix
            Match match = GetColorSuffixControlStationDeviceModelNumberRegexMatch(modelNumber);
            if (match.Success)
            {
                // Check if the base model number matches with any ModelInfo
                string matchString = match.Groups[0].Value;
                foundColorAbbreviation = matchString.Replace(ModelNumberColorSeparator, string.Empty);
                pickedBaseModelNumber = modelNumber.Replace(matchString, string.Empty);
                var matchingModelInfos = FindMatchingModelInfo(pickedBaseModelNumber, baseModelNumberMap);
                // An empty result list is what triggers the retry with the -XX placeholder form.
                if ((matchingModelInfos != null) && (!matchingModelInfos.Any()))
                {
                    //VIVE-26628: check for GrafikEye EQ4/8 or TG1 with a colors present in the BoundsInfo e.g. "-WH".
                    pickedBaseModelNumber = pickedBaseModelNumber + ModelNumberColorSeparator + "XX"; // e.g "-XX"
                    matchingModelInfos = FindMatchingModelInfo(pickedBaseModelNumber, baseModelNumberMap);
                    if ((matchingModelInfos != null) && (!matchingModelInfos.Any()))
                    {
                        // No match for this part number, return a nullified object
                        pickedBaseModelNumber = null;
                        foundColorAbbreviation = null;
                    }
                }
            }
            
            return new ModelNumberInfo(pickedBaseModelNumber, foundColorAbbreviation);
        }

        /// <summary>
        /// Searches for a colour wrapped in dashes anywhere in the number and replaces it with
        /// -XXX- and then -XX-, stopping at the first form that has ModelInfos. Example: ABC-WH-L
        /// matches -WH-, records colour WH, and looks up ABC-XXX-L and then ABC-XX-L. If no match
        /// and placeholder pair resolves, both parts are null.
        /// </summary>
        static private ModelNumberInfo DecomposeModelNumberWithNonColorSuffix(string modelNumber, IDictionary<string, List<ModelInfo>> baseModelNumberMap)
        {
            string foundColorAbbreviation = null;
            string pickedBaseModelNumber = null;

            // Maybe because of existing issue of appending L, R, LR or RL to certain part numbers like RRU, RMJ etc (VIVE-871) or
            // color is appended when it is a middle of base model number (VIVE-4266)
            bool isColorDeviceModelNumberValid = false;
            // Restarting at match.Index + 1 lets the next search reuse the closing dash of the
            // previous match, so in A-BC-DE-1 both -BC- and -DE- are tried.
            for (Match match = GetColorWithinModelNumberControlStationDeviceModelNumberRegexMatch(modelNumber, 0); match.Success; match = GetColorWithinModelNumberControlStationDeviceModelNumberRegexMatch(modelNumber, match.Index + 1))
            {
                string matchString = match.Groups[0].Value;
                // Takes the two characters after the dash, so a three letter match such as -ABC-
                // records AB.
                foundColorAbbreviation = matchString.Substring(1, 2);

                foreach (string colorPlaceholder in OtherDeviceColorPlaceholders)
                {
                    // Check if the base model number matches with any ModelInfo
                    pickedBaseModelNumber = modelNumber.Replace(matchString, ModelNumberColorSeparator + colorPlaceholder + ModelNumberColorSeparator);
                    var matchingModelInfos = FindMatchingModelInfo(pickedBaseModelNumber, baseModelNumberMap);
                    if ((matchingModelInfos != null) && (matchingModelInfos.Any()))
                    {
                        isColorDeviceModelNumberValid = true;
                        break;
                    }
                }

                if(isColorDeviceModelNumberValid)
                {
                    break;
                }
            }
            
            // If not found, no match for this part number, return a nullified object
            if (!isColorDeviceModelNumberValid)
            {
                pickedBaseModelNumber = null;
                foundColorAbbreviation = null;
            }

            return new ModelNumberInfo(pickedBaseModelNumber, foundColorAbbreviation);
        }

        /// <summary>
        /// Detects the Pico form (a dash, a G or T, two or three capitals, a dash) and replaces
        /// that segment with -XXX-, -GXX- and -TXX- in turn until a base with ModelInfos is found.
        /// Example: A-GWH-1 yields colour WH and first tries A-XXX-1. Without a regex match or a
        /// resolving placeholder, both parts are null.
        /// </summary>
        static private ModelNumberInfo DecomposePicoModelNumber(string modelNumber, IDictionary<string, List<ModelInfo>> baseModelNumberMap)
        {
            // Check to see if it is a Pico-style part number i.e has -XX-
            Match match = GetPicoStyleModelNumberRegexMatch(modelNumber);

            string foundBaseModelNumber = null;
            string preProcessedColorAbbreviation = null;
            if (match.Success)
            {
                string matchString = match.Groups[0].Value;
                // Offset 2 skips the dash and the G or T letter, so -GWH- yields WH.
                preProcessedColorAbbreviation = matchString.Substring(2, 2);

                // Don't care about the middle two indicators, so assume XXX
                bool isFound = false;
                foreach (string colorPlaceholder in PicoColorPlaceholders)
                {
                    foundBaseModelNumber = modelNumber.Replace(matchString, ModelNumberColorSeparator + colorPlaceholder + ModelNumberColorSeparator);
                    var matchingModelInfos = FindMatchingModelInfo(foundBaseModelNumber, baseModelNumberMap);
                    if ((matchingModelInfos != null) && (matchingModelInfos.Any()))
                    {
                        isFound = true;
                        break;
                    }
                }
                // If not found, no match for this part number, return a nullified object
                if (!isFound)
                {
                    foundBaseModelNumber = null;
                    preProcessedColorAbbreviation = null;
                }
            }

            return new ModelNumberInfo(foundBaseModelNumber, preProcessedColorAbbreviation);
        }

        /// <summary>
        /// Find the ModelInfos matching the base model number,
        /// caching the result in the base model number map.
        /// </summary>
        static private List<ModelInfo> FindMatchingModelInfo(string baseModelNumber, IDictionary<string, List<ModelInfo>> baseModelNumberMap)
        {
            if (baseModelNumberMap.ContainsKey(baseModelNumber))
            {
                return baseModelNumberMap[baseModelNumber];
            }

            int? modelInfoId = null;
            var returnModelInfoList = new List<ModelInfo>();
            using (IDBProvider dbprovider = DataAccessManager.NewModelInfoProvider("GET_MODELINFOIDFROMMODELNUMBER", /*prepared*/ true))
            {
                dbprovider.Add("@PARAMLUTRONMODELNUMBERBASE", baseModelNumber);
                IBelridorDataReader reader = dbprovider.ExecuteReader();
                while (reader.Read())
                {
                    modelInfoId = reader.GetInt32("MODELINFOID");
                    if (modelInfoId.HasValue)
                    {
                        ModelInfo modelInfo = ModelInfoController.GetController().GetModelInfo(Convert.ToUInt32(modelInfoId.Value));
                        if (modelInfo != null)
                        {
                            returnModelInfoList.Add(modelInfo);
                        }
                    }
                }
            }
            // The ContainsKey check above was false for this key, so Add does not meet a
            // duplicate.
            baseModelNumberMap.Add(baseModelNumber, returnModelInfoList);

            return returnModelInfoList;
        }

        /// <summary>
        /// Works in two passes. The first takes the first allowed ModelInfo whose faceplate system
        /// equals the parsed faceplate name. If none is found, the second takes the first allowed
        /// one not on the VS1WHFG8 faceplate system. An empty, null or unparsable faceplate goes
        /// straight to the second pass; null is returned when neither pass finds a model.
        /// </summary>
        static private ModelInfo PickModelInfoForPico(List<ModelInfo> modelInfoList, Project project, string faceplate)
        {
            ModelInfo returnModelInfo = null;
            if (modelInfoList != null)
            {
                #region specific
                FaceplateSystem faceplateEnum;
                if (!String.IsNullOrEmpty(faceplate) && Enum.TryParse<FaceplateSystem>(faceplate, out faceplateEnum))
                {
                    foreach (ModelInfo modelInfo in modelInfoList)
                    {
                        if ((modelInfo.GetFaceplateSystemInfo().FaceplateSystem == faceplateEnum)
                            && ProductInfoHelper.IsModelInfoAllowedInProject(modelInfo, project))
                        {
                            returnModelInfo = modelInfo;
                            break;
                        }
                    }
                }
                #endregion specific

                #region generic
                if (returnModelInfo == null)
                {
                    foreach (ModelInfo modelInfo in modelInfoList)
                    {
                        // Pick up the one for the current Galavanized project (VIVE-11902)/ remove match for this
                        // FP_BUY_WHT_OFFWHT is CLA Version of VS1WH and has the same model number base as we should use VS1WH
                        if ((modelInfo.GetFaceplateSystemInfo().FaceplateSystem != FaceplateSystem.VS1WHFG8)
                            && ProductInfoHelper.IsModelInfoAllowedInProject(modelInfo, project))
                        {
                            returnModelInfo = modelInfo;
                            break;
                        }
                    }
                }
                #endregion generic
            }
            return returnModelInfo;
        }

        /// <summary>
        /// Returns the first ModelInfo, in database order, that the project allows, logging each
        /// one it skips; a null list, an empty list or all entries filtered out give null.
        /// </summary>
        static private ModelInfo PickModelInfo(List<ModelInfo> modelInfoList, Project project)
        {
            if (modelInfoList != null)
            {
                foreach (ModelInfo modelInfo in modelInfoList)
                {
                    if (ProductInfoHelper.IsModelInfoAllowedInProject(modelInfo, project))
                    {
                        return modelInfo;
                    }
                    else
                    {
                        Log.LogInformation("Unable to use modelInfo {ModelNumberBase} id {ModelInfoId} due to being filtered", modelInfo.BelridorModelNumberBase, modelInfo.Id);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A model number is rejected if any pattern matches anywhere in it, since none is anchored
        /// at the start.
        /// </summary>
        static private bool IsValidModelNumberPattern(string modelNumber)
        {
            foreach (Regex invalidModelNumberRegex in InvalidModelNumberRegexes)
            {
                if (invalidModelNumberRegex.Match(modelNumber).Success)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Model numbers matching any of these are dropped by IsValidModelNumberPattern before any
        /// lookup.
        /// </summary>
        static private readonly ReadOnlyCollection<Regex> InvalidModelNumberRegexes = new List<Regex>()
        {
            new Regex(@"CW-[1,2,3,4,5,6]-[A-Z]{2}$"),         // Ignore copper with color variants mistakenly loaded from P images
            new Regex(@"SC-[1,2,3,4,5,6]-[A-Z]{2}$"),         // Ignore copper with color variants mistakenly loaded from P images
            new Regex(@"TRIMD3"),                             // Ignore TRIMD3 as it is a standard cord only released for in wall devices VIVE-3619
            new Regex(@"LWT-U-P[1-4]-[A-Z]"),                 // Ignore LWT-U-P1-BL as it is non existing combination reported by TELNERIA-761
            new Regex(@"LWT-S-P[1-4]-[A-Z]"),                 // Ignore LWT-S-P1-BL as it is non existing combination reported by TELNERIA-761
        }.AsReadOnly();

        /// <summary>
        /// Tried in this order; the first placeholder form with catalog entries wins.
        /// </summary>
        static private readonly ReadOnlyCollection<string> PicoColorPlaceholders = new List<string>() { "XXX", "GXX", "TXX" }.AsReadOnly();
        /// <summary>
        /// XXX comes before XX, so a base with the three letter placeholder is preferred when both
        /// exist.
        /// </summary>
        static private readonly ReadOnlyCollection<string> OtherDeviceColorPlaceholders = new List<string>() { "XXX", "XX" }.AsReadOnly();

        /// <summary>
        /// Selection keys and values read by the configuration path; BUTTON_CONFIG also appears
        /// with the gang number appended for each button.
        /// </summary>
        static private readonly string ColorKey = "COLOR";
        static private readonly string GangKey = "GANG";
        static private readonly string ButtonConfigKey = "BUTTON_CONFIG";
        static private readonly string ComponentsKey = "COMPONENTS";
        static private readonly string KeypadValue = "KP";
        static private readonly string BaseUnitOnlyValue = "BO";

        static private readonly string ModelNumberColorSeparator = "-";
        /// <summary>
        /// Two or three capitals, shared by all three colour regexes below.
        /// </summary>
        static private readonly string RegexColorMatcher = @"[A-Z]{2,3}";
        static private readonly string PicoColorGroupAbbreviations = string.Format("[{0},{1}]", "G", "T");
        /// <summary>
        /// Matches a dash and two or three capitals at the end, e.g. -WH in ABC-1-WH.
        /// </summary>
        static private readonly Regex ColorSuffixRegex = new Regex(ModelNumberColorSeparator + RegexColorMatcher + "$", RegexOptions.Compiled);
        /// <summary>
        /// Matches a dash, the G or T group letter, two or three capitals and a dash, e.g. -GWH-.
        /// </summary>
        static private readonly Regex PicoColorSuffixRegex = new Regex(ModelNumberColorSeparator + PicoColorGroupAbbreviations + RegexColorMatcher + ModelNumberColorSeparator, RegexOptions.Compiled);
        /// <summary>
        /// Matches two or three capitals between dashes anywhere, e.g. -WH- in ABC-WH-L.
        /// </summary>
        static private readonly Regex ColorWithinModelNumberRegex = new Regex(ModelNumberColorSeparator + RegexColorMatcher + ModelNumberColorSeparator, RegexOptions.Compiled);

        #region nested class

        /// <summary>
        /// Value type pairing a decomposed base with its colour; a null baseModelNumber means the
        /// decomposition found nothing usable, and that is what callers test.
        /// </summary>
        private struct ModelNumberInfo
        {
            public string baseModelNumber;
            public string colorAbbreviation;

            public ModelNumberInfo(string baseModelNumber, string colorAbbreviation)
            {
                this.baseModelNumber = baseModelNumber;
                this.colorAbbreviation = colorAbbreviation;
            }
        }

        #endregion nested class

        #endregion static private
    }
}
