/*
 * Builds two tables from the project's area templates: one row per sequence of operations with its
 * report texts and an audit result, and one row per sequence that has room scenes. ExecuteDataset
 * first gathers the sequences into areaTemplateList, generating missing templates for leaf areas
 * on the way. It then calls Execute and GetAreaSceneDataTable, which both walk that shared list in
 * the same order. Shared templates come first, ordered by SortOrder, followed by per-area custom
 * sequences ordered by area display name. Two operational preferences decide whether custom
 * sequences are listed and whether the scene table gets any rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    class SequenceOfOperationsReport : DomainObjectReportBase
    {
        #region fields
        /// <summary>
        /// Each constant is both the column name and the key used when filling rows, so changing
        /// one renames that column in the returned DataTable.
        /// </summary>
        private const string IsCustomSequence = "IsCustomSequence";
        private const string Name = "Name";
        private const string Label = "Label";
        private const string Color = "Color";
        private const string AreaList = "AreaList";
        private const string LightControlled = "LightControlled";
        private const string ManualWallControlforlight = "ManualWallControlforlight";
        private const string ManualRemoteControlforlight = "ManualRemoteControlforlight";
        private const string ManualTouchScreenControlforlight = "ManualTouchScreenControlforlight";
        private const string OccupancyHeader = "OccupancyHeader";
        private const string Occupancy = "Occupancy";
        private const string Timeclock = "Timeclock";
        private const string Daylighting = "Daylighting";
        private const string Shades = "Shades";
        private const string Hyperion = "Hyperion";
        private const string NLO = "NLO";
        private const string WeatherAwareNLO = "Weather Aware NLO";
        private const string ManualWallControlforShades = "ManualWallControlforShades";
        private const string ManualRemoteControlforShades = "ManualRemoteControlforShades";
        private const string ManualTouchScreenControlforShades = "ManualTouchScreenControlforShades";
        private const string AdditionalControls = "AdditionalControls";
        private const string Quantum = "Quantum";
        private const string GuestPresenceDetection = "GuestPresenceDetection";
        private const string CustomText = "CustomText";
        private const string AuditValidationResult = "AuditValidationResult";
        private const string ManualTemperatureControls = "ManualTemperatureControls";
        /// <summary>
        /// This group name and the keys hideAreaWithoutTemplate and showAreaScenes are looked up in
        /// the operational preferences; they are not column names.
        /// </summary>
        private const string sequenceOfOperationsPreferenceGroup = "SequenceOfOperationsReportPreferences";
        private const string hideAreaWithoutTemplate = "HideAreaWithoutTemplate";
        private const string ColorTemperature = "ColorTemperature";
        private const string ManualShades = "ManualShades";
        private const string DraperyShades = "DraperyShades";
        private const string DeviceControlledAreas = "DeviceControlledAreas";
        private const string AreaScenes = "AreaScenes";
        private const string showAreaScenes = "ShowAreaScenes";

        /// <summary>
        /// Filled by InitializeReturnDataTable and GenerateSequenceofOperationsReport; Execute
        /// returns this field directly.
        /// </summary>
        private DataTable returnDataTable;
        private DataTable areaSceneDataTable;
        /// <summary>
        /// Localized prefix, fetched once per report instance in the report culture. Row names are
        /// this prefix joined directly to the area display name, so any spacing must come from the
        /// localized text.
        /// </summary>
        private string CUSTOM_SEQUENCE = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.CustomSequence, ReportUtilities.ReportCultureInfo);
        /// <summary>
        /// Ordered sequence list shared by both table builders. It is set only in ExecuteDataset,
        /// so Execute and GetAreaSceneDataTable rely on ExecuteDataset having run first.
        /// </summary>
        private List<IDomainObject> areaTemplateList;
        #endregion

        #region IReport Members
        /// <summary>
        /// Creates a fresh table on every call, so rows never pile up across runs, then adds one
        /// row per entry of areaTemplateList.
        /// </summary>
        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            InitializeReturnDataTable();
            GenerateSequenceofOperationsReport();
            return returnDataTable;
        }

        internal override Dictionary<string, DataTable> ExecuteDataset(ReportTemplate reportTemplate)
        {
            // The list is built once here so both tables below see the same templates in the same
            // order.
            areaTemplateList = GetAreaTemplateList();
            // The main table is keyed by the template's own function type and the scene table by
            // AreaSceneReport; the initializer runs Execute before GetAreaSceneDataTable.
            return new Dictionary<string, DataTable>() { { reportTemplate.ReportFunction.FunctionType.ToString(),
                 Execute(reportTemplate) }, { ReportFunctionType.AreaSceneReport.ToString(), GetAreaSceneDataTable() } };
        }
        #endregion

        #region private methods
        /// <summary>
        /// A template counts as empty only when both its summary and its notes are null or empty;
        /// notes alone keep it in the report.
        /// </summary>
        private bool IsEmptyAreaTemplate(AreaTemplate areaTemplate)
        {
            return (string.IsNullOrEmpty(areaTemplate.SequenceOfOperationSummary) && string.IsNullOrEmpty(areaTemplate.Notes));
        }

        private List<IDomainObject> GetAreaTemplateList()
        {
            // Runs first so every leaf area has a template before templates are filtered and
            // gathered.
            GenerateAreaTemplatesIfNeeded();
            // When this preference is true, no custom sequence is added at all; shared templates
            // are unaffected.
            bool hideAreaTemplateWithoutAssignment = Convert.ToBoolean(PreferenceManager.Instance.GetPreferenceValue(sequenceOfOperationsPreferenceGroup, hideAreaWithoutTemplate, PreferenceTypes.Operational));
            
            //fetch templates
            var templateSequence = Cache.GetCache().GetAll(ObjectType.AreaTemplate).Where(p => (p as AreaTemplate).IsTemplate && !(p as AreaTemplate).IsDeleted && (p as AreaTemplate).GetAssignedAreas().Count > 0 && !IsEmptyAreaTemplate((p as AreaTemplate))).ToList();
            // Collects per-area templates, which are those whose IsTemplate is false.
            var customSequecneList = new List<IDomainObject>();

            //fetch instance templates
            var allAreas = RootArea.GetAllTemplatesAndNonTemplatedAreas();
            if (allAreas.Count != 0)
            {
                // Areas with no template, or with a deleted one, contribute nothing.
                foreach (Area area in allAreas.Where(a => a.AssociatedAreaTemplate != null && !a.AssociatedAreaTemplate.IsDeleted))
                {
                    AreaTemplate areaTemplate = area.AssociatedAreaTemplate;
                    if (!areaTemplate.IsTemplate)
                    {
                        if (areaTemplate.IsTemplateAutoGenerated)
                        {
                            areaTemplate.Generate();
                        }
                        if (!IsEmptyAreaTemplate(areaTemplate))
                        {
                            if (!hideAreaTemplateWithoutAssignment)
                            {
                                customSequecneList.Add(areaTemplate);
                            }
                        }
                    }
                }
            }

            //sort the sequence
            templateSequence.Sort(delegate (IDomainObject areaTemplate1, IDomainObject areaTemplate2)
            {
                // Ascending SortOrder; for example, SortOrder values 3, 1, 2 come out as 1, 2, 3.
                return (areaTemplate1 as AreaTemplate).SortOrder.CompareTo((areaTemplate2 as AreaTemplate).SortOrder);
            });

            customSequecneList.Sort(delegate (IDomainObject areaTemplate1, IDomainObject areaTemplate2)
            {
                // Custom sequences are ordered by their parent area's DisplayName using
                // culture-aware string comparison, so Lobby comes before Office.
                return ((areaTemplate1 as AreaTemplate).BelridorParent as Area).DisplayName.CompareTo(((areaTemplate2 as AreaTemplate).BelridorParent as Area).DisplayName);
            });

            // Inserting at Count appends, so shared templates always come before custom sequences.
            // For example, templates A(1) and B(2) with custom Office and Lobby give A, B, Lobby,
            // Office.
            templateSequence.InsertRange(templateSequence.Count, customSequecneList);

            return templateSequence;
        }

        private void GenerateAreaTemplatesIfNeeded()
        {
            // Only leaf areas are checked here, and multiplied areas are left out.
            var allInstanceAndLeafAreas = RootArea.GetAllLeafAreas(false /*includeMulitpliedAreas*/);
            foreach (Area area in allInstanceAndLeafAreas)
            {
                // if area does not have an area template associated then generate it
                if (area.AssociatedAreaTemplate == null)
                {
                    // A new template is created and then registered on the area as a generated
                    // one.
                    var tempArea = area.AddNewAreaTemplate();
                    area.AddGeneratedAreaTemplate(tempArea);
                }
                // Validation runs for every leaf area, including those that already had a
                // template.
                area.ValidateAssignedTemplate();
            }
        }

        private void GenerateSequenceofOperationsReport()
        {
            foreach (var item in areaTemplateList)
            {
                bool isValid;
                var t = item as AreaTemplate;
                // Stored whole in the DeviceControlledAreas object column below.
                var remoteDevices = new AreaTemplateRemoteDevices(t);
                DataRow dataRow = returnDataTable.NewRow();
                // True marks a per-area custom sequence; shared templates get false.
                dataRow[IsCustomSequence] = !t.IsTemplate;
                // Default area text, overwritten below for custom sequences.
                dataRow[AreaList] = t.AssignedAreaText;
                if (!t.IsTemplate)
                {
                    var area = t.BelridorParent as Area;
                    var RootAreaPath = area.RootAreaParent.RootArea.FullPath;
                    // Strips the root area's path plus one separator character. For a root path of
                    // 7 characters, the first 8 characters of the full path are removed, leaving
                    // the path below the root area.
                    var Path = area.FullPath.Remove(0, RootAreaPath.Length + 1);
                    // An area with a MultiplierCount above 1 gets the localized NoOfMultiplers
                    // text, formatted with its count, appended after a space; a count of 1 or less
                    // adds nothing.
                    if (area.MultiplierCount > 1)
                    {
                        Path = string.Format("{0} {1}", Path, VisualIdManager.GetManager().GetString(I18NStringKey.NoOfMultiplers, area.MultiplierCount));
                    }
                    dataRow[AreaList] = Path;
                    dataRow[Name] = CUSTOM_SEQUENCE + area.DisplayName;
                    // A custom sequence passes the audit only if its area's template is valid and
                    // it has no notes.
                    isValid = (area.IsAreaTemplateValid && string.IsNullOrEmpty(t.Notes)); 
                    // Stored as the text True or False because the column holds strings.
                    dataRow[AuditValidationResult] = isValid.ToString();
                }
                else
                {
                    // For a shared template, any notes fail the audit. Otherwise it fails if even
                    // one assigned area has an invalid template, and the loop stops at that first
                    // failure.
                    isValid = true;
                    if (!string.IsNullOrEmpty(t.Notes))
                    {
                        isValid = false;
                    }
                    else
                    {
                        foreach (var area in t.GetAssignedAreas())
                        {
                            if (!area.IsAreaTemplateValid)
                            {
                                isValid = false;
                                break;
                            }
                        }
                    }
                    // Label and Color are filled only for shared templates; custom rows leave them
                    // as DBNull.
                    dataRow[Name] = t.Name;
                    dataRow[Label] = t.Label;
                    dataRow[Color] = t.TemplateColorInfo.BackgroundColor;
                    dataRow[AuditValidationResult] = isValid.ToString();
                }
                // From here on, report texts are copied the same way for both kinds of sequence.
                dataRow[LightControlled] = t.LightsTypeReportText;
                dataRow[ColorTemperature] = t.ColorTemperatureReportText;
                dataRow[OccupancyHeader] = t.OccVacReportHeaderText;
                dataRow[Occupancy] = t.OccVacReportText;
                dataRow[Timeclock] = t.TimeclockReportText;
                dataRow[Daylighting] = t.DaylightReportText;
                dataRow[ManualWallControlforlight] = t.ManualWallControlForLightReportText;
                dataRow[ManualWallControlforShades] = t.ManualWallControlForShadesReportText;
                dataRow[ManualRemoteControlforlight] = t.ManualRemoteControlForLightReportText;
                dataRow[ManualRemoteControlforShades] = t.ManualRemoteControlForShadesReportText;
                dataRow[ManualTouchScreenControlforlight] = t.ManualTouchScreenControlForLightReportText;
                dataRow[ManualTouchScreenControlforShades] = t.ManualTouchScreenControlForShadesReportText;
                dataRow[Shades] = t.ShadeReportText;
                dataRow[ManualShades] = t.ManualShadeReportText;
                dataRow[DraperyShades] = t.DraperyShadeReportText;
                dataRow[Hyperion] = t.HyperionReportText;
                dataRow[NLO] = t.NLOTemplateReportText;
                dataRow[WeatherAwareNLO] = t.WeatherAwareNloReportText;
                // Notes appear as custom text in the row and also decide the audit result above.
                dataRow[CustomText] = t.Notes;
                dataRow[AdditionalControls] = t.AdditionalControlsReportText;
                dataRow[Quantum] = t.QuantumReportText;
                dataRow[GuestPresenceDetection] = t.GuestPresenceDetectionReportText;
                dataRow[ManualTemperatureControls] = t.ManualTemperatureControlsReportText;
                // Holds the object itself, not text, matching the column's type.
                dataRow[DeviceControlledAreas] = remoteDevices;
                returnDataTable.Rows.Add(dataRow);
            }
        }

        /// <summary>
        /// Recreates the table, so a second Execute starts empty; the order of the columns here
        /// sets their order in the output.
        /// </summary>
        private DataTable InitializeReturnDataTable()
        {
            returnDataTable = new DataTable();

            // The only bool column; AuditValidationResult is a string column even though it holds
            // a truth value.
            returnDataTable.Columns.Add(IsCustomSequence, typeof(bool));
            returnDataTable.Columns.Add(Name, typeof(string));
            returnDataTable.Columns.Add(Label, typeof(string));
            returnDataTable.Columns.Add(Color, typeof(string));
            returnDataTable.Columns.Add(AreaList, typeof(string));
            returnDataTable.Columns.Add(LightControlled, typeof(string));
            returnDataTable.Columns.Add(ManualWallControlforlight, typeof(string));
            returnDataTable.Columns.Add(ManualRemoteControlforlight, typeof(string));
            returnDataTable.Columns.Add(ManualTouchScreenControlforlight, typeof(string));
            returnDataTable.Columns.Add(OccupancyHeader, typeof(string));
            returnDataTable.Columns.Add(Occupancy, typeof(string));
            returnDataTable.Columns.Add(Timeclock, typeof(string));
            returnDataTable.Columns.Add(Daylighting, typeof(string));
            returnDataTable.Columns.Add(Shades, typeof(string));
            returnDataTable.Columns.Add(Hyperion, typeof(string));
            returnDataTable.Columns.Add(NLO, typeof(string));
            returnDataTable.Columns.Add(WeatherAwareNLO, typeof(string));
            returnDataTable.Columns.Add(ManualWallControlforShades, typeof(string));
            returnDataTable.Columns.Add(ManualRemoteControlforShades, typeof(string));
            returnDataTable.Columns.Add(ManualTouchScreenControlforShades, typeof(string));
            returnDataTable.Columns.Add(AdditionalControls, typeof(string));
            returnDataTable.Columns.Add(Quantum, typeof(string));
            returnDataTable.Columns.Add(GuestPresenceDetection, typeof(string));
            returnDataTable.Columns.Add(CustomText, typeof(string));
            returnDataTable.Columns.Add(AuditValidationResult, typeof(string));
            returnDataTable.Columns.Add(ManualTemperatureControls, typeof(string));
            returnDataTable.Columns.Add(ColorTemperature, typeof(string));
            returnDataTable.Columns.Add(ManualShades, typeof(string));
            returnDataTable.Columns.Add(DraperyShades, typeof(string));
            // Object column carrying the AreaTemplateRemoteDevices instance built per row.
            returnDataTable.Columns.Add(DeviceControlledAreas, typeof(AreaTemplateRemoteDevices));
            return returnDataTable;
        }

        /// <summary>
        /// The scene table has only name, label, color and the list of scene groups.
        /// </summary>
        private void InitializeAreaSceneDataTable()
        {
            areaSceneDataTable = new DataTable();
            areaSceneDataTable.Columns.Add(Name, typeof(string));
            areaSceneDataTable.Columns.Add(Label, typeof(string));
            areaSceneDataTable.Columns.Add(Color, typeof(string));
            areaSceneDataTable.Columns.Add(AreaScenes, typeof(List<AreaSceneGroup>));
        }

        private void GenerateAreaSceneReport()
        {
            // When this preference is false, the scene table is returned with its columns but no
            // rows.
            bool shouldExecute = Convert.ToBoolean(PreferenceManager.Instance.GetPreferenceValue(sequenceOfOperationsPreferenceGroup, showAreaScenes, PreferenceTypes.Operational));
            if (shouldExecute)
            {
               foreach (var item in areaTemplateList)
                 {
                    var t = item as AreaTemplate;
                    var areaSceneGroupList = AreaSceneGroup.GetAreaSceneGroups(t);
                    // Sequences without any scene group get no row, so this table can have fewer
                    // rows than the main one.
                    if (areaSceneGroupList.Count > 0)
                    { 
                        var dataRow = areaSceneDataTable.NewRow();
                        if (!t.IsTemplate)
                        {
                            var area = t.BelridorParent as Area;
                            // Same naming as the main table; Label and Color stay DBNull for
                            // custom sequences.
                            dataRow[Name] = CUSTOM_SEQUENCE + area.DisplayName;
                        }
                        else
                        {
                            dataRow[Name] = t.Name;
                            dataRow[Label] = t.Label;
                            dataRow[Color] = t.TemplateColorInfo.BackgroundColor;
                        }
                        // The list object is stored as is in the object column.
                        dataRow[AreaScenes] = areaSceneGroupList;
                        areaSceneDataTable.Rows.Add(dataRow);
                    }
                }
            }
        }

        /// <summary>
        /// Public entry point that rebuilds and fills the scene table. Like Execute, it reads
        /// areaTemplateList, so ExecuteDataset must have set that list first.
        /// </summary>
        public DataTable GetAreaSceneDataTable()
        {
            InitializeAreaSceneDataTable();
            GenerateAreaSceneReport();
            return areaSceneDataTable;
        }
        #endregion
    }
}
