/*
 * Builds the shade schedule in two forms: a WPF flow document for printing, and delimited text for
 * CSV export. CreateDocument runs the first report template and works out which of the six width
 * columns hold data. It then asks CreateColumnAccessors for the column set and draws one table per
 * area through DrawReportMap. After the tables come the errors, warnings and notices from the
 * validation notes singleton. The standard configuration paragraphs are written before the tables,
 * and their text is kept in the static standardText so WriteReport can repeat it in the CSV notes.
 * Both output paths read the notes first and dispose the notes singleton afterwards, so every read
 * must stay before that call.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Windows.Documents;
using System.Threading;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;

using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.DomainObjects;
using ShadeScheduleReportViewOptions = Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.ShadeScheduleReportViewOptions;
using ShadeScheduleReportColumnOptions = Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.ShadeScheduleReportColumnOptions;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Relies on the base class for page size, margins, the ReportDocument builder, template
    /// execution and the default writing of a report. This class supplies only the columns, the
    /// per-area tables, the standard configuration text and the notes sections.
    /// </summary>
    public class ShadeScheduleReportDocument : FlowReportDocumentBase
    {
        #region Private Variables

        /// <summary>
        /// Set from the template's shade schedule view option parameter on each
        /// CreateColumnAccessors call. If the template carries no such parameter, the value from an
        /// earlier call, or the enum default, stays in place.
        /// </summary>
        private ShadeScheduleReportViewOptions viewOption;
        /// <summary>
        /// Bit flags read from a user preference. Every column test masks one flag and compares the
        /// result to that flag, so any number of columns can be switched on together.
        /// </summary>
        private ShadeScheduleReportColumnOptions columnOptions;
        /// <summary>
        /// Static, so the last standard configuration text composed by any instance is what
        /// GetNotesSummary writes into the CSV. It is empty until one of the standard text builders
        /// assigns it.
        /// </summary>
        private static string standardText = string.Empty;
        /// <summary>
        /// Rebuilt from scratch by CreateColumnAccessors. AddWidthColumnAccessor appends straight
        /// into it, so that method only works when called from inside CreateColumnAccessors after
        /// the list is created.
        /// </summary>
        private List<IReportColumnAccessor> columnAccessors;

        /// <summary>
        /// Height of the page header visual, measured in DrawReportMap and reused by Add when
        /// sizing the notes groups. It stays 0 until an area table has been drawn.
        /// </summary>
        private double headerHeight;
        /// <summary>
        /// Set in SetPageProperties from the report column font style; headerTableColumnHt adds
        /// twice the header text padding to it.
        /// </summary>
        private double tableHeaderFontSize;
        private double headerTableColumnHt;
        /// <summary>
        /// Together with the preference name below, this group selects where the user's
        /// column-option flags are stored.
        /// </summary>
        private const string shadeScheduleReportColumnsOptionPreferenceGroup = "ShowColumnsOptionsInShadeScheduleReport";
        private const string shadeScheduleReportColumnsOptionPreferenceName = "ShowShadeScheduleReportColumnsOptions";

        /// <summary>
        /// Lower bound for the group name column width. When the space left over for that column
        /// drops below it, every column is switched to wrapped text.
        /// </summary>
        private const double shadeScheduleGroupNameMinWidth = 100;

        /// <summary>
        /// Names of the up to six width parts in the template's data table. They are used both in
        /// DataTable.Select filters and as accessor keys, so they must match the data column names
        /// exactly.
        /// </summary>
        private const string shadeWidth1ColumnName = "ShadeWidth1";
        private const string shadeWidth2ColumnName = "ShadeWidth2";
        private const string shadeWidth3ColumnName = "ShadeWidth3";
        private const string shadeWidth4ColumnName = "ShadeWidth4";
        private const string shadeWidth5ColumnName = "ShadeWidth5";
        private const string shadeWidth6ColumnName = "ShadeWidth6";
        #endregion

        #region Constructor
        /// <summary>
        /// Calls the base constructor first, then sets the cover page heading from the localized
        /// area schedule heading. The heading is drawn in black at scale 1.0 with the base class's
        /// cover typeface and size.
        /// </summary>
        public ShadeScheduleReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            CoverPageHeaderText = new FormattedText(ReportDocumentBase.languageManager.GetString(I18NStringKey.AreaNameProjectScheduleHeading, ReportUtilities.ReportCultureInfo),
                System.Globalization.CultureInfo.CurrentCulture,
                CurrentCultureFlowDirection,
                coverPageHeaderHeadingTypeface,
                coverPageHeaderFontSize,
                Brushes.Black, 1.0);
        }
        #endregion

        #region Public Members

        #region Private Members

        /// <summary>
        /// Builds the ordered column list for either the printed table (isWriteToCSV false) or the
        /// CSV export (true). The order of the Add calls is the left-to-right column order, and the
        /// returned list is the same object stored in columnAccessors. For print, display options
        /// can hide columns; the CSV path bypasses most of those checks and adds area name and area
        /// quantity columns.
        /// </summary>
        private IList<IReportColumnAccessor> CreateColumnAccessors(ReportTemplateModelView reportTemplate, List<string> listOfVisibleColumn, bool isWriteToCSV)
        {
            columnAccessors = new List<IReportColumnAccessor>();
            // Scans every template parameter; if more than one is a view option, the last one
            // parsed wins. Enum.Parse throws when the value is not a member name of the enum.
            foreach (ReportTemplateParameterValueModelView parameterValueModelView in reportTemplate.ReportTemplateParameterValueModelViewCollection)
            {
                if (parameterValueModelView.ReportFunctionParameterInfo.ParameterType == ReportFunctionParameterType.ShadeScheduleReportViewOption)
                {
                    viewOption = (ShadeScheduleReportViewOptions)Enum.Parse(typeof(ShadeScheduleReportViewOptions),
                        parameterValueModelView.Value);
                }
            }

            // Starts at the full content width, page width minus both margins. The widths of all
            // other columns are subtracted from it further down, so it takes whatever space
            // remains.
            ShadeScheduleShadeGroupNameAccessor shadeGroupNameAccessor = new ShadeScheduleShadeGroupNameAccessor()
            {
                Width = PageSize.Width - (LeftMargin + RightMargin)
            };

            // The preference value is cast straight to the flags enum, so the stored value must
            // already be of that enum type or the cast throws.
            columnOptions = (ShadeScheduleReportColumnOptions)Singleton<PreferenceManager>.Instance
                .GetPreferenceValue(shadeScheduleReportColumnsOptionPreferenceGroup, shadeScheduleReportColumnsOptionPreferenceName, PreferenceTypes.User);

            // Individual-and-group view: the shade name column is always present and every other
            // column depends on flags, product type or display options.
            if (viewOption == ShadeScheduleReportViewOptions.IndividualAndGroup)
            {
                if (isWriteToCSV)
                {
                    // For CSV, the area name comes first because the export writes all areas as
                    // one flat table rather than one table per area.
                    columnAccessors.Add(new ShadeScheduleShadeAreaNameAccessor());
                }

                if ((columnOptions & ShadeScheduleReportColumnOptions.ShadeGroupNumber) == ShadeScheduleReportColumnOptions.ShadeGroupNumber)
                {
                    columnAccessors.Add(new ShadeScheduleShadeGroupAccessor());
                }

                if ((columnOptions & ShadeScheduleReportColumnOptions.ShadeGroupName) == ShadeScheduleReportColumnOptions.ShadeGroupName)
                {
                    columnAccessors.Add(shadeGroupNameAccessor);
                }

                // In this view the shade name is the only column added without any condition.
                columnAccessors.Add(new ShadeScheduleShadeNameAccessor());

                if (isWriteToCSV)
                {
                    // Area quantity is a CSV-only column placed right after the shade name.
                    columnAccessors.Add(new ShadeScheduleShadeAreaQuantityAccessor());
                }

                // The template column needs both product support for templates and the
                // ShadeTemplate flag.
                if (GulliverConfiguration.Instance.ProductType.IsShadeTemplateSupported() && (columnOptions & ShadeScheduleReportColumnOptions.ShadeTemplate) == ShadeScheduleReportColumnOptions.ShadeTemplate)
                {
                    columnAccessors.Add(new ShadeScheduleShadeTemplateAccessor());
                }

                // For the product types that pass this check, the product-specific shade type
                // column is always added and the ShadeStyle flag is ignored. For all other product
                // types, the column depends on the flag and, when printing, on the display option.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    columnAccessors.Add(new HWQSShadeScheduleShadeTypeAccessor());
                }
                else if ((columnOptions & ShadeScheduleReportColumnOptions.ShadeStyle) == ShadeScheduleReportColumnOptions.ShadeStyle)
                {
                    // When printing, the column also needs its display option; the CSV path skips
                    // that check.
                    if (isWriteToCSV || ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowShadeStyleColumn)
                    {
                        columnAccessors.Add(new ShadeScheduleShadeTypeAccessor());
                    }
                }

                if ((columnOptions & ShadeScheduleReportColumnOptions.Technology) == ShadeScheduleReportColumnOptions.Technology)
                {
                    if (isWriteToCSV || ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowShadeTechnologyColumn)
                    {
                        columnAccessors.Add(new ShadeScheduleTechnologyAccessor());
                    }
                }

                if ((columnOptions & ShadeScheduleReportColumnOptions.Operator) == ShadeScheduleReportColumnOptions.Operator)
                {
                    if (isWriteToCSV || ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowShadeOperatorColumn)
                    {
                        columnAccessors.Add(new ShadeScheduleOperatorAccessor());
                    }
                }

                // The CSV path enters this block even when the CommunicationType flag is off, so
                // the export always tries to carry a communication column. The plain accessor
                // still needs its display option, but only when printing.
                if ((columnOptions & ShadeScheduleReportColumnOptions.CommunicationType) == ShadeScheduleReportColumnOptions.CommunicationType || isWriteToCSV)
                {
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    {
                        columnAccessors.Add(new HWQSShadeScheduleCommunicationTypeAccessor());
                    }
                    else
                    {
                        if (isWriteToCSV || ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowCommunicationTypeColumn)
                        {
                            columnAccessors.Add(new ShadeScheduleCommunicationTypeAccessor());
                        }
                    }
                }

                // Draw side depends on the display option alone, with no CSV override, so it is
                // left out of the export whenever that option hides it.
                if ((columnOptions & ShadeScheduleReportColumnOptions.DrawSide) == ShadeScheduleReportColumnOptions.DrawSide)
                {
                    if (ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowDrawSideColumn)
                    {
                        columnAccessors.Add(new ShadeScheduleDrawSideAccessor());
                    }
                }

                // Operator side needs drawing mode support and its flag, with no display option
                // check.
                if (GulliverConfiguration.Instance.ProductType.IsShadeDrawingModeSupported() && (columnOptions & ShadeScheduleReportColumnOptions.OperatorSide) == ShadeScheduleReportColumnOptions.OperatorSide)
                {
                    columnAccessors.Add(new ShadeScheduleOperatorSideAccessor());
                }

                // Fabric selection follows the same rule as technology and operator: flag first,
                // then the display option for print only.
                if ((columnOptions & ShadeScheduleReportColumnOptions.FabricSelection) == ShadeScheduleReportColumnOptions.FabricSelection)
                {
                    if (isWriteToCSV || ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowFabricTypeColumn)
                    {
                        columnAccessors.Add(new ShadeScheduleFabricSelectionAccessor());
                    }
                }

                // For CSV the fabric description is split into two columns, description and model
                // number. The printed table uses one combined description column behind its
                // display option.
                if (GulliverConfiguration.Instance.ProductType.IsShadeDrawingModeSupported() && (columnOptions & ShadeScheduleReportColumnOptions.FabricModelNumber) == ShadeScheduleReportColumnOptions.FabricModelNumber)
                {
                    if (isWriteToCSV)
                    {
                        columnAccessors.Add(new ShadeScheduleShadeFabricModelDescriptionAccessor());
                        columnAccessors.Add(new ShadeScheduleShadeFabricModelNumberAccessor());
                    }
                    else
                    {
                        if (ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowFabricDescriptionColumn)
                        {
                            columnAccessors.Add(new ShadeScheduleFabricDescriptionColumnAccessor());
                        }
                    }
                }

                // When shade drawing mode is supported, the width columns are the per-part columns
                // named in listOfVisibleColumn. Otherwise a single window width column is used.
                if (GulliverConfiguration.Instance.ProductType.IsShadeDrawingModeSupported())
                {
                    AddWidthColumnAccessor(listOfVisibleColumn, isWriteToCSV);
                }
                else
                {
                    if ((columnOptions & ShadeScheduleReportColumnOptions.WindowWidth) == ShadeScheduleReportColumnOptions.WindowWidth)
                    {
                        columnAccessors.Add(new ShadeScheduleWindowWidthAccessor(isWriteToCSV));
                    }
                }

                // Shade fullness, like draw side, has no CSV override.
                if ((columnOptions & ShadeScheduleReportColumnOptions.Fullness) == ShadeScheduleReportColumnOptions.Fullness)
                {
                    if (ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowShadeFullnessColumn)
                    {
                        columnAccessors.Add(new ShadeFullnessAccessor());
                    }
                }

                // Both window width and window height accessors receive the CSV flag and are added
                // on their flag alone.
                if ((columnOptions & ShadeScheduleReportColumnOptions.WindowHeight) == ShadeScheduleReportColumnOptions.WindowHeight)
                {
                    columnAccessors.Add(new ShadeScheduleWindowHeightAccessor(isWriteToCSV));
                }

                if ((columnOptions & ShadeScheduleReportColumnOptions.TopTreatment) == ShadeScheduleReportColumnOptions.TopTreatment)
                {
                    if (isWriteToCSV || ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowTopTreatmentColumn)
                    {
                        columnAccessors.Add(new ShadeScheduleTopTreatmentAccessor());
                    }
                }

                // Side channels, mount type and window count are offered only for the product
                // types that pass this check.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    if ((columnOptions & ShadeScheduleReportColumnOptions.SideChannels) == ShadeScheduleReportColumnOptions.SideChannels)
                    {
                        columnAccessors.Add(new ShadeScheduleSideChannelsAccessor());
                    }
                }

                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    if ((columnOptions & ShadeScheduleReportColumnOptions.MountType) == ShadeScheduleReportColumnOptions.MountType)
                    {
                        columnAccessors.Add(new ShadeScheduleMountTypeAccessor());
                    }
                }

                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    if ((columnOptions & ShadeScheduleReportColumnOptions.WindowCount) == ShadeScheduleReportColumnOptions.WindowCount)
                    {
                        columnAccessors.Add(new ShadeScheduleWindowCountAccessor());
                    }
                }

                // Other details and power supply depend on their flags alone, for print and CSV
                // alike.
                if ((columnOptions & ShadeScheduleReportColumnOptions.OtherShadeDetails) == ShadeScheduleReportColumnOptions.OtherShadeDetails)
                {
                    columnAccessors.Add(new ShadeScheduleOtherShadeDetailsAccessor());
                }

                if ((columnOptions & ShadeScheduleReportColumnOptions.PowerSupply) == ShadeScheduleReportColumnOptions.PowerSupply)
                {
                    columnAccessors.Add(new ShadeSchedulePowerSupplyDeviceAccessor());
                }

                // The notes column is shown when at least one of the errors, warnings or notices
                // lists is enabled in the user's error summary preferences and is also non-empty.
                // For example, with errors disabled and two enabled warnings, the column appears.
                // The CSV always gets the column.
                if (GulliverConfiguration.Instance.ProductType.IsShadeDrawingModeSupported())
                {
                    // Reads as (errors enabled and any errors) or (warnings enabled and any) or
                    // (notices enabled and any), because && binds tighter than ||.
                    bool isAnyIssueAvailable =
                       ((bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ErrorSummaryReportErrorsSection, PreferenceTypes.User)
                       && (Singleton<ShadeValidationNotesManager>.Instance.GetErrorsInfos()).Count > 0
                       || ((bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ErrorSummaryReportWarningsSection, PreferenceTypes.User)
                       && Singleton<ShadeValidationNotesManager>.Instance.GetWarningsInfos().Any())
                       || ((bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ErrorSummaryReportNoticesSection, PreferenceTypes.User)
                       && Singleton<ShadeValidationNotesManager>.Instance.GetNoticesInfos().Any()));

                    if (isAnyIssueAvailable || isWriteToCSV)
                    {
                        columnAccessors.Add(new ShadeScheduleNotesColumnAccessor(isWriteToCSV));
                    }
                }
            }
            else
            {
                // Group view: both CSV-only area columns come first here, and group name and shade
                // quantity are always present.
                if (isWriteToCSV)
                {
                    columnAccessors.Add(new ShadeScheduleShadeAreaNameAccessor());
                    columnAccessors.Add(new ShadeScheduleShadeAreaQuantityAccessor());
                }

                // The group column is added in every case except one: the product check passes and
                // the ShadeGroupNumber flag is off.
                if (!(GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && (columnOptions & ShadeScheduleReportColumnOptions.ShadeGroupNumber) != ShadeScheduleReportColumnOptions.ShadeGroupNumber))
                {
                    columnAccessors.Add(new ShadeScheduleShadeGroupAccessor());
                }

                // Unlike the individual view, the group name here is not behind a flag.
                columnAccessors.Add(shadeGroupNameAccessor);

                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    columnAccessors.Add(new HWQSShadeScheduleShadeTypeAccessor());
                }
                else if ((columnOptions & ShadeScheduleReportColumnOptions.ShadeStyle) == ShadeScheduleReportColumnOptions.ShadeStyle)
                {
                    if (isWriteToCSV || ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowShadeStyleColumn)
                    {
                        columnAccessors.Add(new ShadeScheduleShadeTypeAccessor());
                    }
                }

                // Technology type is checked against the flag and, for print, a display option.
                if ((columnOptions & ShadeScheduleReportColumnOptions.Technology) == ShadeScheduleReportColumnOptions.Technology)
                {
                    if (isWriteToCSV || ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowCommunicationTypeColumn)
                    {
                        columnAccessors.Add(new ShadeScheduleTechnologyAccessor());
                    }
                }

                if ((columnOptions & ShadeScheduleReportColumnOptions.Operator) == ShadeScheduleReportColumnOptions.Operator)
                {
                    if (isWriteToCSV || ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowShadeOperatorColumn)
                    {
                        columnAccessors.Add(new ShadeScheduleOperatorAccessor());
                    }
                }

                if (GulliverConfiguration.Instance.ProductType.IsShadeTemplateSupported() && (columnOptions & ShadeScheduleReportColumnOptions.ShadeTemplate) == ShadeScheduleReportColumnOptions.ShadeTemplate)
                {
                    columnAccessors.Add(new ShadeScheduleShadeTemplateAccessor());
                }

                if ((columnOptions & ShadeScheduleReportColumnOptions.CommunicationType) == ShadeScheduleReportColumnOptions.CommunicationType)
                {
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    {
                        columnAccessors.Add(new HWQSShadeScheduleCommunicationTypeAccessor());
                    }
                    else
                    {
                        if (isWriteToCSV || ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowCommunicationTypeColumn)
                        {
                            columnAccessors.Add(new ShadeScheduleCommunicationTypeAccessor());
                        }
                    }
                }

                // In this view fabric selection needs only its flag, with no display option check.
                if ((columnOptions & ShadeScheduleReportColumnOptions.FabricSelection) == ShadeScheduleReportColumnOptions.FabricSelection)
                {
                    columnAccessors.Add(new ShadeScheduleFabricSelectionAccessor());
                }

                // Quantity is always present in the group view and sits after the fabric selection
                // column.
                columnAccessors.Add(new ShadeScheduleShadeQuantityAccessor());

                if (GulliverConfiguration.Instance.ProductType.IsShadeDrawingModeSupported())
                {
                    AddWidthColumnAccessor(listOfVisibleColumn, isWriteToCSV);
                }
                else
                {
                    if ((columnOptions & ShadeScheduleReportColumnOptions.WindowWidth) == ShadeScheduleReportColumnOptions.WindowWidth)
                    {
                        columnAccessors.Add(new ShadeScheduleWindowWidthAccessor(isWriteToCSV));
                    }
                }

                if ((columnOptions & ShadeScheduleReportColumnOptions.WindowHeight) == ShadeScheduleReportColumnOptions.WindowHeight)
                {
                    columnAccessors.Add(new ShadeScheduleWindowHeightAccessor(isWriteToCSV));
                }

                if ((columnOptions & ShadeScheduleReportColumnOptions.TopTreatment) == ShadeScheduleReportColumnOptions.TopTreatment)
                {
                    if (isWriteToCSV || ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowTopTreatmentColumn)
                    {
                        columnAccessors.Add(new ShadeScheduleTopTreatmentAccessor());
                    }
                }

                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    if ((columnOptions & ShadeScheduleReportColumnOptions.SideChannels) == ShadeScheduleReportColumnOptions.SideChannels)
                    {
                        columnAccessors.Add(new ShadeScheduleSideChannelsAccessor());
                    }
                }

                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    if ((columnOptions & ShadeScheduleReportColumnOptions.MountType) == ShadeScheduleReportColumnOptions.MountType)
                    {
                        columnAccessors.Add(new ShadeScheduleMountTypeAccessor());
                    }
                }

                if ((columnOptions & ShadeScheduleReportColumnOptions.OtherShadeDetails) == ShadeScheduleReportColumnOptions.OtherShadeDetails)
                {
                    columnAccessors.Add(new ShadeScheduleOtherShadeDetailsAccessor());
                }
            }

            //Adjust the width of group name based on remaining shade schedule report width
            columnAccessors.ForEach(accessor =>
            {
                // Every other column's width is subtracted from the group name width. Each
                // accessor must report a width, because .Value on an empty nullable throws.
                // Example: a 720 content width with other columns totalling 650 leaves 70 for the
                // group name.
                if (accessor != shadeGroupNameAccessor)
                {
                    shadeGroupNameAccessor.Width -= accessor.GetColumnWidth().Value;
                }
            });

            // Continuing the example, 70 is below 100, so all columns, the group name included,
            // are set to wrap their text. A leftover of 120 would leave wrapping unchanged.
            if (shadeGroupNameAccessor.Width < shadeScheduleGroupNameMinWidth)
            {
                columnAccessors.ForEach(accessor =>
                {
                    accessor.IsWrapText = true;
                });
            }

            return columnAccessors;
        }

        /// <summary>
        /// Appends one width accessor per visible width name, in order P1 to P6, and only when the
        /// WindowWidth flag is set. The parts are chained by merge flags so that they read as one
        /// width group.
        /// </summary>
        private void AddWidthColumnAccessor(List<string> listOfVisibleColumn, bool isWriteToCsv)
        {
            if ((columnOptions & ShadeScheduleReportColumnOptions.WindowWidth) == ShadeScheduleReportColumnOptions.WindowWidth)
            {
                // Width given to each part column when more than one width column is shown.
                int maxWidth = 30;

                List<ShadeWindowWidthAccessor> accessorsToAdd = [];

                // Width 1 gets 90 when it is the only name in the list, and the shared 30 when
                // other names are present. In the printed path the list always contains it,
                // because CreateDocument adds it unconditionally.
                if (listOfVisibleColumn.Contains(shadeWidth1ColumnName))
                {
                    // Counts any other name in the list; both callers pass only width column
                    // names.
                    bool areMoreColumnsVisible = listOfVisibleColumn.Where(cl => cl != shadeWidth1ColumnName).Count() > 0;
                    if (areMoreColumnsVisible)
                    {
                        accessorsToAdd.Add(new ShadeWindowWidthAccessor(shadeWidth1ColumnName, maxWidth, false, $"P1", isWriteToCsv));
                    }
                    else
                    {
                        accessorsToAdd.Add(new ShadeWindowWidthAccessor(shadeWidth1ColumnName, 90, false, $"P1", isWriteToCsv));
                    }
                }
                if (listOfVisibleColumn.Contains(shadeWidth2ColumnName)) accessorsToAdd.Add(new ShadeWindowWidthAccessor(shadeWidth2ColumnName, maxWidth, false, $"P2", isWriteToCsv));
                if (listOfVisibleColumn.Contains(shadeWidth3ColumnName)) accessorsToAdd.Add(new ShadeWindowWidthAccessor(shadeWidth3ColumnName, maxWidth, false, $"P3", isWriteToCsv));
                if (listOfVisibleColumn.Contains(shadeWidth4ColumnName)) accessorsToAdd.Add(new ShadeWindowWidthAccessor(shadeWidth4ColumnName, maxWidth, false, $"P4", isWriteToCsv));
                if (listOfVisibleColumn.Contains(shadeWidth5ColumnName)) accessorsToAdd.Add(new ShadeWindowWidthAccessor(shadeWidth5ColumnName, maxWidth, false, $"P5", isWriteToCsv));
                if (listOfVisibleColumn.Contains(shadeWidth6ColumnName)) accessorsToAdd.Add(new ShadeWindowWidthAccessor(shadeWidth6ColumnName, maxWidth, false, $"P6", isWriteToCsv));

                // Every part is marked to merge with the next column, then the last one is
                // unmarked. With parts P1, P2, P3, the merge runs from P1 into P2 into P3 and
                // stops at P3. If no name matched, LastOrDefault returns null and the list added
                // is empty.
                accessorsToAdd.ForEach(accessor => accessor.SetMergeWithNextColumn(true));

                var lastWidthColumn = accessorsToAdd.LastOrDefault();
                lastWidthColumn?.SetMergeWithNextColumn(false);
                columnAccessors.AddRange(accessorsToAdd);
            }
        }

        /// <summary>
        ///  It loads the report data from the database
        /// </summary>
        /// <returns>A flow document of the shade schedule.</returns>
        public override object CreateDocument()
        {

            // All cancellation checks use the shared report token. ThrowIfCancellationRequested
            // throws OperationCanceledException, so a cancel stops the build between steps and
            // between areas.
            CancellationToken token = Singleton<ReportCancellationTokenProvider>.Instance.Token;
            // True only for the first area table drawn; it is passed on to DrawReportMap and then
            // cleared.
            bool areaTitleImage = true;

            // stores the names of the area so that no two tables with same area name come in the report, throws internal error otherwise
            Dictionary<int, string> allAreas = new Dictionary<int, string>();
            // The content width is the page width minus both margins; the same width is used when
            // measuring paragraphs and rows.
            ReportDocument.ContentWidth = PageSize.Width - LeftMargin - RightMargin;

            ReportTemplateModelView reportTemplate = null;

            // Only the first template is used for the document.
            if (ReportTemplates != null && ReportTemplates.Count > 0)
            {
                reportTemplate = ReportTemplates[0];
            }

            token.ThrowIfCancellationRequested();

            // The standard configuration paragraphs are added before any table. They appear at the
            // top of the document and raise the running height the first table starts from.
            if (ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShouldShowStandardConfigurationText)
            {
                AddRollerStandardConfigurationTextIfApplicable();
                AddDraperyStandardConfigurationTextIfApplicable();
            }

            //Handle show/hide for width columns
            List<string> visibleColumn = new List<string>();
            // Executed once; the same table feeds both the width visibility checks and the area
            // tables.
            var data = reportTemplate.Execute();
            //The visibility of the first column can't change. Add it to the list.
            visibleColumn.Add(shadeWidth1ColumnName);

            //Check to see if the accessor column should be visible for each accessor column.
            if (data.Select($"{shadeWidth2ColumnName} not like '0' AND {shadeWidth2ColumnName} not like ''").Any(row => true))
            {
                // Width columns become visible in a chain. Width 2 is checked first, and each
                // later one is checked only if the one before it has at least one row whose value
                // is neither '0' nor empty. For example, if width 3 holds only '0', widths 4 to 6
                // stay hidden even when some of them hold data.
                visibleColumn.Add(shadeWidth2ColumnName);
                if (data.Select($"{shadeWidth3ColumnName} not like '0' AND {shadeWidth3ColumnName} not like ''").Any(row => true))
                {
                    visibleColumn.Add(shadeWidth3ColumnName);
                    if (data.Select($"{shadeWidth4ColumnName} not like '0' AND {shadeWidth4ColumnName} not like ''").Any(row => true))
                    {
                        visibleColumn.Add(shadeWidth4ColumnName);
                        if (data.Select($"{shadeWidth5ColumnName} not like '0' AND {shadeWidth5ColumnName} not like ''").Any(row => true))
                        {
                            visibleColumn.Add(shadeWidth5ColumnName);
                            if (data.Select($"{shadeWidth6ColumnName} not like '0' AND {shadeWidth6ColumnName} not like ''").Any(row => true))
                            {
                                visibleColumn.Add(shadeWidth6ColumnName);
                            }
                        }
                    }
                }
            }

            // Print path: the CSV flag is false, so display options can hide columns here.
            IList<IReportColumnAccessor> columnAccessorsList = this.CreateColumnAccessors(reportTemplate, visibleColumn, false);
            // The columns are registered on the document before any rows are drawn.
            ReportDocument.AddColumns(columnAccessorsList);

            // Sets data table
            if (data != null && data.Rows.Count > 0)
            {
                // Rows are walked in table order and each area is drawn once, at its first row.
                // The key is the area ID, so two areas sharing a name but with different IDs get
                // separate tables.
                foreach (DataRow item in data.Rows)
                {
                    token.ThrowIfCancellationRequested();
                    string areaName = item["AreaName"].ToString();
                    // Convert.ToInt32 throws if AreaID is DBNull or not numeric.
                    int areaId = Convert.ToInt32(item["AreaID"]);
                    if (!allAreas.ContainsKey(areaId))
                    {
                        allAreas.Add(areaId, areaId.ToString());
                        // Select with an AreaID filter gathers every row of that area from the
                        // whole table, so an area's rows need not be next to each other.
                        DataRow[] reportItems = data.Select("AreaID=" + areaId.ToString());
                        this.DrawReportMap([.. reportItems], columnAccessorsList, areaName, areaTitleImage);
                        areaTitleImage = false;
                    }
                }
                token.ThrowIfCancellationRequested();
            }
            else
            {
                // Marks the document as empty for the base class; the notes summary below can
                // still be added after this.
                IsEmpty = true;
            }

            // The notes section is considered only when the validation manager reports at least
            // one shade.
            if (Singleton<ShadeValidationNotesManager>.Instance.IsAnyShadePresent())
            {
                AddNotesMessageSummary();
            }

            // Disposed after its last read in this method; any new read of the notes must go above
            // this line.
            Singleton<ShadeValidationNotesManager>.Instance.Dispose();

            return ReportDocument;
        }

        /// <summary>
        /// Adds the roller shade standard configuration paragraph when the project has either of
        /// the two roller shade kinds. The shade type prefix names the single kind present,
        /// followed by a space, and stays empty when both kinds are present. The setup sentence
        /// depends on the shades: empty when communication types are mixed, a hardwired sentence
        /// when there are manual shades, and otherwise a setup sentence with the industry standard
        /// communication text inserted.
        /// </summary>
        private void AddRollerStandardConfigurationTextIfApplicable()
        {
            bool hasContractRollerShades = Project.Fetch().HasContractRollerShades();
            bool hasSivoiaRollerShades = Project.Fetch().HasSivoiaRollerShades();
            if (hasContractRollerShades || hasSivoiaRollerShades)
            {
                string shadeTypeString = string.Empty;
                if (!hasSivoiaRollerShades && hasContractRollerShades)
                {
                    shadeTypeString = ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.ReportContractText, ReportUtilities.ReportCultureInfo) + " ";
                }
                else if (hasSivoiaRollerShades && !hasContractRollerShades)
                {
                    shadeTypeString = ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.RollerShadeTypeText, ReportUtilities.ReportCultureInfo) + " ";
                }

                // Cleared before composing, so text from an earlier report does not carry into
                // this one.
                standardText = string.Empty;
                string setupText = string.Empty;
                if (!Project.Fetch().HasMixedCommunicationTypeForShades())
                {
                    if (Project.Fetch().HasManualShades())
                    {
                        setupText = " " + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ReportShadeScheduleStandardConfigurationHardwiredText, ReportUtilities.ReportCultureInfo);
                    }
                    else
                    {
                        setupText = " " + ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.ReportShadeScheduleStandardConfigurationSetupText, ReportUtilities.ReportCultureInfo,
                            ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.ReportIndustryStandardCommunicationText, ReportUtilities.ReportCultureInfo));
                    }
                }

                // Composed from the template text with the type prefix and setup sentence as
                // arguments. The result stays in the static field for the CSV notes.
                standardText = ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.ReportShadeScheduleStandardConfigurationText, ReportUtilities.ReportCultureInfo, shadeTypeString, setupText);
                AddStandardDefinationText(standardText, ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.ReportStandardConfigurationText, ReportUtilities.ReportCultureInfo));
            }
        }

        /// <summary>
        /// Adds the drapery standard configuration paragraph. If both drapery kinds are present, it
        /// uses the hybrid text. If only one is present, it uses the drapery text with a type
        /// prefix and default series that depend on which kind it is. If neither is present, it
        /// adds nothing. It runs after the roller method, so when both apply, standardText ends up
        /// holding the drapery text.
        /// </summary>
        private void AddDraperyStandardConfigurationTextIfApplicable()
        {
            bool hasAlenaShades = Project.Fetch().HasAlenaDraperyTrackShades();
            bool hasSivoiaQSShades = Project.Fetch().HasSivoiaQSDraperyTrackShades();

            // Both (or Alena Hybrid style) Shades
            if (hasAlenaShades && hasSivoiaQSShades)
            {
                standardText = ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.ReportShadeScheduleStandardHybridConfigurationText, ReportUtilities.ReportCultureInfo,
                    ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.ReportIndustryStandardCommunicationText, ReportUtilities.ReportCultureInfo));
                AddStandardDefinationText(standardText, ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.ReportSeriesConfigurationTypesText, ReportUtilities.ReportCultureInfo));
            }
            else if (hasAlenaShades || hasSivoiaQSShades)
            {
                string shadeTypeString = string.Empty;
                string defaultSeries = string.Empty;
                //Either or (Only Alena style Shades)
                if (hasAlenaShades && !hasSivoiaQSShades)
                {
                    // First kind alone: a type prefix with a trailing space, plus its own default
                    // series text.
                    shadeTypeString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ReportShadeScheduleStandardSeriesHomeWorks, ReportUtilities.ReportCultureInfo) + " ";
                    defaultSeries = ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.ReportShadeScheduleStandardSeriesHomeWorksQS, ReportUtilities.ReportCultureInfo);
                }
                //Either or (Only Sivoia style Shades)
                else if (!hasAlenaShades && hasSivoiaQSShades)
                {
                    // Second kind alone: the type prefix stays empty and the default series is the
                    // roller shade type text.
                    defaultSeries = ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.RollerShadeTypeText, ReportUtilities.ReportCultureInfo);
                }

                // Both single-kind cases insert the same industry standard communication text as
                // the third argument.
                string communicationType = ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.ReportIndustryStandardCommunicationText, ReportUtilities.ReportCultureInfo);
                standardText = ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.ReportShadeScheduleStandardDraperyConfigurationText, ReportUtilities.ReportCultureInfo, shadeTypeString, defaultSeries, communicationType);
                AddStandardDefinationText(standardText, ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.ReportSeriesConfigurationTypesText, ReportUtilities.ReportCultureInfo));
            }
        }

        /// <summary>
        /// Writes a light grey paragraph with a bold 14-point heading, a line break and an 11-point
        /// description. A table cell wraps the paragraph so it can be measured at the content
        /// width, and RunningHeight grows by that height. The paragraph is then appended to the
        /// flow document.
        /// </summary>
        private void AddStandardDefinationText(string descriptionText, string headerText)
        {
            Paragraph paragraph = new Paragraph();
            paragraph.Inlines.Add(CreateUiElementForText(headerText, new Thickness(5, 5, 5, 0), true, 14));
            paragraph.Inlines.Add(new System.Windows.Documents.LineBreak());
            paragraph.Inlines.Add(CreateUiElementForText(descriptionText, new Thickness(5, 2, 5, 0), false, 11));
            paragraph.TextAlignment = TextAlignment.Left;
            paragraph.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("LightGray"));
            paragraph.Margin = new Thickness(0, 0, 0, 0);

            TableCell cell = new TableCell();
            cell.Blocks.Add(paragraph);

            // A negative running height is reset to 0 before the measured height is added.
            if (ReportDocument.RunningHeight < 0)
            {
                ReportDocument.RunningHeight = 0;
            }

            ReportDocument.RunningHeight += ReportDocument.CalculateCellHeight(cell, PageSize.Width - LeftMargin - RightMargin);
            ReportDocument.FlowDocument.Blocks.Add(paragraph);
        }

        /// <summary>
        /// Wraps the text in a wrapping TextBlock inside a Label with 2-unit padding, then in an
        /// InlineUIContainer so it can sit inline in a Paragraph. The thickness argument becomes
        /// the TextBlock's padding, not its margin.
        /// </summary>
        private static InlineUIContainer CreateUiElementForText(string text, Thickness thickness, bool isTextBold, double fontSize)
        {
            var label = new Label();
            TextBlock textBlock = new TextBlock();

            textBlock.Text = text;
            textBlock.TextWrapping = TextWrapping.Wrap;
            textBlock.Padding = thickness;
            textBlock.TextAlignment = TextAlignment.Left;
            textBlock.FontSize = fontSize;
            textBlock.FontFamily = ReportConstants.ReportRegularFont;
            textBlock.Foreground = Brushes.Black;
            if (isTextBold)
            {
                textBlock.FontWeight = FontWeights.Bold;
            }
            label.Content = textBlock;
            label.Padding = new Thickness(2, 2, 2, 2);

            return new InlineUIContainer(label);
        }

        /// <summary>
        /// Builds a single-cell row holding an icon next to a heading label styled from resources.
        /// The icon is looked up by the resource key iconName and capped at 25 by 25. Used for the
        /// errors, warnings and notices headings.
        /// </summary>
        private TableRow AddHeaderToTable(string headerDescription, string iconName)
        {
            TableRow row = new System.Windows.Documents.TableRow();
            TableCell cell = new System.Windows.Documents.TableCell();
            var stackPanel = new StackPanel() { Orientation = Orientation.Horizontal };
            var imageLabel = new Label();
            // SetResourceReference resolves the icon by key from resources, so the key must exist
            // for an icon to show.
            imageLabel.SetResourceReference(Label.ContentProperty, iconName);
            imageLabel.MaxHeight = 25;
            imageLabel.MaxWidth = 25;
            imageLabel.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            stackPanel.Children.Add(imageLabel);
            var textLabel = new Label();
            textLabel.Style = ReportUtility.GetResource<Style>("PanelReportHeaderLabelStyle");
            textLabel.Content = headerDescription;
            textLabel.Margin = new Thickness(0, 6, 0, 0);
            textLabel.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            textLabel.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            stackPanel.Children.Add(textLabel);
            InlineUIContainer container = new InlineUIContainer(stackPanel);
            Paragraph paragraph = new Paragraph();
            paragraph.Inlines.Add(container);
            cell.Blocks.Add(paragraph);
            row.Cells.Add(cell);
            return row;
        }

        /// <summary>
        /// Adds up to three sections, errors, warnings and notices, each only when its list is
        /// non-empty and its error summary preference is on. The notes heading row goes only to the
        /// first section shown, then row is set to null so the heading appears once. If no section
        /// is shown, the heading is never added.
        /// </summary>
        private void AddNotesMessageSummary()
        {
            TableCell cell = new TableCell();
            // The heading uses the notes term at size 12 in the report font family, with the
            // header data cell style applied to its cell.
            cell.Blocks.Add(ReportDocument.CreateDataBlock(ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.TermNotes, ReportUtilities.ReportCultureInfo), new Thickness(), TextAlignment.Left, 12, ReportUtility.GetFontFamily("ReportFontFamilyStyle")));

            cell.Style = ReportUtility.GetResource<Style>("BACnetReportHeaderDataCellStyle");
            TableRow row = new TableRow();
            row.Cells.Add(cell);

            // Show error messages
            IList<MessageInfo> errorMessages = Singleton<ShadeValidationNotesManager>.Instance.GetErrorsInfos();
            if (errorMessages.Count > 0 && (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ErrorSummaryReportErrorsSection, PreferenceTypes.User))
            {
                Add(errorMessages, AddHeaderToTable(ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.FieldErrors, ReportUtilities.ReportCultureInfo), "ErrorInCircle"), row);
                row = null;
            }

            // Show warning messages.
            IList<MessageInfo> warningMessages = Singleton<ShadeValidationNotesManager>.Instance.GetWarningsInfos();
            if (warningMessages.Count > 0 && (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ErrorSummaryReportWarningsSection, PreferenceTypes.User))
            {
                Add(warningMessages, AddHeaderToTable(ReportDocumentBase.languageManager.GetString(I18NStringKey.FieldWarnings, ReportUtilities.ReportCultureInfo), "WarningInCircle"), row);
                row = null;
            }

            // Show Notices
            IList<MessageInfo> noticeMessages = Singleton<ShadeValidationNotesManager>.Instance.GetNoticesInfos();
            if (noticeMessages.Count > 0 && (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ErrorSummaryReportNoticesSection, PreferenceTypes.User))
            {
                Add(noticeMessages, AddHeaderToTable(ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.FieldNotices, ReportUtilities.ReportCultureInfo), "NoticeInCircle"), row);
                row = null;
            }
        }

        /// <summary>
        /// Maps each message index to its text made CSV-compatible by CsvWriter. Dictionary.Add
        /// throws on a repeated index, so indexes within one list must be unique.
        /// </summary>
        private Dictionary<int, string> GetNotesSummaryFor(IList<MessageInfo> messages)
        {
            Dictionary<int, string> summaryDict = new Dictionary<int, string>();

            foreach (var messageInfo in messages)
            {
                summaryDict.Add(messageInfo.Index, CsvWriter.GetCSVCompatibleString(messageInfo.Message));
            }

            return summaryDict;
        }

        /// <summary>
        /// Groups one section for pagination. The optional notes heading, the section heading and
        /// the first message form the leading rows, so a heading stays on the same page as at least
        /// one message. The remaining messages follow as group items. The list must be non-empty,
        /// because First throws on an empty one.
        /// </summary>
        private void Add(IList<MessageInfo> errorNotes, TableRow headerRow, TableRow notesHeaderRow)
        {
            List<TableRow> tableRowList = new List<TableRow>();

            TableRow errorRow = this.GetMessageRow(errorNotes.First());

            if (notesHeaderRow != null)
            {
                tableRowList.Add(notesHeaderRow);
            }

            tableRowList.Add(headerRow);
            tableRowList.Add(errorRow);
            // Space per page for the group. For example, page height 1056 minus footer 40, header
            // 30 and two 48 margins leaves 890.
            double constraintHeight = PageSize.Height - footerHeight - headerHeight - TopMargin - BottomMargin;
            List<TableRow> headerItemList = new List<TableRow>();
            // Skip(1) leaves out the message already placed with the headings.
            foreach (var errorNotice in errorNotes.Skip<MessageInfo>(1))
            {
                headerItemList.Add(this.GetMessageRow(errorNotice));
            }

            ReportDocument.AddRowsInGroup(tableRowList, headerItemList, constraintHeight, PageSize.Width - LeftMargin - RightMargin);
        }

        /// <summary>
        /// Two-cell row. The first cell holds the index with a trailing dot, so index 3 shows as
        /// 3., right aligned with a 30-unit left pad. The second holds the message, left aligned
        /// with a 10-unit pad. Both use size 12 in the report font family.
        /// </summary>
        private TableRow GetMessageRow(MessageInfo messageInfo)
        {
            TableCell indexCell = new TableCell();

            indexCell.Blocks.Add(ReportDocument.CreateDataBlock(string.Format("{0}.", messageInfo.Index), new Thickness(30, 2, 0, 0), TextAlignment.Right, 12
                , ReportUtility.GetFontFamily("ReportFontFamilyStyle")));

            TableCell messageCell = new TableCell();
            messageCell.Blocks.Add(ReportDocument.CreateDataBlock(messageInfo.Message, new Thickness(10, 2, 0, 0), TextAlignment.Left, 12
                , ReportUtility.GetFontFamily("ReportFontFamilyStyle")));

            return new TableRow()
            {
                Cells =
                        {
                            indexCell,
                            messageCell
                        },
            };
        }

        /// <summary>
        /// Draws one area's table. It measures the footer for page 0 and the header visual, then
        /// rebuilds the column name and width dictionary from the accessors. It hands the rows to
        /// the document builder with the space available per page and the current RunningHeight, so
        /// the table continues from where the previous content ended.
        /// </summary>
        private void DrawReportMap(List<DataRow> reportItems, IList<IReportColumnAccessor> accesorsList, string header, bool disclaimerTextPresentOnTop)
        {
            double footerHeightl = 0;

            Visual footerVisual = this.GetFooterVisual(0);
            if (footerVisual != null)
            {
                // Without a footer visual, the footer height stays 0.
                footerHeightl = VisualTreeHelper.GetContentBounds(footerVisual).Height;
            }

            Visual headerVisual = this.GetHeaderVisual();
            // Kept in the field because Add reuses it when sizing the notes sections.
            this.headerHeight = VisualTreeHelper.GetContentBounds(headerVisual).Height;
            // Must run before the dictionary is handed to ReportDocument on the next line, since
            // that assignment takes the dictionary as filled here.
            this.FillColumnDictionary(accesorsList);
            ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;

            // Height available for rows on each page: page height minus measured footer, header
            // and both margins.
            double actualHeight = PageSize.Height - footerHeightl - this.headerHeight - TopMargin - BottomMargin;
            ReportDocument.AddRowsInGroup(reportItems, accesorsList, header, actualHeight, 0,
                true, true, false, false, null, true, disclaimerTextPresentOnTop, ReportDocument.RunningHeight);
        }

        #endregion

        #region ReportDocumentBase Overrides

        /// <summary>
        /// Runs the base setup first, because the font sizes, padding and typefaces used below come
        /// from it. It then sets the column header height, the page heading and the footer height.
        /// </summary>
        public override void SetPageProperties()
        {
            base.SetPageProperties();
            tableHeaderFontSize = ReportUtility.GetFontSize("ReportColumnFontStyle");
            // For example, a 12-point column font with a padding of 4 gives 12 + 2 × 4 = 20.
            headerTableColumnHt = tableHeaderFontSize + (headerTextPadding * 2);

            HeaderText = new FormattedText(ReportDocumentBase.languageManager.GetString(I18NStringKey.AreaNameProjectScheduleHeading, ReportUtilities.ReportCultureInfo),
                System.Globalization.CultureInfo.CurrentCulture,
                CurrentCultureFlowDirection,
                headerHeadingTypeface,
                headerFontSize,
                Brushes.Black, 1.0);

            // Two footer lines, each the footer font size plus 10; a 10-point footer gives (10 +
            // 10) × 2 = 40.
            footerHeight = (footerFontSize + 10) * 2;
        }

        /// <summary>
        /// Runs the first template again and groups its rows by area name, keeping each area's rows
        /// in table order. With no template it returns an empty dictionary. Unlike CreateDocument
        /// it keys by name, so areas sharing a name fall into one group.
        /// </summary>
        private IDictionary<string, List<DataRow>> GetShadeInfoDictionary()
        {
            IDictionary<string, List<DataRow>> shadeInfoDict = new Dictionary<string, List<DataRow>>();
            DataTable reportItems = null;

            if (ReportTemplates != null && ReportTemplates.Count > 0)
            {
                reportItems = ReportTemplates[0].Execute();
            }

            // Sets data table
            if (reportItems != null)
            {
                foreach (DataRow item in reportItems.Rows)
                {
                    string areaName = item["AreaName"].ToString();
                    if (!shadeInfoDict.Keys.Contains(areaName))
                    {
                        shadeInfoDict.Add(areaName, new List<DataRow>());
                    }

                    shadeInfoDict[areaName].Add(item);
                }
            }

            return shadeInfoDict;
        }

        /// <summary>
        /// For CSV writers it first writes the project header, the shade rows and the notes. For
        /// every writer type it then falls through to the base WriteReport with the accessors
        /// passed in.
        /// </summary>
        protected override object WriteReport(IList<IReportColumnAccessor> columnAccessors, IReportWriter reportWriter)
        {
            if (reportWriter.Type.Equals(WriteTo.Csv))
            {
                CsvWriter csvWriter = reportWriter as CsvWriter;
                // UTF-8 is set before anything is appended, so the whole file uses that encoding.
                csvWriter.FileEncoding = Encoding.UTF8;
                string projectName = ReportDocumentBase.languageManager.GetString(I18NStringKey.TermProject, ReportUtilities.ReportCultureInfo);
                IList<IReportColumnAccessor> csvColumnAccessors = null;
                string projectAddress = ReportDocumentBase.languageManager.GetString(I18NStringKey.TermStreetAddress, ReportUtilities.ReportCultureInfo);
                // The first header block holds the project term, a blank line, then a caption row.
                // The address caption is followed by two empty fields, so the row has five fields
                // lining up with the five values below: name, country, state, city and a
                // not-applicable project ID.
                string headerLine1 = $"{projectName}{Environment.NewLine}{Environment.NewLine}{ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.TermProjectName, ReportUtilities.ReportCultureInfo)},{projectAddress},,,{ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.TermProjectID, ReportUtilities.ReportCultureInfo)}{Environment.NewLine}";
                // The project's city, its state and that state's country are all read directly, so
                // the project must have a city set for the header to be written.
                var projLocation = Project.Fetch().LocationCityInfo.LocationStateInfo;
                string headerLine2 = $"{Project.Fetch().Name},{projLocation.LocationCountryInfo.Description},{projLocation.Description},{Project.Fetch().LocationCityInfo.Description},{ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.TermNotApplicable, ReportUtilities.ReportCultureInfo)}{Environment.NewLine}";
                reportWriter.AppendData(headerLine1, false);
                reportWriter.AppendData(headerLine2, false);
                // A blank line separates the project details from the shade table.
                reportWriter.AppendData(Environment.NewLine, false);
                var shadeInfoDictionary = GetShadeInfoDictionary();
                if (shadeInfoDictionary.Count > 0)
                {
                    // All six width names are passed, so every width part column appears in the
                    // export whether or not it holds data.
                    List<string> visibleColumn = new List<string> { shadeWidth1ColumnName, shadeWidth2ColumnName, shadeWidth3ColumnName, shadeWidth4ColumnName, shadeWidth5ColumnName, shadeWidth6ColumnName };
                    csvColumnAccessors = this.CreateColumnAccessors(ReportTemplates[0], visibleColumn, true);
                    // Flattens the per-area groups into one list, so the CSV holds one table
                    // without per-area headings; the CSV-only area name column keeps each row's
                    // area.
                    var reportValuesToWrite = shadeInfoDictionary.Values.SelectMany(item => item).ToList();
                    reportWriter.DrawTable(reportValuesToWrite, csvColumnAccessors, string.Empty, false);
                    reportWriter.AppendData(Environment.NewLine, false);
                }

                // GetNotesSummary disposes the validation notes singleton, so it must remain the
                // last read of notes on the CSV path.
                var notesToWrite = GetNotesSummary();
                // Each section writes its heading line, then one index,message line per entry; the
                // standard text is written with index 0.
                foreach (var key in notesToWrite.Keys)
                {
                    reportWriter.AppendData(key, false);
                    foreach (var messageInfo in notesToWrite[key])
                    {
                        reportWriter.AppendData(messageInfo.Key.ToString() + "," + messageInfo.Value + Environment.NewLine, false);
                    }
                }
            }

            return base.WriteReport(columnAccessors, reportWriter);

        }

        /// <summary>
        /// Builds the CSV notes. A notes section holds standardText under index 0 when that text is
        /// non-empty. Errors, warnings and notices sections follow, on the same non-empty and
        /// preference rules as the printed summary. Each key ends with a newline so it prints as
        /// its own line, and the notes singleton is disposed before returning.
        /// </summary>
        private Dictionary<string, Dictionary<int, string>> GetNotesSummary()
        {
            Dictionary<string, Dictionary<int, string>> summaryDict = new Dictionary<string, Dictionary<int, string>>();
            if (!string.IsNullOrEmpty(standardText))
            {
                var key = ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.TermNotes, ReportUtilities.ReportCultureInfo) + Environment.NewLine;
                summaryDict.Add(key, new Dictionary<int, string>());
                summaryDict[key].Add(0, CsvWriter.GetCSVCompatibleString(standardText));
            }

            IList<MessageInfo> errorMessages = Singleton<ShadeValidationNotesManager>.Instance.GetErrorsInfos();
            if (errorMessages.Count > 0 && (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ErrorSummaryReportErrorsSection, PreferenceTypes.User))
            {
                var errorKey = ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.FieldErrors, ReportUtilities.ReportCultureInfo) + Environment.NewLine;
                summaryDict.Add(errorKey, GetNotesSummaryFor(errorMessages));
            }

            // Show warning messages.
            IList<MessageInfo> warningMessages = Singleton<ShadeValidationNotesManager>.Instance.GetWarningsInfos();
            if (warningMessages.Count > 0 && (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ErrorSummaryReportWarningsSection, PreferenceTypes.User))
            {
                var warningKey = ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.FieldWarnings, ReportUtilities.ReportCultureInfo) + Environment.NewLine;
                summaryDict.Add(warningKey, GetNotesSummaryFor(warningMessages));
            }

            // Show Notices
            IList<MessageInfo> noticeMessages = Singleton<ShadeValidationNotesManager>.Instance.GetNoticesInfos();
            if (noticeMessages.Count > 0 && (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ErrorSummaryReportNoticesSection, PreferenceTypes.User))
            {
                var noticeKey = ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.FieldNotices, ReportUtilities.ReportCultureInfo) + Environment.NewLine;
                summaryDict.Add(noticeKey, GetNotesSummaryFor(noticeMessages));
            }

            Singleton<ShadeValidationNotesManager>.Instance.Dispose();
            return summaryDict;
        }

        /// <summary>
        /// Adds CSV to the export formats the base class already offers.
        /// </summary>
        public override ExportTo ExportFormats
        {
            get { return base.ExportFormats | ExportTo.Csv; }
        }

        /// <summary>
        /// Draws the page header: the heading text at the header padding, then a rule spanning the
        /// content width. The rule's height is the text height plus twice the padding, minus 7. For
        /// example, text height 20 and padding 5 place the rule at 23 plus half the pen thickness.
        /// </summary>
        public override DrawingVisual GetHeaderVisual()
        {
            DrawingVisual visual = new DrawingVisual();

            using (DrawingContext dc = visual.RenderOpen())
            {
                this.GetHeaderDrawingBrush();

                Pen pen = this.GetHeaderLinePen();
                dc.DrawLine(pen, new Point(pen.Thickness / 2, pen.Thickness / 2),
                    new Point(pen.Thickness / 2, pen.Thickness / 2));

                dc.DrawText(HeaderText, new Point(headerTextPadding, headerTextPadding));
                dc.DrawLine(pen, new Point(pen.Thickness / 2, pen.Thickness / 2 + HeaderText.Height + 2 * headerTextPadding - 7),
                    new Point(pen.Thickness / 2 + PageSize.Width - RightMargin - LeftMargin, pen.Thickness / 2 + HeaderText.Height + 2 * headerTextPadding - 7));
            }

            return visual;
        }

        #endregion

        #endregion
    }
}
