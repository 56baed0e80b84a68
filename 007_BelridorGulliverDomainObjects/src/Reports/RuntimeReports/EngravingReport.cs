/*
 * Builds the per-station engraving sheet as a DataTable. Execute reads the filter flag, creates
 * the table, and fills it one of two ways, chosen by the global RobotEngravingConsolidation
 * preference. Either it writes one row per control station in every leaf area, with the area name,
 * or one row per group of identical stations from ConsolidatedEngravingReport, with the list of
 * their paths. Both ways drop stations that IsDeviceExcluded rejects and pass the rest to
 * AddCollectionRow, which fills the shared columns. CalculateFontType and
 * CalculateFaceplateModelNumber supply two of those columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using ColorFinish = Belridor.Gulliver.InfoObjects.ModelInfo.ColorFinish;
using Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    /// <summary>
    /// Exposes report info for
    /// engraved devices and locations
    /// for a project
    /// </summary>
    internal class EngravingReport : DomainObjectReportBase
    {
        /// <summary>
        /// Holds the leaf areas for the non-consolidated path; it is replaced with a fresh list on
        /// each run.
        /// </summary>
        private List<Area> areaList = new List<Area>();
        private DataTable returnDataTable;
        /// <summary>
        /// Set by ParseParameters from the IsReportFiltered parameter; it stays false when that
        /// parameter is absent or has no value.
        /// </summary>
        private bool isFiltered;

        /// <summary>
        /// These column names are shared by InitializeReturnDataTable and the row writers; the
        /// DataRow indexer throws for a name the table lacks.
        /// </summary>
        private const string areaNameColumnName = "AreaName";
        private const string deviceLocationColumnName = "DeviceLocation";
        private const string boxNumberColumnName = "BoxNumber";
        private const string backBoxSizeColumnName = "BackBoxSize";
        private const string controlStationIDColumnName = "ControlStationID";
        private const string colorColumnName = "Color";
        private const string alignmentColumnName = "Alignment";
        private const string fontTypeColumnName = "FontType";
        private const string fontSizeColumnName = "FontSize";
        private const string faceplateSystemInfoName = "FaceplateSystemInfo";
        private const string belridorModelNumberName = "BelridorModelNumber";
        private const string faceplateEngravingAlignmentColumnName = "FaceplateEngravingAlignment";
        private const string faceplateEngravingFontTypeColumnName = "FaceplateEngravingFontType";
        private const string faceplateEngravingFontSizeColumnName = "FaceplateEngravingFontSize";
        /// <summary>
        /// Holds a List&lt;string&gt; of station paths and is filled only on consolidated rows.
        /// </summary>
        private const string identicalDevicePathList = "IdenticalDevicePathList";
        private const string isStandard = "IsStandard";

        /// <summary>
        /// Produce the requested report
        /// </summary>
        /// <param name="reportTemplate">The details about which configuration of which report to produce</param>
        /// <returns>A populated results table</returns>
        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            // Parameters are parsed before the table is built and filled, so any flag they set is
            // already in place when rows are written.
            ParseParameters(reportTemplate);
            returnDataTable = InitializeReturnDataTable(reportTemplate);
            GetEngravingReport(reportTemplate);
            return returnDataTable;
        }

        /// <summary>
        /// Parse report parameters
        /// </summary>
        /// <param name="reportTemplate">report template</param>
        protected override void ParseParameters(ReportTemplate reportTemplate)
        {
            // Loop through all the report parameters looking for the filter flag.
            foreach (ReportTemplateParameterValue parameter in reportTemplate.GetReportTemplateParameterValues())
            {
                // A parameter counts only when its type is ControlStationsWithoutEngravingFilter and a value has been
                // set; when several match, the last one wins. Convert.ToBoolean accepts only true
                // or false text, ignoring case, and throws FormatException for anything else.
                if (parameter.ReportFunctionParameterInfo.ParameterType == ReportFunctionParameterType.ControlStationsWithoutEngravingFilter && parameter.HasValueBeenSet())
                {
                    isFiltered = Convert.ToBoolean(parameter.GetValueAsString());
                }
            }
        }

        /// <summary>
        /// Gets the engraving report.
        /// </summary>
        /// <param name="reportTemplate">report template</param>
        private void GetEngravingReport(ReportTemplate reportTemplate)
        {
            // The preference value is unboxed directly, so it must be stored as a bool. The two
            // branches below are exclusive because both test this same value.
            bool robotEngravingConsolidationPreferenceValue = (bool)Singleton<PreferenceManager>.Instance.GetPreference(
                PreferenceInfoType.RobotEngravingConsolidation, PreferenceTypes.Global).PreferenceValue;

            if (!robotEngravingConsolidationPreferenceValue)
            {
                areaList.Clear();
                // Covers every leaf area under RootArea; rows are written area by area, in station
                // order within each area.
                areaList = RootArea.GetAllLeafAreas(false);

                foreach (Area area in areaList)
                {
                    foreach (var controlStation in area.GetControlStations())
                    {
                        CreateNonConsolidatedEngarvingRow(reportTemplate, controlStation, area);
                    }
                }
            }

            // Robot engraving
            if (robotEngravingConsolidationPreferenceValue)
            {
                // Each inner list is treated as one group and produces at most one row, in the
                // order the lists are returned.
                List<List<ControlStation>> identicalControlStationlist = ConsolidatedEngravingReport.GetOrderedIdenticalAndNonIdenticalControlStationList();

                foreach (var controlStationlist in identicalControlStationlist)
                {
                    CreateConsolidatedEngarvingRow(reportTemplate, controlStationlist);
                }
            }
        }

        /// <summary>
        /// Create non-consolidde new record to add to the report's Engraving Device Datatable
        /// </summary>
        /// <param name="reportTemplate">The ReportTemplate to be supplied to the collection</param>
        /// <param name="controlStation">The device that this datarow represents</param>
        /// <param name="area">area to which control station belongs</param>
        private void CreateNonConsolidatedEngarvingRow(ReportTemplate reportTemplate, ControlStation controlStation, Area area)
        {
            // An excluded station gets no row at all.
            if (IsDeviceExcluded(controlStation))
            {
                return;
            }
           
            DataRow collectionRow = returnDataTable.NewRow();
            // Only non-consolidated rows carry an area name; identicalDevicePathList stays null on
            // them.
            collectionRow[areaNameColumnName] = area.ReportName;

            AddCollectionRow(reportTemplate, collectionRow, controlStation);
        }

        /// <summary>
        /// Create Consolidded new record to add to the report's Engraving Device Datatable
        /// </summary>
        /// <param name="reportTemplate">The ReportTemplate to be supplied to the collection</param>
        /// <param name="controlStationList">List of Control Stations that make up this data item</param>
        private void CreateConsolidatedEngarvingRow(ReportTemplate reportTemplate, List<ControlStation> controlStationList)
        {
            // Excluded members are dropped from the group first, and no row is written if all of
            // them are excluded. Otherwise the first remaining station supplies every value except
            // the path list: for a group A, B, C with B excluded, the row uses A's settings and
            // lists the paths of A and C.
            List<ControlStation> csList = new List<ControlStation>();
            foreach (ControlStation controlStation in controlStationList)
            {
                if (!IsDeviceExcluded(controlStation))
                {
                    csList.Add(controlStation);
                }
            }

            if (csList.Count > 0)
            {
                DataRow collectionRow = returnDataTable.NewRow();
                // store full paths for identicalControlStations sequentially in this column.
                collectionRow[identicalDevicePathList] = csList.Select(x => x.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator).ToList();

                AddCollectionRow(reportTemplate, collectionRow, csList[0]);
            }
        }

        /// <summary>
        /// Returns true when a station must be left off the sheet, by three checks in order: the
        /// station is not supported in the engraving report, nothing on it is ordered for
        /// engraving, or one of its devices is of an excluded kind.
        /// </summary>
        private bool IsDeviceExcluded(ControlStation controlStation)
        {
            if (!controlStation.IsSupportedInEngravingReport)
            {
                return true;
            }

            // A device counts as ordered only when its ordered flag is true and it is either
            // initialised for ordering or already engraved; a null flag counts as not ordered. The
            // station is excluded when its faceplate is not ordered and no device counts.
            if (!(controlStation.IsFaceplateOrderedForEngraving) && controlStation.ObservableControlStationDevices.Count(
                p => (p.IsDeviceOrderedForEngravingInitialized || p.IsEngraved) && (p.IsDeviceOrderedForEngraving != null && p.IsDeviceOrderedForEngraving.Value)) == 0)
            {
                return true;
            }

            // A single matching device excludes the whole station. It matches when it supports
            // engraving, has device info, is neither 4-button engravable nor a custom QS keypad,
            // and is IsStandardPico, IsPhantomKeypad, GrafikTControlModule or IsHomeownerKeypad.
            if (controlStation.ObservableControlStationDevices.Any(p => p.IsEngravingSupported
                && p.ModelInfo.ControlStationDeviceInfo != null && (!p.ModelInfo.Is4ButtonEngravable && !p.IsCustomQSKeypad && (p.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsStandardPico()
                || p.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsPhantomKeypad()
                || p.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikTControlModule
                || p.IsHomeownerKeypad))))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// AddCollectionRow to the report's datatable
        /// </summary>
        /// <param name="reportTemplate">The ReportTemplate to be supplied to the collection</param>
        /// <param name="collectionRow">data row to be added to report's datatable</param>
        /// <param name="controlStation">ControlStation from where information to be fetched</param>
        private void AddCollectionRow(ReportTemplate reportTemplate, DataRow collectionRow, ControlStation controlStation)
        {
            // Fills the columns shared by both row kinds from one station and then adds the row.
            // Callers must set their own column first, because the row is added to the table at
            // the end.
            ProductType currentProductType = GulliverConfiguration.Instance.ProductType;

            collectionRow[deviceLocationColumnName] = controlStation.Name;
            collectionRow[boxNumberColumnName] = controlStation.BoxNumber;

            // Back box size is the device count when any device's first family category is
            // FamilyType.GrafikT, or when a device is IsPalladiomInternationalKeypad under
            // IsQuantumResiOrRadioRa3; such a station with three devices gets 3. Every other
            // station uses its BoxSize.
            if (controlStation.GetControlStationDevices().Any(device => (device.ModelInfo.FamilyCategoryInfoList.Count > 0 && device.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.GrafikT)
               || (device.ModelInfo.IsPalladiomInternationalKeypad() && currentProductType.IsQuantumResiOrRadioRa3())))
            {
                collectionRow[backBoxSizeColumnName] = controlStation.GetControlStationDevices().Count;
            }
            else
            {
                collectionRow[backBoxSizeColumnName] = controlStation.BoxSize;
            }

            // The standard flag comes from the report function, not from the station, so every row
            // in one run gets the same value.
            collectionRow[isStandard] = reportTemplate.ReportFunction.FunctionType == ReportFunctionType.EngravingStandard;
            collectionRow[colorColumnName] = controlStation.ColorInfo;

            // Font size starts from the station style and is replaced by the size of the first
            // qualifying button. That is the first button, on the first device that has buttons,
            // whose first engraving member has position info with allowed sizes. If the member's
            // size is not allowed, its default is used: size 10 with allowed sizes 8 and 12 gives
            // the default. Only that first device is checked; if none of its buttons qualify, the
            // station size stays.
            int fontSize = controlStation.EngravingStyle.FontSize;
            ControlStationDevice csd = controlStation.ObservableControlStationDevices.FirstOrDefault(csDevice => csDevice.ObservableButtons.Count > 0);
            if (csd != null)
            {
                KeypadButton button = csd.ObservableButtons.FirstOrDefault(buttonTemp => buttonTemp.EngravingMembers.Count > 0 &&
                                            buttonTemp.EngravingMembers[0].PositionInfo != null && buttonTemp.EngravingMembers[0].PositionInfo.AllowableFontSizeList.Count > 0);

                if (button != null)
                {
                    fontSize = button.EngravingMembers[0].EngravingStyle.FontSize;
                    if (!button.EngravingMembers[0].PositionInfo.AllowableFontSizeList.Contains(fontSize))
                    {
                        fontSize = button.EngravingMembers[0].DefaultFontSize;
                    }
                }
            }

            collectionRow[fontSizeColumnName] = fontSize;
            collectionRow[fontTypeColumnName] = CalculateFontType(controlStation);
            collectionRow[alignmentColumnName] = controlStation.EngravingStyle.FontAlignment;
            collectionRow[faceplateSystemInfoName] = controlStation.FaceplateSystemInfo;

            // For a custom colour finish, the faceplate system from the colour group replaces the
            // value set just above.
            if (FullBelridorModelNumber.GetColorFinish(controlStation) == ColorFinish.Custom)
            {
                collectionRow[faceplateSystemInfoName] = controlStation.FaceplateSystemInfoFromColorGroup;
            }

            collectionRow[belridorModelNumberName] = CalculateFaceplateModelNumber(controlStation);
            collectionRow[controlStationIDColumnName] = controlStation.Id;

            // Hybrid keypads copy the button engraving values just written into the faceplate
            // engraving columns; other stations take them from the separate faceplate engraving
            // style.
            if (controlStation.ObservableControlStationDevices.Any(device => device.IsGrafikTHybridKeypad))
            {
                collectionRow[faceplateEngravingAlignmentColumnName] = collectionRow[alignmentColumnName];
                collectionRow[faceplateEngravingFontSizeColumnName] = collectionRow[fontSizeColumnName];
                collectionRow[faceplateEngravingFontTypeColumnName] = collectionRow[fontTypeColumnName];
            }
            else
            {
                collectionRow[faceplateEngravingAlignmentColumnName] = controlStation.FaceplateEngravingStyle.FontAlignment;
                collectionRow[faceplateEngravingFontSizeColumnName] = controlStation.FaceplateEngravingStyle.FontSize;
                collectionRow[faceplateEngravingFontTypeColumnName] = controlStation.FaceplateEngravingStyle.FontType;
            }

            returnDataTable.Rows.Add(collectionRow);
        }

        /// <summary>
        /// Returns the station model number, or an empty string for the three custom faceplate
        /// systems when the product type passes IsQuantumOrStandAloneOrMyRoomProduct. A null
        /// faceplate system keeps the model number.
        /// </summary>
        private string CalculateFaceplateModelNumber(ControlStation controlStation)
        {
            string modelNumber = controlStation.BelridorModelNumber;

            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && controlStation.FaceplateSystemInfo != null)
            {
                if (controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.CustomQuantumMulti ||
                    controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.CustomQuantumRectangular ||
                    controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.CustomQuantumRound)
                {
                    modelNumber = string.Empty;
                }
            }

            return modelNumber;
        }

        /// <summary>
        /// Calculates the font type
        /// </summary>
        /// <param name="controlStation">control station</param>
        /// <returns>engraving font</returns>
        private EngravingFont CalculateFontType(ControlStation controlStation)
        {
            // Starts from the station's button engraving font, which one of the two branches below
            // may replace.
            EngravingFont fontType = controlStation.EngravingStyle.FontType;

            // For External Hybrid Keypads, the face plate engraving font is based on whether 
            // the engraving is below buttons or not.
            var firstControlStationDevice = controlStation.ObservableControlStationDevices.FirstOrDefault();
            // Only the first device's first family category is checked; a device with an empty
            // category list goes to the else branch.
            if (firstControlStationDevice != null && firstControlStationDevice.ModelInfo.FamilyCategoryInfoList.Count > 0 &&
                firstControlStationDevice.ModelInfo.FamilyCategoryInfoList[0].FamilyType.IsFaceplateEngravingBelowButtonSupported())
            {
                fontType = controlStation.FaceplateEngravingStyle.FontType;
            }
            else
            {
                // Otherwise the font becomes the first allowed font of the first qualifying
                // button's position, not the font stored on that member. A station whose style
                // names another font still reports the position's first allowed font; if no device
                // or button qualifies, the station style's font stays.
                ControlStationDevice controlStationFirstDevice = controlStation.ObservableControlStationDevices.FirstOrDefault(
                                                                device => device.ObservableButtons.Count > 0 && device.IsEngravingSupported);
                if (controlStationFirstDevice != null)
                {
                    KeypadButton keypadButton = controlStationFirstDevice.ObservableButtons.FirstOrDefault(button => button.EngravingMembers.Count > 0
                                                    && button.EngravingMembers[0].PositionInfo != null && button.EngravingMembers[0].PositionInfo.AllowableFontSizeList.Count > 0);

                    if (keypadButton != null)
                    {
                        fontType = keypadButton.EngravingMembers[0].PositionInfo.AllowableFontsList[0];
                    }
                }
            }

            return fontType;
        }

        /// <summary>
        /// Initializes the DataTable
        /// </summary>
        /// <param name="reportTemplate">report template</param>
        /// <returns>DataTable</returns>
        private DataTable InitializeReturnDataTable(ReportTemplate reportTemplate)
        {
            // Columns hold the domain types directly, so rows carry ColorInfo,
            // FaceplateSystemInfo, EngravingFont and EngravingJustifications objects and a
            // List<string>, not text; the sizes and the station ID are uint columns.
            return new DataTable()
            {
                Columns = {
                    { identicalDevicePathList, typeof(List<string>) },
                    { areaNameColumnName, typeof(string) },
                    { deviceLocationColumnName, typeof(string) },
                    { boxNumberColumnName, typeof(string) },
                    { backBoxSizeColumnName, typeof(uint) },
                    { controlStationIDColumnName, typeof(uint) },
                    { colorColumnName, typeof(ColorInfo) },
                    { alignmentColumnName, typeof(EngravingJustifications) },
                    { fontSizeColumnName, typeof(uint) },
                    { fontTypeColumnName, typeof(EngravingFont) },
                    { faceplateSystemInfoName, typeof(FaceplateSystemInfo) },
                    { belridorModelNumberName, typeof(string) },
                    { faceplateEngravingAlignmentColumnName, typeof(EngravingJustifications) },
                    { faceplateEngravingFontSizeColumnName, typeof(uint) },
                    { faceplateEngravingFontTypeColumnName, typeof(EngravingFont) },
                    { isStandard, typeof(bool) }
                }
            };
        }
    }
}
