/*
 * Produces the data table behind the shade schedule report, with one row per shade zone or one row
 * per shade group depending on the chosen view. Execute reads the view option from the report
 * template, adds a fixed set of named columns, then walks every templated and non-templated area
 * and fills one row per item. Column names are shared string constants, so the setup and fill code
 * must use the same keys. The per-shade view takes its details from the zone's switch leg and
 * first fixture. The group view reads them from the group itself and writes a localized mixed
 * marker wherever a group value is null, None or flagged as mixed.
 */
using System.Data;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.Services;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;

/// <summary>
/// Report that builds its DataTable from the live project model rather than from stored data;
/// Execute is the only entry point and runs the steps in a fixed order.
/// </summary>
internal class ShadeScheduleReport : DomainObjectReportBase
{
    /// <summary>
    /// Chosen view, set by ParseParameters; if no matching parameter is set it keeps the enum's
    /// default value, and GetShadeScheduleReport shows every non-controllable-output value as the
    /// group view.
    /// </summary>
    private PreferenceEnumerations.ShadeScheduleReportViewOptions viewOption;
    /// <summary>
    /// Localized marker text for values that differ within a group, looked up once per report
    /// instance in the report culture.
    /// </summary>
    private readonly string mixedType = VisualIdManager.GetManager().GetString(I18NStringKey.RISK_MIXED_INPUT_TYPE_KEY, ReportUtilities.ReportCultureInfo);
    //Constant for Column name
    private const string areaIdColumnName = "AreaID";
    private const string areaNameColumnName = "AreaName";
    /// <summary>
    /// Despite its name, this constant is the column that receives the area's full path without the
    /// root area, not a name stripped of a count.
    /// </summary>
    private const string areaNameWithoutMultiplierCount = "AreaNameWithoutMultiplierCount";
    private const string areaMultiplierCountColumnName = "AreaMultiplierCount";
    private const string shadeGroupColumnName = "ShadeGroup";
    private const string shadeGroupNameColumnName = "ShadeGroupName";
    private const string shadeNameColumnName = "ShadeName"; 
    private const string shadeTypeColumnName = "ShadeType";
    private const string fabricSelectionColumnName = "FabricSelection";
    private const string shadeQuantityColumnName ="ShadeQuantity";
    private const string windowHeightColumnName = "WindowHeight";
    private const string windowWidthColumnName = "WindowWidth";
    private const string driveTypeColumnName = "DriveType";
    private const string mountTypeColumnName = "MountType";
    private const string windowCountColumnName = "WindowCount";
    private const string sideChannelColumnName = "SideChannels";
    private const string topTreatmentColumnName = "TopTreatment";
    private const string otherShadeDetailsColumnName = "OtherShadeDetails";
    private const string communicationTypeColumnName = "CommunicationType";
    private const string powerSupplyDeviceColumnName = "PowerSupplyDevice";
    private const string powerSupplyColumnName = "PowerSupply";
    private const string OperatorSideColumnName = "OperatorSide";
    private const string shadePowerTypeColumnName = "ShadePowerType";
    private const string shadeTemplateColumnName = "ShadeTemplate";
    private const string shadeWidth1ColumnName = "ShadeWidth1";
    private const string shadeWidth2ColumnName = "ShadeWidth2";
    private const string shadeWidth3ColumnName = "ShadeWidth3";
    private const string shadeWidth4ColumnName = "ShadeWidth4";
    private const string shadeWidth5ColumnName = "ShadeWidth5";
    private const string shadeWidth6ColumnName = "ShadeWidth6";
    private const string NotesColumnName = "Notes";
    private const string fabricDescriptionColumnName = "FabricDescription";
    /// <summary>
    /// The constants from here on have no ColumnName suffix but are used the same way, as column
    /// keys in both InitializeReturnDataTable and the row fill code.
    /// </summary>
    private const string technology = "Technology";
    private const string shadeOperator = "Operator";
    private const string fabricModelNumber = "FabricModel";
    private const string fabricDescription = "FabricDescriptionWithoutModel";
    private const string drawSide = "DrawSide";
    private const string closureType = "ClosureType";
    private const string fullness = "Fullness";

    /// <summary>
    /// Builds the full report table for the given template.
    /// </summary>
    internal override DataTable Execute(ReportTemplate reportTemplate)
    {
        var returnDataTable = new DataTable();
        // Parameters must be parsed first, because the row fill below branches on viewOption.
        this.ParseParameters(reportTemplate);
        // Columns must exist before rows are filled, since assigning a DataRow by an unknown
        // column name throws.
        InitializeReturnDataTable(returnDataTable, reportTemplate);
        GetShadeScheduleReport(returnDataTable);
        return returnDataTable;
    }

    /// <summary>
    /// Parses the shade schedule view parameter.
    /// </summary>
    /// <param name="reportTemplate">Report template from which the parameters need to be extracted</param>
    protected override void ParseParameters(ReportTemplate reportTemplate)
    {
        // Every parameter is scanned, so if several view parameters are set, the last one in the
        // list wins.
        foreach (ReportTemplateParameterValue parameterValue in reportTemplate.GetReportTemplateParameterValues())
        {
            if (parameterValue.ReportFunctionParameterInfo.ParameterType == ReportFunctionParameterType.ShadeScheduleReportViewOption && parameterValue.HasValueBeenSet())
            {
                // Enum.Parse throws if the stored string names no member of the view enum, which
                // stops the report.
                this.viewOption = (PreferenceEnumerations.ShadeScheduleReportViewOptions)(Enum.Parse(typeof(PreferenceEnumerations.ShadeScheduleReportViewOptions), parameterValue.GetValueAsString()));
            }
        }
    }

    /// <summary>
    /// Fills returnDataTable with one row per shade zone that belongs to a group (controllable
    /// output view) or one row per shade group (any other view). Columns a view does not write stay
    /// DBNull in its rows.
    /// </summary>
    private void GetShadeScheduleReport(DataTable returnDataTable)
    {
        // This local copy of the mixed marker, not the field, is what the group branch below
        // writes.
        string mixedType = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.RISK_MIXED_INPUT_TYPE_KEY, ReportUtilities.ReportCultureInfo);
        if (this.viewOption == PreferenceEnumerations.ShadeScheduleReportViewOptions.ControllableOutputView)
        {
            // Read once before the loops; it decides whether the Notes column gets validation
            // message ids or stays empty.
            bool isShadeDrawingSupported = Project.Fetch().IsShadeDrawingModeSupported;
            foreach (Area area in RootArea.GetAllTemplatesAndNonTemplatedAreas())
            {
                foreach (Zone zone in area.GetZones())
                {
                    // Only shade zones produce rows; other zone kinds in the same area are
                    // skipped.
                    if (zone is ShadeZone)
                    {
                        ShadeZone shadeZone = zone as ShadeZone;
#pragma warning disable CS8602 // Dereference of a possibly null reference.
                        // Shade zones not assigned to a group are left out of the report entirely.
                        if (shadeZone.ShadeGroupAssignedTo != null)
                        {
                            ShadeSwitchLeg shadeSwitchLeg = shadeZone.AssociatedShadeSwitchLeg;
                            DataRow returnDataRow = returnDataTable.NewRow();
                            returnDataRow[areaIdColumnName] = area.Id;
                            returnDataRow[areaNameColumnName] = area.ReportName;
                            returnDataRow[areaNameWithoutMultiplierCount] = area.Path.FullPathWithoutRootArea;
                            returnDataRow[areaMultiplierCountColumnName] = area.MultiplierCount;
                            // Group number and name are repeated on each shade row so shades can
                            // be sorted or grouped by their group downstream.
                            returnDataRow[shadeGroupColumnName] = shadeZone.ShadeGroupAssignedTo.ShadeGroupNumber;
                            returnDataRow[shadeGroupNameColumnName] = shadeZone.ShadeGroupAssignedTo.DisplayName;
                            returnDataRow[shadeNameColumnName] = shadeZone.DisplayName;
                            returnDataRow[shadeTypeColumnName] = BelridorEnum.GetValueString(shadeZone.ShadeGroupAssignedTo.ShadeType, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo); 
                            // Quantity is only meaningful for group rows, so single shades get an
                            // empty string.
                            returnDataRow[shadeQuantityColumnName] = string.Empty;
                            // Fabric and technology come from the first fixture of the zone's
                            // first assigned switch leg; First() throws if no leg is assigned, and
                            // the cast throws if that fixture is not a ShadeFixture.
                            var fixture1 = (ShadeFixture)shadeZone.GetAssignedSwitchLegs().First().ChildFixtureAssignments[0].AssignedFixture;
                            returnDataRow[fabricSelectionColumnName] = BelridorEnum.GetValueString(fixture1.Fabric, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);
                            returnDataRow[fabricDescriptionColumnName] = fixture1.FabricInfo.FabricDescription;
                            returnDataRow[technology] = BelridorEnum.GetValueString(fixture1.ShadeGroupType, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);
                            returnDataRow[fabricModelNumber] = fixture1.FabricModelNumber;
                            returnDataRow[fabricDescription] = fixture1.FabricInfo.FabricDescriptionWithoutModelNumber;
                            // An operator of None is shown as the localized N/A text instead of
                            // the enum's display name.
                            if (shadeSwitchLeg.ShadeOperator == Gulliver.InfoObjects.ModelInfo.ShadeOperatorType.None)
                            {
                                returnDataRow[shadeOperator] = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NA_TEXT_KEY);
                            }
                            else
                            {
                                returnDataRow[shadeOperator] = BelridorEnum.GetValueString(shadeSwitchLeg.ShadeOperator, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);
                            }
                            // A closure type of None becomes an empty cell, while draw side NA and
                            // fullness None below become the N/A text instead.
                            returnDataRow[closureType] = fixture1.ClosureType != Gulliver.InfoObjects.ModelInfo.ShadeClosureType.None ? BelridorEnum.GetValueString(fixture1.ClosureType, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo) : string.Empty;
                            returnDataRow[drawSide] = fixture1.DrawSide != Gulliver.InfoObjects.ModelInfo.ShadeDrawSide.NA ? BelridorEnum.GetValueString(fixture1.DrawSide, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo) : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NA_TEXT_KEY);
                            returnDataRow[fullness] = shadeSwitchLeg.Fullness != Gulliver.InfoObjects.ModelInfo.ShadeFullness.None ? BelridorEnum.GetValueString(shadeSwitchLeg.Fullness, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo) : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NA_TEXT_KEY);
                            // This line holds two assignments: communication type from the fixture
                            // and window height from the switch leg, the height written as text
                            // via ToString.
                            returnDataRow[communicationTypeColumnName] = BelridorEnum.GetValueString(fixture1.ShadeCommunicationType, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);                            returnDataRow[windowHeightColumnName] = shadeSwitchLeg.WindowHeight.ToString();
                            returnDataRow[windowWidthColumnName] = fixture1.WindowWidth.ToString();
                            returnDataRow[topTreatmentColumnName] = BelridorEnum.GetValueString(shadeSwitchLeg.TopTreatment, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);
                            returnDataRow[sideChannelColumnName] = BelridorEnum.GetValueString(shadeSwitchLeg.SideChannels, TextFlavor.NoFlavor, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);
                            returnDataRow[windowCountColumnName] = shadeSwitchLeg.WindowCount.ToString();
                            // Mount type and other details are written with plain ToString, not
                            // through the localized enum lookup used for the other fields.
                            returnDataRow[mountTypeColumnName] = shadeSwitchLeg.MountType.ToString();
                            returnDataRow[otherShadeDetailsColumnName] = shadeSwitchLeg.OtherShadeDetails.ToString();
                            // The power supply is found through the parent device of the
                            // controller that owns the first switch leg; that device's power
                            // supply output assignment may be null.
                            PowerSupplyOutput port = ((DomainDeviceBase)shadeZone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.BelridorParent).PowerSupplyOutputAssignedTo;
                            // With a port, the cell shows its parent device's path without the
                            // root area; without one, it shows a localized prompt text instead of
                            // a device.
                            if (port != null)
                            {
                                returnDataRow[powerSupplyDeviceColumnName] = ((DomainDeviceBase)port.BelridorParent).DisplayPathWithoutRootArea;
                            }
                            else
                            {
                                returnDataRow[powerSupplyDeviceColumnName] = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ASSIGN_POWER_SUPPLY_DEVICE_TO_NUM_AREA_KEY, ReportUtilities.ReportCultureInfo);
                            }
                            returnDataRow[shadePowerTypeColumnName] = BelridorEnum.GetValueString((fixture1).PowerType, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);
                            // Operator side NA is shown as the N/A text, matching how the operator
                            // and draw side cells treat their empty values.
                            if (shadeSwitchLeg.OperatorSideType == Gulliver.InfoObjects.ModelInfo.OperatorSideType.NA)
                            {
                                returnDataRow[OperatorSideColumnName] = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NA_TEXT_KEY);
                            }
                            else
                            {
                                returnDataRow[OperatorSideColumnName] = BelridorEnum.GetValueString(shadeSwitchLeg.OperatorSideType, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);
                            }
                            // Notes are filled only when the project supports shade drawing;
                            // otherwise every shade row gets an empty Notes cell.
                            if (isShadeDrawingSupported)
                            {
                                // Messages are looked up only when a validation result exists or
                                // the leg is marked NotValidated; a leg with no result in any
                                // other state gets an empty cell.
                                if (shadeSwitchLeg.ShadeValidationResult != null || shadeSwitchLeg.ShadeValidationState == ShadeValidationState.NotValidated)
                                {
                                    // An undrawn shade always gets the enter-inputs information
                                    // message, whatever its validation state.
                                    if (shadeSwitchLeg.IsShadeDrawn)
                                    {
                                        // Warning and Information states use the non-validated
                                        // message lookup keyed by a fixed localized text, while
                                        // other states use the stored result and state.
                                        if (shadeSwitchLeg.ShadeValidationState == ShadeValidationState.Warning)
                                        {
                                            // Message ids are joined with commas, so two ids give
                                            // a cell like "id1,id2" and an empty list gives an
                                            // empty string.
                                            returnDataRow[NotesColumnName] = string.Join<Guid>(",", Singleton<ShadeValidationNotesManager>.Instance.GetMessagesIdsForNonValidatedShades(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SHADE_WARNING_VSG_KEY)));
                                        }
                                        else if (shadeSwitchLeg.ShadeValidationState == ShadeValidationState.Information)
                                        {
                                            returnDataRow[NotesColumnName] = string.Join<Guid>(",", Singleton<ShadeValidationNotesManager>.Instance.GetMessagesIdsForNonValidatedShades(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.INFO_ENTER_RISK_INPUTS_KEY)));
                                        }
                                        else
                                        {
                                            returnDataRow[NotesColumnName] = string.Join<Guid>(",", Singleton<ShadeValidationNotesManager>.Instance.GetMessagesIds(shadeSwitchLeg.ShadeValidationResult, shadeSwitchLeg.ShadeValidationState));
                                        }
                                    }
                                    else
                                    {
                                        returnDataRow[NotesColumnName] = string.Join<Guid>(",", Singleton<ShadeValidationNotesManager>.Instance.GetMessagesIdsForNonValidatedShades(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.INFO_ENTER_RISK_INPUTS_KEY)));
                                    }
                                }
                                else
                                {
                                    returnDataRow[NotesColumnName] = string.Empty;
                                }
                            }
                            else
                            {
                                returnDataRow[NotesColumnName] = string.Empty;
                            }
                            // A user-defined fixture shows its own name; any other fixture shows
                            // the localized custom text.
                            if (fixture1.IsUserDefined)
                            {
                                returnDataRow[shadeTemplateColumnName] = fixture1.Name;
                            }
                            else
                            {
                                returnDataRow[shadeTemplateColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.CUSTOM_TEXT_KEY);
                            }
                            // Up to six per-window widths are spread over six columns; a missing
                            // entry or a width of 0 gives an empty cell. Example: widths [36, 0]
                            // give "36" in ShadeWidth1 and empty text in ShadeWidth2 through
                            // ShadeWidth6.
                            List<double> shadeWidths = shadeZone.AssociatedShadeSwitchLeg.WindowWidths;
                            returnDataRow[shadeWidth1ColumnName] = (shadeWidths.Count > 0 && shadeWidths[0] != 0) ? shadeWidths[0].ToString() : string.Empty;
                            returnDataRow[shadeWidth2ColumnName] = (shadeWidths.Count > 1 && shadeWidths[1] != 0) ? shadeWidths[1].ToString() : string.Empty;
                            returnDataRow[shadeWidth3ColumnName] = (shadeWidths.Count > 2 && shadeWidths[2] != 0) ? shadeWidths[2].ToString() : string.Empty;
                            returnDataRow[shadeWidth4ColumnName] = (shadeWidths.Count > 3 && shadeWidths[3] != 0) ? shadeWidths[3].ToString() : string.Empty;
                            returnDataRow[shadeWidth5ColumnName] = (shadeWidths.Count > 4 && shadeWidths[4] != 0) ? shadeWidths[4].ToString() : string.Empty;
                            returnDataRow[shadeWidth6ColumnName] = (shadeWidths.Count > 5 && shadeWidths[5] != 0) ? shadeWidths[5].ToString() : string.Empty;
                            returnDataTable.Rows.Add(returnDataRow);
                        }
#pragma warning restore CS8602 // Dereference of a possibly null reference.
                    }
                }
            }
        }
        else
        {
            // Group view: each ShadeGroup in each area gives one row, whether or not any of its
            // zones appear in the other view.
            foreach (Area area in RootArea.GetAllTemplatesAndNonTemplatedAreas())
            {
                foreach (ShadeGroup shadeGroup in area.GetShadeGroups())
                {
                    DataRow returnDataRow = returnDataTable.NewRow();
                    returnDataRow[areaIdColumnName] = area.Id;
                    returnDataRow[areaNameColumnName] = area.ReportName;
                    returnDataRow[areaNameWithoutMultiplierCount] = area.Path.FullPathWithoutRootArea;
                    returnDataRow[areaMultiplierCountColumnName] = area.MultiplierCount;
                    returnDataRow[shadeGroupColumnName] = shadeGroup.ShadeGroupNumber;
                    returnDataRow[shadeGroupNameColumnName] = shadeGroup.DisplayName;
                    // Per-shade fields such as shade name and fabric description are left empty on
                    // group rows.
                    returnDataRow[shadeNameColumnName] = string.Empty;
                    returnDataRow[shadeTypeColumnName] = BelridorEnum.GetValueString(shadeGroup.ShadeType, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);
                    returnDataRow[fabricSelectionColumnName] = BelridorEnum.GetValueString(shadeGroup.Fabric, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);
                    returnDataRow[fabricDescriptionColumnName] = string.Empty;
                    // Technology, fabric model and fabric description come from the group's first
                    // assigned fixture; the group must have at least one assigned fixture for
                    // these lookups.
                    returnDataRow[technology] = BelridorEnum.GetValueString((shadeGroup.AssignedFixture[0] as ShadeFixture).ShadeGroupType, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);
                    returnDataRow[fabricModelNumber] = (shadeGroup.AssignedFixture[0] as ShadeFixture).FabricModelNumber;
                    returnDataRow[fabricDescription] = (shadeGroup.AssignedFixture[0] as ShadeFixture).FabricInfo.FabricDescriptionWithoutModelNumber;
                    // The mixed check comes first, so a group with differing operators shows the
                    // mixed marker even if its own operator value is None.
                    if (shadeGroup.HasMixedShadeOperatorType())
                    {
                        returnDataRow[shadeOperator] = mixedType;
                    }
                    else if (shadeGroup.ShadeOperatorType == Gulliver.InfoObjects.ModelInfo.ShadeOperatorType.None)
                    {
                        returnDataRow[shadeOperator] = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NA_TEXT_KEY);
                    }
                    else
                    {
                        returnDataRow[shadeOperator] = BelridorEnum.GetValueString(shadeGroup.ShadeOperatorType, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);
                    }
                    // Draw side, fullness and closure type are per-shade details and are always
                    // blank for a group.
                    returnDataRow[drawSide] = string.Empty;
                    returnDataRow[fullness] = string.Empty;
                    returnDataRow[closureType] = string.Empty;
                    // The zone count is stored in a string column, so a group with three zones
                    // shows "3".
                    returnDataRow[shadeQuantityColumnName] = shadeGroup.GetAssignedZones().Count;

                    // A group communication type of None is shown as the mixed marker, not as N/A.
                    if (shadeGroup.ShadeCommunicationType == Gulliver.InfoObjects.ModelInfo.ShadeCommunicationType.None)
                    {
                        returnDataRow[communicationTypeColumnName] = mixedType;
                    }
                    else
                    {
                        returnDataRow[communicationTypeColumnName] = BelridorEnum.GetValueString(shadeGroup.ShadeCommunicationType, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);
                    }
                    // A null group window height or width means the mixed marker; otherwise the
                    // value is written as text.
                    returnDataRow[windowHeightColumnName] = shadeGroup.WindowHeight == null 
                        ? mixedType 
                        : shadeGroup.WindowHeight.ToString();
                    returnDataRow[windowWidthColumnName] = shadeGroup.WindowWidth == null
                        ? mixedType
                        : shadeGroup.WindowWidth.ToString();
                    // Width entries are nullable: null gives the mixed marker, 0 gives an empty
                    // cell, anything else its text. Entry 0 is read without a count check, so the
                    // list must hold at least one element here. Example: widths [30, null, 0] give
                    // "30", the mixed marker and an empty cell.
                    returnDataRow[shadeWidth1ColumnName] = shadeGroup.WindowWidths[0] == null
                        ? mixedType
                        : (shadeGroup.WindowWidths[0] == 0) ? string.Empty: shadeGroup.WindowWidths[0].ToString();
                    // Slots beyond the list's length are not written at all and stay DBNull,
                    // unlike the shade view, which writes empty strings.
                    if (shadeGroup.WindowWidths.Count > 1)
                    { 
                        returnDataRow[shadeWidth2ColumnName] =
                        shadeGroup.WindowWidths[1] == null
                        ? mixedType
                        : (shadeGroup.WindowWidths[1] == 0) ? string.Empty : shadeGroup.WindowWidths[1].ToString();
                    }
                    if (shadeGroup.WindowWidths.Count > 2)
                    {
                        returnDataRow[shadeWidth3ColumnName] =
                        shadeGroup.WindowWidths[2] == null
                        ? mixedType
                        : (shadeGroup.WindowWidths[2] == 0) ? string.Empty : shadeGroup.WindowWidths[2].ToString();
                    }
                    if (shadeGroup.WindowWidths.Count > 3)
                    {
                        returnDataRow[shadeWidth4ColumnName] =
                        shadeGroup.WindowWidths[3] == null
                        ? mixedType
                        : (shadeGroup.WindowWidths[3] == 0) ? string.Empty : shadeGroup.WindowWidths[3].ToString();
                    }
                    if (shadeGroup.WindowWidths.Count > 4)
                    {
                        returnDataRow[shadeWidth5ColumnName] =
                        shadeGroup.WindowWidths[4] == null
                        ? mixedType
                        : (shadeGroup.WindowWidths[4] == 0) ? string.Empty : shadeGroup.WindowWidths[4].ToString();
                    }
                    if (shadeGroup.WindowWidths.Count > 5)
                    {
                        returnDataRow[shadeWidth6ColumnName] =
                        shadeGroup.WindowWidths[5] == null
                        ? mixedType
                        : (shadeGroup.WindowWidths[5] == 0) ? string.Empty : shadeGroup.WindowWidths[5].ToString();
                    }
                    returnDataRow[topTreatmentColumnName] = BelridorEnum.GetValueString(shadeGroup.TopTreatment, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);
                    returnDataRow[sideChannelColumnName] = BelridorEnum.GetValueString(shadeGroup.SideChannels, TextFlavor.NoFlavor, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);
                    // Window count is per shade, so group rows leave it empty.
                    returnDataRow[windowCountColumnName] = string.Empty;
                    // Mount type and other details are already text on the group; null means the
                    // mixed marker.
                    returnDataRow[mountTypeColumnName] = shadeGroup.MountType != null ? shadeGroup.MountType : mixedType;
                    returnDataRow[otherShadeDetailsColumnName] = shadeGroup.OtherShadeDetails != null ? shadeGroup.OtherShadeDetails : mixedType;
                    // A power type of None is shown as the mixed marker.
                    if (shadeGroup.PowerType == Gulliver.InfoObjects.ModelInfo.PowerType.None)
                    {
                        returnDataRow[shadePowerTypeColumnName] = mixedType;
                    }
                    else
                    {
                        returnDataRow[shadePowerTypeColumnName] = BelridorEnum.GetValueString(shadeGroup.PowerType, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);
                    }
                    // Same template rule as the shade view, but taken from the group's first
                    // assigned fixture.
                    if ((shadeGroup.AssignedFixture[0] as ShadeFixture).IsUserDefined)
                    {
                        returnDataRow[shadeTemplateColumnName] = shadeGroup.AssignedFixture[0].Name;
                    }
                    else
                    {
                        returnDataRow[shadeTemplateColumnName] = VisualIdManager.GetManager().GetString(I18NStringKey.CUSTOM_TEXT_KEY);
                    }
                    // Group rows never set the Notes, power supply device or operator side cells,
                    // so those stay DBNull.
                    returnDataTable.Rows.Add(returnDataRow);
                }
            }
        }
    }

    /// <summary>
    /// Defines every column both views write to; names must match the constants used when filling
    /// rows.
    /// </summary>
    private void InitializeReturnDataTable(DataTable returnDataTable, ReportTemplate reportTemplate)
    {
        // Area id and multiplier count are stored as uint and the group number as ushort; DataRow
        // converts assigned values to these types and throws if a value cannot be converted.
        returnDataTable.Columns.Add(areaIdColumnName, typeof(uint));
        returnDataTable.Columns.Add(areaNameColumnName, typeof(string));
        returnDataTable.Columns.Add(areaNameWithoutMultiplierCount, typeof(string));
        returnDataTable.Columns.Add(areaMultiplierCountColumnName, typeof(uint));
        returnDataTable.Columns.Add(shadeGroupColumnName, typeof(ushort));
        returnDataTable.Columns.Add(shadeGroupNameColumnName, typeof(string));
        returnDataTable.Columns.Add(shadeNameColumnName, typeof(string));
        returnDataTable.Columns.Add(shadeTypeColumnName, typeof(string));
        returnDataTable.Columns.Add(fabricSelectionColumnName, typeof(string));
        returnDataTable.Columns.Add(fabricDescriptionColumnName, typeof(string));
        // Quantity, window sizes and widths are string columns, so numbers appear in the
        // formatting of the current culture from ToString, and the mixed marker and empty text fit
        // in the same column.
        returnDataTable.Columns.Add(shadeQuantityColumnName, typeof(string));
        returnDataTable.Columns.Add(windowHeightColumnName, typeof(string));
        returnDataTable.Columns.Add(windowWidthColumnName, typeof(string));
        // DriveType and PowerSupply are defined here but neither view writes them, so they are
        // DBNull in every row.
        returnDataTable.Columns.Add(driveTypeColumnName, typeof(string));
        returnDataTable.Columns.Add(mountTypeColumnName, typeof(string));
        returnDataTable.Columns.Add(windowCountColumnName, typeof(string));
        returnDataTable.Columns.Add(topTreatmentColumnName, typeof(string));
        returnDataTable.Columns.Add(sideChannelColumnName, typeof(string));
        returnDataTable.Columns.Add(otherShadeDetailsColumnName, typeof(string));
        returnDataTable.Columns.Add(communicationTypeColumnName, typeof(string));
        returnDataTable.Columns.Add(powerSupplyDeviceColumnName, typeof(string));
        returnDataTable.Columns.Add(powerSupplyColumnName, typeof(string));
        returnDataTable.Columns.Add(OperatorSideColumnName, typeof(string));
        returnDataTable.Columns.Add(shadePowerTypeColumnName, typeof(string));
        returnDataTable.Columns.Add(shadeTemplateColumnName, typeof(string));
        returnDataTable.Columns.Add(shadeWidth1ColumnName, typeof(string));
        returnDataTable.Columns.Add(shadeWidth2ColumnName, typeof(string));
        returnDataTable.Columns.Add(shadeWidth3ColumnName, typeof(string));
        returnDataTable.Columns.Add(shadeWidth4ColumnName, typeof(string));
        returnDataTable.Columns.Add(shadeWidth5ColumnName, typeof(string));
        returnDataTable.Columns.Add(shadeWidth6ColumnName, typeof(string));
        // Notes holds comma-separated message ids, not message text.
        returnDataTable.Columns.Add(NotesColumnName, typeof(string));
        returnDataTable.Columns.Add(technology, typeof(string));
        returnDataTable.Columns.Add(shadeOperator, typeof(string));
        returnDataTable.Columns.Add(fabricModelNumber, typeof(string));
        returnDataTable.Columns.Add(fabricDescription, typeof(string));
        returnDataTable.Columns.Add(drawSide, typeof(string));
        returnDataTable.Columns.Add(closureType, typeof(string));
        returnDataTable.Columns.Add(fullness, typeof(string));
    }
}
