/*
 * Reports time clock events that were changed, added or deleted, grouped under one header per
 * change kind in that fixed order. For each kind, the time clock mock objects whose report details
 * hold that kind are selected and a coloured header is written. Then each time clock gets a Level2
 * name row, and each of its events gets a Level3 row followed, one level deeper, by property
 * changes, old schedule values and preset assignment changes. The three header strings are fields
 * set only by InitializeReportStrings, which runs before the table is filled. Changed events also
 * include details filed as Assigned.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.ProjectSyncManager
{
    class TimeClockEventTweakReport : TweaksReportBase
    {
        /// <summary>
        /// These hold the header texts for the three groups. They are set only in
        /// InitializeReportStrings and read when the group headers are written.
        /// </summary>
        private string changedEventsString;

        private string newEventsString;

        private string deletedEventsString;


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

        /// <summary>
        /// Used to hold the timeclock mock objects
        /// </summary>
        private IList<TimeclockMockObject> TimeclockMockObjects
        {
            get
            {
                // Recomputed on every read from the sync manager's mock object list, keeping only
                // Timeclock-typed entries and casting them to TimeclockMockObject.
                return ProjectSyncManagerInstance.ProjectMockObjectsCollection
                    .FindAll(mockObject => mockObject.ObjectType.Equals(ObjectType.TimeClock))
                    .Cast<TimeclockMockObject>()
                    .ToList();
            }
        }

        /// <summary>
        /// This method executes the report and returns a datatable after performing all the operations of the report
        /// </summary>
        /// <param name="reportTemplate">Template of the selected timeclock event tweaks report.</param>
        /// <returns>Datatable consisting of report information to be displayed in the datagrid.</returns>
        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            return this.GetTimeClockEventTweaksReport(reportTemplate);
        }

        /// <summary>
        /// This method gets the entire timeclock event tweaks report including headers.
        /// </summary>
        /// <param name="reportTemplate">Report template object.</param>
        /// <returns>Datatable, i.e the report information which is to be displayed in UI.</returns>
        private DataTable GetTimeClockEventTweaksReport(ReportTemplate reportTemplate)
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
        /// This method populates all the resources used in the report.
        /// </summary>
        protected override void InitializeReportStrings()
        {
            // The base strings are loaded first, so this override only has to add the three event
            // header strings.
            base.InitializeReportStrings();

            IBelridorI18NReaderInstance i18NInstance = BelridorI18NReader.GetReader().GetInstance();

            this.changedEventsString = i18NInstance.GetString(I18NStringKey.EventChangedText);
            this.newEventsString = i18NInstance.GetString(I18NStringKey.EventNewText);
            this.deletedEventsString = i18NInstance.GetString(I18NStringKey.EventDeletedText);
        }

        /// <summary>
        /// Method to Populate the data table with all the Tweaked timeclock objects
        /// </summary>
        /// <param name="returnDataTable">Data table to be Populated.</param>
        private void PopluateDataTable(DataTable returnDataTable)
        {
            // When the project has no time clock mock objects, nothing is written, not even the
            // group headers. The three calls below fix the output order as changed, then new, then
            // deleted.
            if (this.TimeclockMockObjects.Count > 0)
            {
                //add the changed timeclock events
                this.AddTimeclockEventsBasedOnTweaktype(TweakType.Updated, returnDataTable);

                //add the added timeclock events
                this.AddTimeclockEventsBasedOnTweaktype(TweakType.Added, returnDataTable);

                //add the deleted timeclock events
                this.AddTimeclockEventsBasedOnTweaktype(TweakType.Deleted, returnDataTable);
            }
        }

        /// <summary>
        /// Method to Add the timeclock events to data table based on the tweak type.
        /// </summary>
        /// <param name="tweakType">Tweaktype such as New / Added / Deleted</param>
        /// <param name="returnDataTable">Data table to be populated</param>
        private void AddTimeclockEventsBasedOnTweaktype(TweakType tweakType, DataTable returnDataTable)
        {
            IList<TimeclockMockObject> timeclockObjects;

            if (tweakType == TweakType.Updated)
            {
                // The changed group also picks up time clocks that have only Assigned entries.
                // This matches AddTimeclockEventsToDataTable, which merges Assigned entries into
                // the Updated list.
                timeclockObjects = TimeclockMockObjects.Where(timeclock => timeclock.ReportDetails.ChildReportDetails.ContainsKey(tweakType) || timeclock.ReportDetails.ChildReportDetails.ContainsKey(TweakType.Assigned)).ToList();
            }
            else
            {
                timeclockObjects = TimeclockMockObjects.Where(timeclock => timeclock.ReportDetails.ChildReportDetails.ContainsKey(tweakType)).ToList();
            }

            // A group header is written only when at least one time clock has entries of this
            // kind, so empty groups leave no rows.
            if (timeclockObjects.Count > 0)
            {
                switch (tweakType)
                {
                    case TweakType.Updated:
                        // The changed header uses the default colour, while the new and deleted
                        // headers pass ColorforAddedItem and ColorforDeletedItem.
                        this.AddDataRow(returnDataTable, this.changedEventsString, (int)IndentationLevel.Level1, true);
                        break;
                    case TweakType.Added:
                        this.AddDataRow(returnDataTable, this.newEventsString, (int)IndentationLevel.Level1, this.ColorforAddedItem, true);
                        break;
                    case TweakType.Deleted:
                        this.AddDataRow(returnDataTable, this.deletedEventsString, (int)IndentationLevel.Level1, this.ColorforDeletedItem, true);
                        break;
                    default:
                        // Any other tweak type returns before writing any rows, so only the three
                        // kinds above are reported.
                        return;
                }

                foreach (var timeclockMockObject in timeclockObjects)
                {
                    this.AddTimeclockEventsToDataTable(timeclockMockObject, tweakType, returnDataTable);
                }
            }
        }

        /// <summary>
        /// Method to add the child report details to the data table for the timeclock events.
        /// </summary>
        /// <param name="timeclockMockObject">Mockobject for which the data need to be populated.</param>
        /// <param name="tweakType">Tweaktype of the timeclock event. Updated,New/Deleted</param>
        /// <param name="returnDataTable">Data table to be populated.</param>
        private void AddTimeclockEventsToDataTable(TimeclockMockObject timeclockMockObject, TweakType tweakType, DataTable returnDataTable)
        {
            var childReportDetails = timeclockMockObject.ReportDetails.ChildReportDetails;

            var reportList = new List<ReportInformation>();

            // The list starts empty, so a time clock with only Assigned entries still has events
            // to show in the Updated pass.
            if (childReportDetails.ContainsKey(tweakType))
            {
                reportList = childReportDetails[tweakType];
            }
            // check for assiged and having update type also,because if teh schedule is used in closing/opening an asset type and schedule get changed, then that will be odl value and later change .
            if (tweakType == TweakType.Updated
                && childReportDetails.ContainsKey(TweakType.Assigned))
            {
                // Assigned entries are appended after the Updated ones. For example, two Updated
                // entries and one Assigned entry give three event rows in that order. Concat with
                // ToList builds a new list, so the stored Updated list is left unchanged.
                reportList = reportList.Concat(childReportDetails[TweakType.Assigned]).ToList();
            }

            // A time clock's Level2 name row is written only when it has at least one event to
            // show under it.
            if (reportList.Count > 0)
            {
                this.AddFormattedTextToDataRow(returnDataTable, timeclockMockObject.ReportDetails.DisplayName, IndentationLevel.Level2);

                foreach (var reportInformation in reportList)
                {
                    // Each event restarts at Level3, and everything written below it starts at the
                    // next level.
                    var level = IndentationLevel.Level3;

                    this.AddFormattedTextToDataRow(returnDataTable, reportInformation.DisplayName, level);
                    level = level.GetNextLevel();

                    if (reportInformation.PropertyReportDetails.Count > 0)
                    {
                        this.AddAllPropertyDetails(reportInformation.PropertyReportDetails, returnDataTable, level);
                    }

                    // Old schedule values come from the non-preset child details, which are walked
                    // recursively. Preset assignment details are handled separately below.
                    this.AddScheduleUpdatesToDataTable(reportInformation.ChildReportDetails, returnDataTable, level);

                    // Builds a filtered copy of the child details that holds only
                    // PresetReportInformation entries for each tweak type and skips tweak types
                    // that have none. This way the programming changes writer receives only preset
                    // assignment changes.
                    var presetAssignmentDetails = new Dictionary<TweakType, List<ReportInformation>>();
                    foreach (var item in reportInformation.ChildReportDetails)
                    {
                        var presetAssignments = item.Value.FindAll(reportInfo => reportInfo is PresetReportInformation);
                        if (presetAssignments.Any())
                        {
                            presetAssignmentDetails.Add(item.Key, presetAssignments);
                        }
                    }

                    this.AddProgrammingChangesToDataTable(presetAssignmentDetails, returnDataTable, level, true);
                }
            }
        }

        protected void AddScheduleUpdatesToDataTable(Dictionary<TweakType, List<ReportInformation>> reportDictionary, DataTable returnDataTable, IndentationLevel level)
        {
            // Flattens the lists of all tweak types and keeps every entry whose runtime type is
            // not exactly PresetReportInformation.
            var ChildScheduleObjects =
                reportDictionary.SelectMany(item => item.Value)
                    .Where(
                        item =>
                            item.GetType() !=
                            typeof(PresetReportInformation)).ToList(); //there will be no child property availabe for deleted or added items

            foreach (var calendarObject in ChildScheduleObjects)
            {
                var propertyDictionary = calendarObject.PropertyReportDetails;

                // Only AssignedOldValue property entries are written here, one row per value, each
                // converted with ToString.
                if (propertyDictionary.Any() && propertyDictionary.ContainsKey(TweakType.AssignedOldValue))
                {
                    foreach (var assignedOldValue in propertyDictionary[TweakType.AssignedOldValue])
                    {
                        this.AddFormattedTextToDataRow(returnDataTable, assignedOldValue.ToString(), level);
                    }
                }

                // Recursing into each entry's own children also collects old values from deeper
                // entries. All of them are written at the same level rather than indented further.
                this.AddScheduleUpdatesToDataTable(calendarObject.ChildReportDetails, returnDataTable, level);
            }
        }

        private void AddAllPropertyDetails(Dictionary<TweakType, List<object>> propertyDetails,
                                           DataTable returnDataTable, IndentationLevel level)
        {
            // Updated properties go at the given level. Added and Deleted properties follow them
            // one level deeper.
            var tweakType = TweakType.Updated;
            this.AddPropertyDetails(propertyDetails, tweakType, returnDataTable, level);

            level = level.GetNextLevel();

            tweakType = TweakType.Added;
            this.AddPropertyDetails(propertyDetails, tweakType, returnDataTable, level);

            tweakType = TweakType.Deleted;
            this.AddPropertyDetails(propertyDetails, tweakType, returnDataTable, level);
        }

        private void AddPropertyDetails(Dictionary<TweakType, List<object>> propertyDetails, TweakType tweakType,
                                        DataTable returnDataTable, IndentationLevel level)
        {
            // A tweak type that has no list, or an empty one, writes nothing, not even its header.
            if (propertyDetails.ContainsKey(tweakType)
                && propertyDetails[tweakType].Count > 0)
            {
                // The header written by AddAddedDeletedHeader sits at the same level as the
                // property rows that follow it.
                this.AddAddedDeletedHeader(tweakType, returnDataTable, level);

                // Each entry becomes its own row at the level passed in.
                foreach (string propertyDetail in propertyDetails[tweakType])
                {
                    this.AddFormattedTextToDataRow(returnDataTable, propertyDetail, level);
                }
            }
        }
    }
}
