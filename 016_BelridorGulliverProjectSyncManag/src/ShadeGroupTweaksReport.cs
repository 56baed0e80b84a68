/*
 * Turns the sync manager's tweaked preset assignments into a three-level report of shade group,
 * preset and assignment lines. Each synced preset assignment is first placed in a nested
 * collection keyed by its ancestor shade group, its parent preset and the assignment itself. That
 * tree is then converted into a matching tree of localized, indented display strings, and the
 * string tree is walked to write one data row per entry. Both trees are rebuilt on every run, so
 * the two populate steps must run in that order before any row is written. Synced objects of any
 * other type are only logged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>
    /// Class for the shade group tweaks report.
    /// </summary>
    [BelridorLogging]
    class ShadeGroupTweaksReport : TweaksReportBase
    {
        #region Constant
        /// <summary>
        /// This constant holds shade group name&apos;s string Id to fetch the string from I18N DB.
        /// </summary>
        private const int shadeGroupNameStringId = 16725;

        /// <summary>
        /// This constant holds preset name&apos;s string Id to fetch the string from I18N DB.
        /// </summary>
        private const int presetNameStringId = 16363;

        /// <summary>
        /// This constant holds Indentatation text for displaying Shade Group&apos;s name.
        /// </summary>
        private const IndentationLevel shadeGroupTextIndentaion = IndentationLevel.Level1;

        /// <summary>
        /// This constant holds Indentatation text for displaying Preset&apos;s name.
        /// </summary>
        private const IndentationLevel presetTextIndentation = IndentationLevel.Level2;

        /// <summary>
        /// This constant holds Indentatation text for displaying Preset&apos;s Assignment name.
        /// </summary>
        private const IndentationLevel presetAssignmentTextIndentation = IndentationLevel.Level3;
        #endregion

        #region Properties
        /// <summary>
        /// Used to hold Tweak Text values of a shade group.
        /// </summary>
        /// <example>
        /// 
        /// 1) Shade Group test in area studio has areaGroup name tweaked :  Area Studio -> arealevel1 AREA1
        /// 
        /// private Dictionary<string, Dictionary<string, List<string>> is of form 
        /// { 
        ///     "Area Studio"  , { "AREA1" , { "Area Studio -> Arealevel1 AREA1" } } }
        /// 
        /// </example>
        private IDictionary<string, IDictionary<string, IList<string>>> ShadeGroupTweaksDisplayTextCollection { get; set; }

        /// <summary>
        /// Used to hold SyncedObjects of a shade group.
        /// </summary>
        /// <example>
        /// 
        /// 1) Preset assignment added in shade group.
        /// 
        /// private Dictionary<ShadeGroup, IDictionary<Preset, IDictionary<PresetAssignment, IList<SyncedObject>>>> is of form
        /// { 
        ///     ShadeGroup1, {  
        ///                     Preset1 , {
        ///                                 psa1 , {
        ///                                             [ {ObjectId = PresetAssignmentid  , TweakType = New } ],
        ///                                             [ {ObjectId = ShadeLevel1Id       , TweakType = New } ], 
        ///                                             [ {ObjectId = ShadeLevel2Id       , TweakType = New } ],
        ///                                         },
        ///                                 psa2 , {
        ///                                             [ {ObjectId = PresetAssignmentid  , TweakType = New } ],
        ///                                             [ {ObjectId = ShadeLevel1Id       , TweakType = New } ],   
        ///                                             [ {ObjectId = ShadeLevel2Id       , TweakType = New } ],   
        ///                                         },
        ///                                }
        ///                 }
        ///  }
        /// 
        /// </example>
        /// <remarks>
        /// First Level key is the shade group.
        /// Second Level key is the preset.
        /// Third Level key is the preset assignment.
        /// </remarks>
        private IDictionary<ShadeGroup, IDictionary<Preset, IDictionary<PresetAssignment, IList<SyncedObject>>>> ShadeGroupTweaksCollection { get; set; }
        #endregion

        #region methods
        /// <summary>
        /// This method executes the report and returns a datatable after performing all the operations of the report
        /// </summary>
        /// <param name="reportTemplate">Template of the selected shade group tweaks report.</param>
        /// <returns>Datatable consisting of report information to be displayed in the datagrid.</returns>
        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            // Every call rebuilds both collections from the sync manager's current data, so no
            // result from an earlier run is reused.
            return GetShadeGroupTweaksReport(reportTemplate);
        }

        /// <summary>
        /// This method gets the entire shade group tweaks report including headers.
        /// </summary>
        /// <param name="reportTemplate">Report template object.</param>
        /// <returns>Datatable, i.e the report information which is to be displayed in UI.</returns>
        private DataTable GetShadeGroupTweaksReport(ReportTemplate reportTemplate)
        {
            // populate the domain objects collection
            PopulateDomainObjectsCollection();

            // populate the displaytext collection based on the domain objects collection
            PopulatePrintableObjectsCollection();

            // initialize the returndatatable with report name and column headers
            DataTable returnDataTable = InitializeReturnDataTable(reportTemplate, true);

            // The keys come out in case-insensitive current-culture order because
            // PopulatePrintableObjectsCollection stores them in a SortedDictionary. Shade groups
            // and, below them, presets therefore print alphabetically, while assignment lines keep
            // the order in which they were added.
            foreach (string shadeGroup in this.ShadeGroupTweaksDisplayTextCollection.Keys)
            {
                // Only shade group rows pass true as the last argument. Preset and assignment rows
                // use the shorter call and are placed one and two levels deeper.
                AddDataRow(returnDataTable, shadeGroup, (int)shadeGroupTextIndentaion, true);

                foreach (string preset in this.ShadeGroupTweaksDisplayTextCollection[shadeGroup].Keys)
                {
                    AddDataRow(returnDataTable, (object)preset, (int)presetTextIndentation);

                    foreach (string presetAssignmentText in this.ShadeGroupTweaksDisplayTextCollection[shadeGroup][preset])
                    {
                        // Each string here is one line built by GetPresetAssignmentDisplayText for
                        // a single synced object, so an assignment holding three synced objects
                        // yields three rows.
                        AddDataRow(returnDataTable, (object)presetAssignmentText, (int)presetAssignmentTextIndentation);
                    }
                }
            }

            return returnDataTable;
        }

        /// <summary>
        /// Popluate the domain objects collection
        /// </summary>
        private void PopulateDomainObjectsCollection()
        {
            // The singleton supplies both the synced objects and the lookup that maps each one
            // back to its domain object.
            ProjectSyncManager syncMgr = ProjectSyncManager.Instance;
            // Get all synced objects from sync dictionary
            Collection<SyncedObject> syncedObjectCollection = syncMgr.SyncDataForTweakableObjects;

            // populate the shadegroup tweaks collection
            this.ShadeGroupTweaksCollection = new Dictionary<ShadeGroup, IDictionary<Preset, IDictionary<PresetAssignment, IList<SyncedObject>>>>();

            // Each object's place in the tree depends only on its resolved assignment's ancestors,
            // so objects that arrive in any order still end up grouped together.
            foreach (SyncedObject syncedObject in syncedObjectCollection)
            {
                // Only preset assignment records are grouped. Every other object type falls to the
                // else branch and is just logged.
                if (syncedObject.ObjectType == ObjectType.PresetAssignment)
                {
                    PresetAssignment presetAssignment = (PresetAssignment)syncMgr.GetSyncedDomainObject(syncedObject);

                    // The shade group may be any ancestor, but the preset must be the direct
                    // parent of the assignment.
                    ShadeGroup shadeGroup = presetAssignment.GetAncestorObject(ObjectType.ShadeGroup) as ShadeGroup;
                    Preset parentPreset = presetAssignment.BelridorParent as Preset;

                    // An assignment with no shade group ancestor is dropped without a log entry,
                    // unlike objects of other types.
                    if (shadeGroup != null)
                    {
                        // A null result means this shade group has not been seen yet, so the whole
                        // branch from shade group down to the single synced object is built at
                        // once.
                        IDictionary<Preset, IDictionary<PresetAssignment, IList<SyncedObject>>> presetCollection = this.ContainsShadeGroup(shadeGroup);
                        if (presetCollection == null)
                        {
                            IList<SyncedObject> syncedObjects = new List<SyncedObject>();
                            syncedObjects.Add(syncedObject);

                            IDictionary<PresetAssignment, IList<SyncedObject>> presetAssignmentCollection
                                = new Dictionary<PresetAssignment, IList<SyncedObject>>();

                            presetAssignmentCollection.Add(presetAssignment, syncedObjects);
                            presetCollection = new Dictionary<Preset, IDictionary<PresetAssignment, IList<SyncedObject>>>();
                            presetCollection.Add(parentPreset, presetAssignmentCollection);

                            this.ShadeGroupTweaksCollection.Add(shadeGroup, presetCollection);
                        }
                        else
                        {
                            // This repeats the same pattern one level down: null means the preset
                            // is new under this shade group and gets its own assignment map.
                            IDictionary<PresetAssignment, IList<SyncedObject>> existingPresetCollection = this.ContainsPreset(parentPreset, presetCollection);
                            if (existingPresetCollection == null)
                            {
                                IList<SyncedObject> syncedObjects = new List<SyncedObject>();
                                syncedObjects.Add(syncedObject);

                                existingPresetCollection = new Dictionary<PresetAssignment, IList<SyncedObject>>();

                                existingPresetCollection.Add(presetAssignment, syncedObjects);
                                presetCollection.Add(parentPreset, existingPresetCollection);
                            }
                            else
                            {
                                // When the assignment is already present, the synced object is
                                // appended to its list. For example, three synced objects that
                                // resolve to assignment psa1 leave one psa1 key holding a list of
                                // three.
                                IList<SyncedObject> syncObjects = this.ContainsPresetAssignment(presetAssignment, existingPresetCollection);

                                if (syncObjects == null)
                                {
                                    syncObjects = new List<SyncedObject>();
                                    syncObjects.Add(syncedObject);
                                    existingPresetCollection.Add(presetAssignment, syncObjects);
                                }
                                else
                                {
                                    syncObjects.Add(syncedObject);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The structured logging placeholders keep the object id and type as separate
                    // values instead of building them into the message text.
                    Log.LogInformation("ShadeGroup Tweak Report doesn't support object: {ObjectId} of object type: {ObjectType}", syncedObject.ObjectId, syncedObject.ObjectType);
                }
            }
        }

        /// <summary>
        /// This method will popluate the printable objects collection
        /// </summary>
        private void PopulatePrintableObjectsCollection()
        {
            // This is rebuilt from scratch on each run, and its comparer orders keys ignoring case
            // under the current culture.
            this.ShadeGroupTweaksDisplayTextCollection = new SortedDictionary<string, IDictionary<string, IList<string>>>(StringComparer.CurrentCultureIgnoreCase);

            foreach (ShadeGroup shadeGroup in this.ShadeGroupTweaksCollection.Keys)
            {
                IDictionary<string, IList<string>> presetCollection = new SortedDictionary<string, IList<string>>(StringComparer.CurrentCultureIgnoreCase);

                // The formatted, indented text becomes the dictionary key, so sorting is done on
                // the display text rather than on the domain object.
                string shadeGroupNameText = this.GetShadeGroupDisplayText(shadeGroup);

                this.ShadeGroupTweaksDisplayTextCollection.Add(shadeGroupNameText, presetCollection);

                foreach (Preset preset in this.ShadeGroupTweaksCollection[shadeGroup].Keys)
                {
                    // This is a plain List, unlike the sorted maps above, so assignment lines keep
                    // the order in which their synced objects were grouped.
                    IList<string> presetAssignmentDisplayText = new List<string>();

                    string presetNameText = this.GetPresetDisplayText(preset);

                    if (presetCollection.ContainsKey(presetNameText))
                    {
                        presetAssignmentDisplayText = presetCollection[presetNameText];
                    }
                    else
                    {
                        presetCollection.Add(presetNameText, presetAssignmentDisplayText);
                    }

                    foreach (PresetAssignment presetAssignment in this.ShadeGroupTweaksCollection[shadeGroup][preset].Keys)
                    {
                        foreach (SyncedObject syncObject in this.ShadeGroupTweaksCollection[shadeGroup][preset][presetAssignment])
                        {
                            // One display line is made per synced object. The assignment
                            // indentation is passed in so the text matches the level of the row it
                            // will be written to.
                            presetAssignmentDisplayText.Add(this.GetPresetAssignmentDisplayText(presetAssignment, syncObject, presetAssignmentTextIndentation));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check if the existing shade group collection already contains a shade group.
        /// </summary>
        /// <param name="shadeGroup">Shade group name.</param>
        /// <returns>If exists, returns a collection of preset, else null.</returns>
        private IDictionary<Preset, IDictionary<PresetAssignment, IList<SyncedObject>>> ContainsShadeGroup(ShadeGroup shadeGroup)
        {
            // check if entry exists  on shade group level
            if (this.ShadeGroupTweaksCollection.ContainsKey(shadeGroup))
            {
                // Returns the stored inner dictionary itself, so presets the caller adds to it go
                // straight into ShadeGroupTweaksCollection.
                return this.ShadeGroupTweaksCollection[shadeGroup];
            }

            // Null, rather than an empty dictionary, tells PopulateDomainObjectsCollection that
            // the entry is absent, and it then creates and inserts the branch.
            return null;
        }

        /// <summary>
        /// Check if the existing shade group preset collection already contains a preset.
        /// </summary>
        /// <param name="preset">Preset name.</param>
        /// <param name="existingPresetCollection">Collection of existing presets</param>
        /// <returns>If exists, returns a collection of preset assignment, else null.</returns>
        private IDictionary<PresetAssignment, IList<SyncedObject>> ContainsPreset(Preset preset, IDictionary<Preset, IDictionary<PresetAssignment, IList<SyncedObject>>> existingPresetCollection)
        {
            // check if entry exists  on preset level
            if (existingPresetCollection.ContainsKey(preset))
            {
                // Returns the stored map itself, so assignments the caller adds land directly in
                // the tree.
                return existingPresetCollection[preset];
            }

            // Null tells the caller to create a new assignment map for this preset.
            return null;
        }

        /// <summary>
        /// This method will generate shade group's display text
        /// </summary>
        /// <param name="shadeGroup">shade group for which the display text has to be generated</param>
        /// <returns>The generated display text</returns>
        private string GetShadeGroupDisplayText(ShadeGroup shadeGroup)
        {
            // A reader instance is fetched on each call, and the text it returns follows the I18N
            // reader's current culture.
            IBelridorI18NReaderInstance i18NReaderInstance = BelridorI18NReader.GetReader().GetInstance();

            // The localized template receives two arguments: the shade group's parent name first
            // and the shade group's own name second.
            string shadeGroupNameText = i18NReaderInstance.GetString((I18NStringKey)shadeGroupNameStringId, new object[] { shadeGroup.BelridorParent.Name, shadeGroup.Name });

            // Indentation is applied here, before the text is used as a key. The same constant
            // sets the row level in GetShadeGroupTweaksReport, which keeps the text and the row
            // depth in step.
            return this.GetFormattedStringForDataRow(shadeGroupNameText, ShadeGroupTweaksReport.shadeGroupTextIndentaion);
        }

        /// <summary>
        /// This method will generate preset's display text
        /// </summary>
        /// <param name="preset">preset for which the display text has to be generated</param>
        /// <returns>The generated display text</returns>
        private string GetPresetDisplayText(Preset preset)
        {
            IBelridorI18NReaderInstance i18NReaderInstance = BelridorI18NReader.GetReader().GetInstance();

            // Only the preset's own name is passed to the template, and presetTextIndentation is
            // applied afterwards.
            string presetNameText = i18NReaderInstance.GetString((I18NStringKey)presetNameStringId, new object[] { preset.Name});

            return this.GetFormattedStringForDataRow(presetNameText, ShadeGroupTweaksReport.presetTextIndentation);
        }
        #endregion

        #region Properties
        /// <summary>
        /// This property returns the Logger instance
        /// </summary>
        private static ILogger<ShadeGroupTweaksReport> Log
        {
            get
            {
                // The logger is fetched from BelridorLogging on every read rather than kept in a
                // field.
                return BelridorLogging<ShadeGroupTweaksReport>.Log;
            }
        }
        #endregion
    }
}
