/*
 * Lists shared scene presets whose programming changed, with one heading per preset followed by
 * its nested changes. The candidate presets are read fresh from the sync manager's mock object
 * collection each time SharedSceneMockObjects is accessed. Before they are returned,
 * SkipAddTweakDartDeviceProgramming removes presets whose assignments are all new-assignable
 * tweaks. GetSharedSceneTweaksReport initialises the report strings before it creates and fills
 * the table, and the base class's AddProgrammingChangesToDataTable writes everything below each
 * heading.
 */
namespace Belridor.Gulliver.ProjectSyncManager
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Class for the shared scene tweaks report.
    /// </summary>
    internal class SharedSceneTweaksReport : TweaksReportBase
    {
        #region Constant

        /// <summary>
        /// Used to hold the preset mock objects
        /// </summary>
        private IList<PresetMockObject> SharedSceneMockObjects
        {
            get
            {
                // Keeps only mock objects of type Preset and casts them, which requires every
                // Preset-typed mock object to be a PresetMockObject. The list is built anew on
                // every read.
                var newValuePresets = ProjectSyncManagerInstance.ProjectMockObjectsCollection
                    .FindAll(mockObject => mockObject.ObjectType.Equals(ObjectType.Preset))
                    .Cast<PresetMockObject>()
                    .ToList();

                return this.SkipAddTweakDartDeviceProgramming(newValuePresets);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Used to hold the shared scene Tweak collection.
        /// </summary>
        private IDictionary<Preset, IDictionary<PresetAssignment, IList<SyncedObject>>> SharedSceneTweakedCollection { get; set; }

        /// <summary>
        /// Display String collection for any Shared Scene Tweak
        /// </summary>
        private IDictionary<string, IList<string>> SharedSceneDisplayStringCollection { get; set; }

        /// <summary>
        /// Gets an instance of ProjectSyncManager
        /// </summary>
        private ProjectSyncManager ProjectSyncManagerInstance
        {
            get
            {
                return ProjectSyncManager.Instance;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Method to skip the Preset from the Preset mock object list if the Preset has assignments of Dart Devic Programming with New Tweak Type
        /// </summary>
        /// <param name="presetMockObjects">Preset mock object that need to be verifies in the Tweak Report </param>
        /// <returns> List of pre mock object</returns>
        private IList<PresetMockObject> SkipAddTweakDartDeviceProgramming(IList<PresetMockObject> presetMockObjects)
        {
                // A preset is removed when every child assignment's new value is flagged
                // IsNewAssignableObjectTweak. Because All returns true for an empty sequence, a
                // preset with no child assignments is removed too. For example, a preset with two
                // assignments where only one is flagged stays in the report.
                var toBeRemoved = presetMockObjects.Where(preset => preset.ChildPresetAssignments.Select(psa => psa.NewValue as PresetAssignmentMockObject).All(psa => psa.IsNewAssignableObjectTweak))
                                                .ToList();
                // Except keeps the remaining presets in their original order and yields each equal
                // preset only once.
                return presetMockObjects.Except(toBeRemoved).ToList();
        }
        #endregion

        #region methods
        /// <summary>
        /// This method executes the report and returns a datatable after performing all the operations of the report
        /// </summary>
        /// <param name="reportTemplate">Template of the selected shared scene tweaks report.</param>
        /// <returns>Datatable consisting of report information to be displayed in the datagrid.</returns>
        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            // Every call reruns the whole report, so the preset list is recomputed from the
            // current mock objects.
            return this.GetSharedSceneTweaksReport(reportTemplate);
        }

        /// <summary>
        /// This method gets the entire shared scene tweaks report including headers.
        /// </summary>
        /// <param name="reportTemplate">Report template object.</param>
        /// <returns>Datatable, i.e the report information which is to be displayed in UI.</returns>
        private DataTable GetSharedSceneTweaksReport(ReportTemplate reportTemplate)
        {
            // Initialize the report strings based on the collection culture 
            this.InitializeReportStrings();

            // initialize the returndatatable with report name and column headers
            DataTable returnDataTable = this.InitializeReturnDataTable(reportTemplate, true);

            // populate the data table 
            this.PopluateDataTable(returnDataTable);

            return returnDataTable;
        }

        /// <summary>
        /// Method to Populate the data table with all the Tweaked Preset objects
        /// </summary>
        /// <param name="returnDataTable">Data table to be Populated.</param>
        private void PopluateDataTable(DataTable returnDataTable)
        {
            // Each read of SharedSceneMockObjects builds a new list, so the null check, the count
            // check and the loop below each work on a freshly computed list.
            if (this.SharedSceneMockObjects != null && this.SharedSceneMockObjects.Count > 0)
            {
                foreach (var mockObject in this.SharedSceneMockObjects)
                {
                    // The elements are already PresetMockObject instances, so the as cast always
                    // succeeds here.
                    this.AddSharedScenePresetsToDataTable(mockObject as PresetMockObject, returnDataTable);
                }
            }
        }

        /// <summary>
        /// Method to Populate the Data Table based on the Shared Scene Mock Object
        /// </summary>
        /// <param name="sharedScenePresetMockObject">Preset Mockobject for which the display data need to be populated</param>
        /// <param name="returnDataTable">Data Table to be populated</param>
        private void AddSharedScenePresetsToDataTable(PresetMockObject sharedScenePresetMockObject, DataTable returnDataTable)
        {
            var programmingChanges = sharedScenePresetMockObject.ReportDetails.ChildReportDetails;

            var level = IndentationLevel.Level1;

            // A preset with no child report details produces no rows at all, not even a heading.
            if (programmingChanges.Count > 0)
            {
                // The preset's display name is written at Level1 with the final true flag. Its
                // changes start one level deeper, at the level GetNextLevel returns.
                this.AddFormattedTextToDataRow(returnDataTable, sharedScenePresetMockObject.ReportDetails.DisplayName, level, true);
                this.AddProgrammingChangesToDataTable(programmingChanges, returnDataTable, level.GetNextLevel());
            }
        }
        #endregion
    }
}
