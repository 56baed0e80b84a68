/*
 * Turns the results of syncing a project with its processor into a report table of scene
 * programming changes. PopulateDomainObjectsCollection merges the sync data with extra entries
 * built from scene mock objects, then files each preset assignment change under its area and
 * preset. PopulatePrintableObjectsCollection turns that tree into sorted display text and routes
 * colour properties through a single ColorValueFormatter per assignment, so related values are
 * shown together. The two populate steps must run in that order because the second reads what the
 * first builds, and the rows are written only after both have run.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>
    /// Report of preset assignment changes keyed by area and scene. It holds two tree-shaped
    /// collections that are rebuilt on every run, so one instance keeps state between the populate
    /// steps and the row writing.
    /// </summary>
    [BelridorLogging]
    internal class AreaTweaksReport : TweaksReportBase
    {
        #region Private Fields 

        private const int areaSceneNameStringId = 18324;
        private const int presetNameStringId = 16363;
        private const IndentationLevel areaSceneTextIndentaion = IndentationLevel.Level1;
        private const IndentationLevel presetTextIndentation = IndentationLevel.Level2;
        private const IndentationLevel presetAssignmentTextIndentation = IndentationLevel.Level3;

        #endregion Private Fields 

        #region properties

        /// <summary>
        /// Area, then preset, then preset assignment, then every SyncedObject recorded for that
        /// assignment. PopulateDomainObjectsCollection fills it, and each leaf list can hold
        /// several entries, one per changed property.
        /// </summary>
        private IDictionary<Area, IDictionary<Preset, IDictionary<PresetAssignment, IList<SyncedObject>>>> AreaSceneTweakedCollection { get; set; }

        /// <summary>
        /// Area display text, then scene display text, then report entries. Each entry is either
        /// one display text object or a List&lt;object&gt; holding a zone path prefix plus a colour
        /// or vibrancy value. Both levels are SortedDictionary instances using
        /// CurrentCultureIgnoreCase, so the report comes out ordered by those texts.
        /// </summary>
        private IDictionary<string, IDictionary<string, IList<object>>> AreaSceneDisplayStringCollection { get; set; }

        #endregion properties

        #region Public Methods 

        /// <summary>
        /// Every call rebuilds both collections from the current ProjectSyncManager state, so
        /// nothing carries over between runs.
        /// </summary>
        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            return GetAreaSceneTweaksReport(reportTemplate);
        }

        #endregion Public Methods 

        #region Private methods 

        /// <summary>
        /// Builds the collections, then writes one row for each area header, each scene under it
        /// and each change entry under that scene, in the sorted order of the display text keys.
        /// </summary>
        private DataTable GetAreaSceneTweaksReport(ReportTemplate reportTemplate)
        {
            // This must come first, because PopulatePrintableObjectsCollection reads
            // AreaSceneTweakedCollection, which is set only here.
            PopulateDomainObjectsCollection();
            PopulatePrintableObjectsCollection();

            DataTable dataTable = InitializeReturnDataTable(reportTemplate, true);

            foreach (var dictOfAreaPreset in AreaSceneDisplayStringCollection)
            {
                // The area row is the only call that passes the extra true argument. The numeric
                // arguments differ by level: 1 for areas, 3 for scenes, 6 for entries.
                AddDataRow(dataTable, dictOfAreaPreset.Key, 1, true);
                foreach (var dict in dictOfAreaPreset.Value)
                {
                    AddDataRow(dataTable, dict.Key, 3);
                    foreach (var value in dict.Value)
                    {
                        AddDataRow(dataTable, value, 6);
                    }
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Converts the domain object tree into display text. Non-colour properties become one
        /// entry each, in the order they were synced. Colour properties of an assignment are
        /// collected and appended after them as a group.
        /// </summary>
        private void PopulatePrintableObjectsCollection()
        {
            // Keys compare ignoring case under the current culture. If two areas format to texts
            // that differ only by case, the later Add throws ArgumentException. Scenes in one area
            // whose texts match that way share one entry list.
            AreaSceneDisplayStringCollection = new SortedDictionary<string, IDictionary<string, IList<object>>>(StringComparer.CurrentCultureIgnoreCase);

            foreach (var area in AreaSceneTweakedCollection.Keys)
            {
                var sceneAssignments = new SortedDictionary<string, IList<object>>(StringComparer.CurrentCultureIgnoreCase);
                var areaSceneDisplayText = GetAreaSceneDisplayText(area);
                AreaSceneDisplayStringCollection.Add(areaSceneDisplayText, sceneAssignments);
                foreach (var preset in AreaSceneTweakedCollection[area].Keys)
                {
                    IList<object> assignments = new List<object>();
                    var presetDisplayText = GetPresetDisplayText(preset);
                    if (sceneAssignments.ContainsKey(presetDisplayText))
                        assignments = sceneAssignments[presetDisplayText];
                    else
                        sceneAssignments.Add(presetDisplayText, assignments);
                    foreach (var presetAssignment in AreaSceneTweakedCollection[area][preset].Keys)
                    {
                        // Gathers this assignment's colour properties so they can be formatted
                        // together instead of one by one.
                        List<SyncedObject> syncedObjectsForOblaniaLoads = new List<SyncedObject>();

                        foreach (SyncedObject syncedObject in AreaSceneTweakedCollection[area][preset][presetAssignment])
                        {
                            // Colour-category properties are held back. Everything else is
                            // formatted straight away at Level3 indentation.
                            if (!syncedObject.PropertyNumber.IsColorCategoryPropertyForOblaniaLoads())
                            {
                                assignments.Add(GetPresetAssignmentDisplayText(presetAssignment, syncedObject, IndentationLevel.Level3));
                            }
                            else
                            {
                                syncedObjectsForOblaniaLoads.Add(syncedObject);
                            }
                        }

                        // Colour entries are skipped entirely when none were held back, so an
                        // assignment without colour changes adds nothing more.
                        if (syncedObjectsForOblaniaLoads.Any())
                        {
                            foreach (var textWithUpdatedValues in GetPresetAssignmentDisplayTextForOblaniaLoads(presetAssignment, syncedObjectsForOblaniaLoads))
                            {
                                assignments.Add(textWithUpdatedValues);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the before and after values of every colour property into one formatter. If a
        /// property appears more than once, the last entry wins. X and Y values go through the CIE
        /// conversion, while CCT and warm-dim curve values are stored as plain integers.
        /// Convert.ToInt32 returns 0 for a null value.
        /// </summary>
        private ColorValueFormatter CreateColorValueFormatter(List<SyncedObject> syncedObjects)
        {
            ColorValueFormatter colorValueFormatter = new ColorValueFormatter();

            foreach (SyncedObject syncedObject in syncedObjects)
            {
                switch (syncedObject.PropertyNumber)
                {
                    case ConfigurationPropertyNumberEnum.CIE1931X:
                        colorValueFormatter.CIE1931XValueBefore = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertFromAssignmentCommandParameterValueToCIE(Convert.ToInt32(syncedObject.OriginalValue));
                        colorValueFormatter.CIE1931XValueAfter = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertFromAssignmentCommandParameterValueToCIE(Convert.ToInt32(syncedObject.UpdatedValue));
                        break;
                    case ConfigurationPropertyNumberEnum.CIE1931Y:
                        colorValueFormatter.CIE1931YValueBefore = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertFromAssignmentCommandParameterValueToCIE(Convert.ToInt32(syncedObject.OriginalValue));
                        colorValueFormatter.CIE1931YValueAfter = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertFromAssignmentCommandParameterValueToCIE(Convert.ToInt32(syncedObject.UpdatedValue));
                        break;
                    case ConfigurationPropertyNumberEnum.CCTColor:
                        colorValueFormatter.CCTColorBefore = Convert.ToInt32(syncedObject.OriginalValue);
                        colorValueFormatter.CCTColorAfter = Convert.ToInt32(syncedObject.UpdatedValue);
                        break;
                    case ConfigurationPropertyNumberEnum.WarmDimCurveID:
                        colorValueFormatter.WarmDimCurveIDBefore = Convert.ToInt32(syncedObject.OriginalValue);
                        colorValueFormatter.WarmDimCurveIDAfter = Convert.ToInt32(syncedObject.UpdatedValue);
                        break;
                    case ConfigurationPropertyNumberEnum.ColorSwatchTemplateID:
                        // Only the original swatch ID is stored here. The updated value is not
                        // read for swatches.
                        colorValueFormatter.ColorSwatchID = Convert.ToInt32(syncedObject.OriginalValue);
                        break;
                    default:
                        break;
                }
            }

            return colorValueFormatter;
        }

        /// <summary>
        /// Produces one display entry per colour SyncedObject, all sharing the formatter built from
        /// the whole group. Properties that map to no case, or whose formatted result is null or
        /// empty, add nothing. The result is a list of lists, and each inner list starts with the
        /// zone path.
        /// </summary>
        private List<object> GetPresetAssignmentDisplayTextForOblaniaLoads(PresetAssignment presetAssignment, 
            List<SyncedObject> syncedObjectsForOblaniaLoads)
        {
            ColorValueFormatter colorValueFormatter = CreateColorValueFormatter(syncedObjectsForOblaniaLoads);

            // A null zone here would throw once a display entry is built, because the zone path is
            // read for every non-empty line.
            Zone zone = presetAssignment.AssignableObject as Zone;
            List<object> displayText = new List<object>();
            foreach (SyncedObject syncedObject in syncedObjectsForOblaniaLoads)
            {
                List<object> textWithUpdatedValues = new List<object>();
                switch (syncedObject.PropertyNumber)
                {
                    // The X case formats with the PARMTYPE_KELVIN parameter type, using a
                    // formatter that already holds both the X and Y values gathered for this
                    // assignment.
                    case ConfigurationPropertyNumberEnum.CIE1931X:
                        textWithUpdatedValues = GetPresetAssignmentDisplayTextForOblaniaLoad(zone,
                            colorValueFormatter.FormatColorValues(AssignmentCommandParameterType.ColorXValue));
                        break;
                    case ConfigurationPropertyNumberEnum.CIE1931Y:
                        // Y gets a line of its own only when no X entry is present. If both
                        // changed, the X case produces the single line, so the change is not
                        // listed twice.
                        if (!syncedObjectsForOblaniaLoads.Exists(syncObject => syncObject.PropertyNumber == ConfigurationPropertyNumberEnum.CIE1931X))
                        {
                            textWithUpdatedValues = GetPresetAssignmentDisplayTextForOblaniaLoad(zone, 
                                colorValueFormatter.FormatColorValues(AssignmentCommandParameterType.ColorYValue));
                        }
                        break;
                    case ConfigurationPropertyNumberEnum.CCTColor:
                        textWithUpdatedValues = GetPresetAssignmentDisplayTextForOblaniaLoad(zone,
                            colorValueFormatter.FormatColorValues(AssignmentCommandParameterType.ColorCCT));
                        break;
                    case ConfigurationPropertyNumberEnum.WarmDimCurveID:
                        textWithUpdatedValues = GetPresetAssignmentDisplayTextForOblaniaLoad(zone,
                            colorValueFormatter.FormatColorValues(AssignmentCommandParameterType.ColorWarmDimCurveID));
                        break;
                    // Vibrancy needs to know whether vibrancy preview was on before and after, and
                    // that comes from a separate property entry rather than from the vibrancy
                    // value itself.
                    case ConfigurationPropertyNumberEnum.Vibrancy:
                        bool isVibrancyPreviewBefore = false;
                        bool isVibrancyPreviewAfter = false;

                        var vibrancyPreviewInfo = syncedObjectsForOblaniaLoads.Where(obj => obj.PropertyNumber == ConfigurationPropertyNumberEnum.WarmDimIsVibrancyPresent).ToList();
                        // Only the first WarmDimIsVibrancyPresent entry is read. Its original and
                        // updated values become the before and after flags.
                        if (vibrancyPreviewInfo.Any())
                        {
                            isVibrancyPreviewBefore = Convert.ToBoolean(vibrancyPreviewInfo[0].OriginalValue);
                            isVibrancyPreviewAfter = Convert.ToBoolean(vibrancyPreviewInfo[0].UpdatedValue);
                        }
                        else //Fallback incase WarmDimIsVibrancyPresent property is not present in Preset Assignment(PA).
                        {
                            // Without that entry, the assignment's current preview parameter
                            // decides both flags at once. For example, a value of 1 sets both
                            // before and after to true, while 0 or no value leaves both false.
                            var oldVibrancyValue = presetAssignment.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.KET_WARMDIM_VIBRANCY_PREVIEW);
                            if (oldVibrancyValue.HasValue && oldVibrancyValue.Value > 0)
                            {
                                isVibrancyPreviewBefore = isVibrancyPreviewAfter = true;
                            }
                        }

                        var vibrancyValueBefore = Convert.ToInt32(syncedObject.OriginalValue);
                        var vibrancyValueAfter = Convert.ToInt32(syncedObject.UpdatedValue);

                        var displayValue = colorValueFormatter.FormatVibrancyValues(isVibrancyPreviewBefore, vibrancyValueBefore, isVibrancyPreviewAfter, vibrancyValueAfter);

                        // An empty formatted vibrancy value leaves textWithUpdatedValues empty, so
                        // the check below drops it.
                        if (!string.IsNullOrEmpty(displayValue))
                        {
                            // This builds the same zone-path-plus-trailing-space prefix that
                            // GetPresetAssignmentDisplayTextForOblaniaLoad inserts, so vibrancy
                            // lines line up with the other colour lines.
                            textWithUpdatedValues.Add($"{GetFormattedStringForDataRow(zone.Path.FullPathWithoutRootAreaWithAngleSeparator, IndentationLevel.Level3)} ");
                            textWithUpdatedValues.Add(displayValue);
                        }   
                        break;

                    case ConfigurationPropertyNumberEnum.ColorSwatchTemplateID:
                        textWithUpdatedValues = GetPresetAssignmentDisplayTextForOblaniaLoad(zone,
                            colorValueFormatter.FormatColorValues(AssignmentCommandParameterType.ColorSwatchID));
                        break;

                    default:
                        break;
                }

                // The null check is needed because the helper returns null when the formatter
                // result is not a List<object>.
                if (textWithUpdatedValues != null && textWithUpdatedValues.Any())
                {
                    displayText.Add(textWithUpdatedValues);
                }
            }
            return displayText;
        }

        /// <summary>
        /// Puts the indented zone path, followed by a space, at index 0 of the formatter's list.
        /// This changes that list in place and returns it. Any other result type yields null.
        /// </summary>
        private List<object> GetPresetAssignmentDisplayTextForOblaniaLoad(Zone zone, object displayTextWithUpdatedValues)
        {
            var displayTextWithUpdatedValuesList = displayTextWithUpdatedValues as List<object>;
            if (displayTextWithUpdatedValuesList != null)
            {
                displayTextWithUpdatedValuesList.Insert(0, $"{GetFormattedStringForDataRow(zone.Path.FullPathWithoutRootAreaWithAngleSeparator,
                    IndentationLevel.Level3)} ");
            }

            return displayTextWithUpdatedValuesList;
        }

        /// <summary>
        /// Looks up a localised format string by its resource ID and fills it with the area's
        /// angle-separated path, then indents the result at Level1.
        /// </summary>
        private string GetAreaSceneDisplayText(Area area)
        {
            return GetFormattedStringForDataRow(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)areaSceneNameStringId,
                area.Path.FullPathWithoutRootAreaWithAngleSeparator), IndentationLevel.Level1);
        }

        /// <summary>
        /// Same approach as for areas, but using the scene name and Level2 indentation.
        /// </summary>
        private string GetPresetDisplayText(Preset preset)
        {
            return GetFormattedStringForDataRow(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)presetNameStringId,
                preset.Name), IndentationLevel.Level2);
        }

        /// <summary>
        /// Builds AreaSceneTweakedCollection from the sync data plus the mock-derived entries,
        /// creating each dictionary level the first time an area, preset or assignment is seen.
        /// </summary>
        private void PopulateDomainObjectsCollection()
        {
            var projectSyncManager = ProjectSyncManager.Instance;

            /**
             * We are considering two cases here
             * 1. If a presetAssignment is new/null in OldProcessor and have the valid property after change in PSM(SyncData)
             * 2. If the property of preset assignment is deleted for the target device
             */
            var syncedObjects = projectSyncManager.SyncDataForTweakableObjects.ToList();
            // These extra entries cover changes that the sync data alone does not record, namely
            // zones switched to or from unaffected programming.
            syncedObjects.AddRange(CreateSyncObjectsFromSceneMockObjects(projectSyncManager));

            // Creating dictionary to hold the object Heirarchically.
            AreaSceneTweakedCollection = new Dictionary<Area, IDictionary<Preset, IDictionary<PresetAssignment, IList<SyncedObject>>>>();
            foreach (var syncedObject in syncedObjects)
            {
                // Only preset assignment changes are reported. Any other object type is logged and
                // skipped.
                if (syncedObject.ObjectType == ObjectType.PresetAssignment)
                {
                    var pa = (PresetAssignment)projectSyncManager.GetSyncedDomainObject(syncedObject);

                    var area = pa.GetAncestorObject(ObjectType.Area) as Area;
                    var preset = pa.BelridorParent as Preset;

                    // Assignments without an ancestor area, or whose parent is not a Preset of
                    // type PRESET, are dropped without logging.
                    if (area != null && preset != null && preset.ObjectType == ObjectType.Preset)
                    {
                        // The first change seen for an area creates all three dictionary levels in
                        // one go.
                        var containingAreaPresets = ContainsAreaScene(area);
                        if (containingAreaPresets == null)
                        {
                            //If it doesn't exists, add it to the presetAssignment Dict
                            IList<SyncedObject> syncedObjectList = new List<SyncedObject>();
                            syncedObjectList.Add(syncedObject);
                            var presetAssignmentSyncObj = new Dictionary<PresetAssignment, IList<SyncedObject>>();
                            presetAssignmentSyncObj.Add(pa, syncedObjectList);

                            //Add into the synced Preset Dict
                            var syncPreset = new Dictionary<Preset, IDictionary<PresetAssignment, IList<SyncedObject>>>();
                            syncPreset.Add(preset, presetAssignmentSyncObj);

                            //Add to area synced Dict
                            AreaSceneTweakedCollection.Add(area, syncPreset);
                        }
                        else
                        {
                            // The area is already known. If the preset is new, a preset level is
                            // created holding just this assignment.
                            var containingPresetCollection = ContainsPreset(preset, containingAreaPresets);
                            if (containingPresetCollection == null)
                            {
                                IList<SyncedObject> syncedObjectList = new List<SyncedObject>();
                                syncedObjectList.Add(syncedObject);
                                containingPresetCollection = new Dictionary<PresetAssignment, IList<SyncedObject>>();
                                containingPresetCollection.Add(pa, syncedObjectList);

                                containingAreaPresets.Add(preset, containingPresetCollection);
                            }
                            else
                            {
                                // Both the area and the preset exist, so the change goes into the
                                // assignment's existing list, or into a new one if this is the
                                // assignment's first change.
                                var currentSyncedObjectList = ContainsPresetAssignment(pa, containingPresetCollection);
                                if (currentSyncedObjectList == null)
                                {
                                    currentSyncedObjectList = new List<SyncedObject>();
                                    currentSyncedObjectList.Add(syncedObject);
                                    containingPresetCollection.Add(pa, currentSyncedObjectList);
                                }
                                else
                                {
                                    currentSyncedObjectList.Add(syncedObject);
                                }
                            }                        
                        }
                    }
                }
                else
                {
                    // The message template fills in the object ID and type, which keeps these
                    // skips traceable in the logs.
                    Log.LogInformation("Area Tweak Report doesn't support object: {ObjectId} of object type: {ObjectType}", syncedObject.ObjectId, syncedObject.ObjectType);
                }
            }                               
        }

        //Here we will decide next programming state for each property based on expected changes 
        //Since for any new programming state, we won't have synced object as their value remains same. 
        //Hence, we will use mock object digests to create new syncedObjects.
        //The case of current scene, if zone was present but removed from Processor, we want treat it as new programming exception. 
        private List<SyncedObject> CreateSyncObjectsForSceneWhereZoneSetToUnaffected(ProjectSyncManager projectSyncManager)
        {
            var syncObjects = new List<SyncedObject>();
            // Only mock objects whose domain type is PRESET are looked at. Each one is cast to
            // PresetMockObject as the loop runs.
            var presetMockObjs = projectSyncManager.ProjectMockObjectsCollection.Where(mockObject => mockObject.DomainObjectType == ObjectType.Preset);
            foreach (PresetMockObject presetMockObject in presetMockObjs)
            {
                // Only child assignments whose tweak type is SetToUnaffectedProgramming are used,
                // taking the NewValue of each as the assignment mock object.
                var differentialPresetAssignmentMockObjs = presetMockObject.ChildPresetAssignments.Where(presetAssignment =>
                presetAssignment.TweakType == TweakType.SetToUnaffectedProgramming).Select(pa => pa.NewValue as PresetAssignmentMockObject);

                foreach (PresetAssignmentMockObject presetAssignmentMockObject in differentialPresetAssignmentMockObjs)
                {
                    var pa = presetAssignmentMockObject.UnderlyingDomainObject;
                    // Parameters are listed from the assignment's own command type, so only
                    // parameters of that command are turned into entries.
                    var commandParameters = AssignmentCommandParameterInfo.GetAssignmentCommandInfo(pa.AssignmentCommandType).ParameterList;
                    for (int i = 0; i < commandParameters.Count; i++)
                    {
                        int? paramValue = pa.GetAssignmentCommandParameterActualValue(commandParameters[i]);
                        if (paramValue.HasValue)
                        {
                            // Parameters with no reportable property are skipped, for example a
                            // delay when the zone's control type does not support delay.
                            var configurationPropertyNum = GetConfigurationPropertyNumberEnum(commandParameters[i], pa.AssignmentCommandType, pa.AssignableObject.ControlType);
                            if (configurationPropertyNum.HasValue)
                            {
                                var currentUnaffectedValue = commandParameters[i].GetUnaffectedValue();
                                var syncedObject = new SyncedObject(pa.Id, configurationPropertyNum.Value, paramValue.Value, currentUnaffectedValue, pa.ObjectType);
                                // The check takes the entry by ref and may replace or adjust it
                                // before IsValid is read, so validity is judged on the adjusted
                                // entry.
                                if (projectSyncManager.ValidateAndCheckIfSyncedObjectIsUpdated(ref syncedObject, pa) && syncedObject.IsValid)
                                    syncObjects.Add(syncedObject);
                            }
                        }
                    }
                }
            }

            return syncObjects; 
        }

        /// <summary>
        /// Returns the set-to-unaffected entries first, then the entries built from pairing the
        /// assignments of each preset mock object.
        /// </summary>
        internal IEnumerable<SyncedObject> CreateSyncObjectsFromSceneMockObjects(ProjectSyncManager projectSyncManager)
        {
            List<SyncedObject> syncObjects = new List<SyncedObject>();
            syncObjects.AddRange(CreateSyncObjectsForSceneWhereZoneSetToUnaffected(projectSyncManager));

            var presetMockObjects = projectSyncManager.ProjectMockObjectsCollection.Where(mockObject => mockObject.DomainObjectType == ObjectType.Preset);

            foreach (PresetMockObject presetMockObject in presetMockObjects)
            {
                // Every child assignment of the preset is included here, whatever its tweak type.
                var presetAssignmentMockObjects = presetMockObject.ChildPresetAssignments.Select(pa => pa.NewValue as PresetAssignmentMockObject);

                // Pairs the assignments for the same assignable object where one side has an
                // underlying domain object and the other has none. The log text below calls these
                // the GUI side and the processor side. Every matching combination is produced, so
                // one zone can yield more than one pair.
                foreach ((PresetAssignmentMockObject deletedMockObject, PresetAssignmentMockObject addedMockObject) in
                    (from deletedMockObject in presetAssignmentMockObjects
                     from addedMockObject in presetAssignmentMockObjects
                     select (deletedMockObject, addedMockObject))
                    .Where(l => l.deletedMockObject.AssignableObjectId == l.addedMockObject.AssignableObjectId &&
                                                l.deletedMockObject.UnderlyingDomainObject != null &&
                                                l.addedMockObject.UnderlyingDomainObject == null)
                    .Select(l => Tuple.Create(l.deletedMockObject, l.addedMockObject)))
                {

                    //IF deleted assignment command type is not Unaffected, then create syncedObject w.r.t deleted assignment command.
                    //For changes in newly added assignmentCommandType.
                    var pa = deletedMockObject.UnderlyingDomainObject;
                    // Here the project had real programming and the processor has the zone
                    // unaffected. Each mapped parameter gets an entry from its actual value to the
                    // fixed 0xFF00 value.
                    if (pa.AssignmentCommandType != AssignmentCommandType.Unaffected
                                 && addedMockObject.PresetAssignmentCommandType == AssignmentCommandType.Unaffected)
                    {
                        var commandParameters = AssignmentCommandParameterInfo.GetAssignmentCommandInfo(pa.AssignmentCommandType).ParameterList;
                        for (int i = 0; i < commandParameters.Count; i++)
                        {
                            int? paramValue = pa.GetAssignmentCommandParameterActualValue(commandParameters[i]);
                            if (paramValue.HasValue)
                            {
                                var configurationPropertyNum = GetConfigurationPropertyNumberEnum(commandParameters[i], pa.AssignmentCommandType, pa.AssignableObject.ControlType);
                                if (configurationPropertyNum.HasValue)
                                {
                                    // The updated value is always 0xFF00 in this branch, whichever
                                    // parameter is involved.
                                    var syncedObject = new SyncedObject(pa.Id, configurationPropertyNum.Value, paramValue.Value, (ushort)0xFF00, pa.ObjectType);
                                    if (projectSyncManager.ValidateAndCheckIfSyncedObjectIsUpdated(ref syncedObject, pa) && syncedObject.IsValid)
                                        syncObjects.Add(syncedObject);
                                }
                            }
                        }
                    }
                    else if ((pa.AssignmentCommandType == AssignmentCommandType.Unaffected &&
                                addedMockObject.PresetAssignmentCommandType != AssignmentCommandType.Unaffected)
                                    || (pa.AssignmentCommandType == AssignmentCommandType.KET_SETTIMECLOCKGROUP &&
                                        addedMockObject.PresetAssignmentCommandType == AssignmentCommandType.KET_SETTIMECLOCKGROUP))
                    {
                        //if deletedAssignmentCommand is  PresetUnaffected, then check all parameters of added otherCommand and create syncedObjectsList for each parameter.
                        var commandParameters = AssignmentCommandParameterInfo.GetAssignmentCommandInfo(addedMockObject.PresetAssignmentCommandType).ParameterList;
                        for (int i = 0; i < commandParameters.Count; i++)
                        {
                            var configurationPropertyNum = GetConfigurationPropertyNumberEnum(commandParameters[i], addedMockObject.PresetAssignmentCommandType, pa.AssignableObject.ControlType);
                            if (configurationPropertyNum.HasValue)
                            {
                                // The processor's values are read by the same index as the
                                // parameter list, so the two are assumed to line up. A shorter
                                // value list would throw.
                                var newValue = addedMockObject.AssignmentCommandParameters[i].NewValue;
                                var commandValue = pa.GetAssignmentCommandParameter(commandParameters[i]);
                                // The old value is 0xFF00 when the project assignment lacks this
                                // parameter. Otherwise it is that parameter type's unaffected
                                // value.
                                var paramValue = commandValue is null ? 0xFF00 : commandValue.ParameterType.GetUnaffectedValue();
                                // Level, lower-rate and tilt-level parameters all map to LEVEL, so
                                // all three have their new value converted with
                                // CalculateProcessorLevel. Other properties keep the raw processor
                                // value.
                                var syncedObject = new SyncedObject(pa.Id, configurationPropertyNum.Value, paramValue,
                                    configurationPropertyNum.Equals(ConfigurationPropertyNumberEnum.Level) ? Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.CalculateProcessorLevel(Convert.ToUInt32(newValue)) : newValue, 
                                    pa.ObjectType);

                                if (projectSyncManager.ValidateAndCheckIfSyncedObjectIsUpdated(ref syncedObject, pa) && syncedObject.IsValid)
                                    syncObjects.Add(syncedObject);
                            }
                        }
                    }
                    else
                    {
                        // Any other combination of command types is logged with both assignment
                        // IDs and command types, and produces no entries.
                        Log.LogInformation("AreaTweakReport- Unsupported change: GUI's PresetAssignment- {GuiPresetAssignmentId}:{GuiAssignmentCommandType} changed to Processor's PresetAssignent- {ProcessorPresetAssignmentId}:{ProcessorPresetAssignmentCommandType}",
                                                    pa.Id, pa.AssignmentCommandType, addedMockObject.Id, addedMockObject.PresetAssignmentCommandType);
                    }
                }
            }

            return syncObjects;
        }

        /// <summary>
        /// Maps a command parameter type to the configuration property used in the report, or
        /// returns null when the parameter is not reported.
        /// </summary>
        private ConfigurationPropertyNumberEnum? GetConfigurationPropertyNumberEnum(AssignmentCommandParameterType commandParameterType, AssignmentCommandType commandType, ControlType controlType)
        {
            ConfigurationPropertyNumberEnum? propertyNumber = null;
            switch (commandParameterType)
            {
                case AssignmentCommandParameterType.Level:
                case AssignmentCommandParameterType.LowerRateWithFlash:
                case AssignmentCommandParameterType.TiltLevel:
                    propertyNumber = ConfigurationPropertyNumberEnum.Level;
                    break;
                // A raise rate counts as a fade only when the command type supports fades.
                // Otherwise it falls through and the method returns null.
                case AssignmentCommandParameterType.RaiseRateWithFlash when commandType.IsFadeSupported():
                    propertyNumber = ConfigurationPropertyNumberEnum.Fade;
                    break;
                // A delay is reported only when the zone's control type supports delay.
                case AssignmentCommandParameterType.Delay when controlType.DoesSupportDelay():
                    propertyNumber = ConfigurationPropertyNumberEnum.Delay;
                    break;
                // The Kelvin parameter is reported as the CIE 1931 x property, which is why the
                // display code formats CIE1931X with PARMTYPE_KELVIN.
                case AssignmentCommandParameterType.ColorXValue:
                    propertyNumber = ConfigurationPropertyNumberEnum.CIE1931X;
                    break;
                case AssignmentCommandParameterType.ColorYValue:
                    propertyNumber = ConfigurationPropertyNumberEnum.CIE1931Y;
                    break;
                case AssignmentCommandParameterType.ColorCCT:
                    propertyNumber = ConfigurationPropertyNumberEnum.CCTColor;
                    break;
                case AssignmentCommandParameterType.ColorWarmDimCurveID:
                    propertyNumber = ConfigurationPropertyNumberEnum.WarmDimCurveID;
                    break;
                case AssignmentCommandParameterType.ColorVibrancy:
                    propertyNumber = ConfigurationPropertyNumberEnum.Vibrancy;
                    break;
                case AssignmentCommandParameterType.ColorSwatchID:
                    propertyNumber = ConfigurationPropertyNumberEnum.ColorSwatchTemplateID;
                    break;
                case AssignmentCommandParameterType.PARMTYPE_CLOCKGROUP:
                    propertyNumber = ConfigurationPropertyNumberEnum.FTS_CLOCK_GROUP;
                    break;
                // The preview flag gets a property of its own so the vibrancy case can find it
                // among the colour entries.
                case AssignmentCommandParameterType.KET_WARMDIM_VIBRANCY_PREVIEW:
                    propertyNumber = ConfigurationPropertyNumberEnum.WarmDimIsVibrancyPresent;
                    break;
            }

            return propertyNumber;
        }

        /// <summary>
        /// Returns the area's preset dictionary, or null when the area has not been added yet. The
        /// caller treats null as a signal to create it.
        /// </summary>
        private IDictionary<Preset, IDictionary<PresetAssignment, IList<SyncedObject>>> ContainsAreaScene(Area area)
        {
            if (AreaSceneTweakedCollection.ContainsKey(area))
            {
                return AreaSceneTweakedCollection[area];
            }
            return null;
        }

        /// <summary>
        /// Returns the preset's assignment dictionary within the given area, or null when that
        /// preset is absent.
        /// </summary>
        private IDictionary<PresetAssignment, IList<SyncedObject>> ContainsPreset(Preset preset, IDictionary<Preset, IDictionary<PresetAssignment, IList<SyncedObject>>> existingPresetCollection)
        {
            if (existingPresetCollection.ContainsKey(preset))
            {
                return existingPresetCollection[preset];
            }
            return null;
        }

        #endregion

        #region logger
        /// <summary>
        /// A shared logger for this report type, used for the skip and unsupported-change messages.
        /// </summary>
        private static ILogger<AreaTweaksReport> Log => BelridorLogging<AreaTweaksReport>.Log;
        #endregion
    }
}
