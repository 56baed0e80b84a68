/*
 * Stores and exposes the user's choices for the sequence-of-operations report, and supplies the
 * column accessors that lay out its rows. The parameters view model reads and writes most settings
 * straight through the PreferenceManager singleton on each get or set, so no state is cached apart
 * from the BOM error flag and the page size list. Initialize must run before the BOM flag and
 * PageSizes are meaningful. Every setter that changes a value raises a property change and then
 * publishes a report parameter change, so the report gets rebuilt. The header accessor draws a
 * fixed-width vertical label spanning several rows, and the content accessor fills an auto-sized
 * column beside it.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Sets ParametersReportType to SequenceOfOperations when initialized, and passes that same
    /// type to every PublishReportParamsChanged call, so only that report is flagged for refresh.
    /// </summary>
    public class SequenceOfOperationsReportParametersViewModel : ReportParametersViewModelBase
    {
        /// <summary>
        /// The cover-page group and name are separate from the report's own group, so the stored
        /// flags can hold bits for other reports as well.
        /// </summary>
        private const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";
        private const string printCoverPagePreferenceName = "PrintCoverPageOptions";
        private const string sequenceOfOperationsPreferenceGroup = "SequenceOfOperationsReportPreferences";
        private const string hideBOMErrorMessagePreference = "HideBOMErrorMessageInformation";
        /// <summary>
        /// Holds the only cached setting. It is loaded in Initialize and written back as 1 or 0 by
        /// HideBOMErrorMessage, whereas the other toggles read the preference store live.
        /// </summary>
        private bool hideBOMErrorMessage;
        private const string hideAreaWithoutTemplate = "HideAreaWithoutTemplate";
        private const string hideAssignmentWarning = "HideAssignmentWarning";
        private const string showAreaScenes = "ShowAreaScenes";

        /// <summary>
        /// Initialize Report
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            this.ParametersReportType = ReportType.SequenceOfOperations;
            // The stored value goes through ToString and then int.Parse, so only a stored 1 turns
            // the flag on, and any other integer turns it off. Text that isn't an integer makes
            // int.Parse throw.
            if (int.Parse(Singleton<PreferenceManager>.Instance.GetPreferenceValue(sequenceOfOperationsPreferenceGroup,
                hideBOMErrorMessagePreference, PreferenceTypes.UserSpecific).ToString(), CultureInfo.InvariantCulture) == 1)
            {
                this.hideBOMErrorMessage = true;
            }
            else
            {
                this.hideBOMErrorMessage = false;
            }
            // PageSizes stays null until this runs, so a view that binds to it before Initialize
            // gets no list.
            PopulatePageSizes();
        }

        /// <summary>
        /// Populate supported page sizes for Sequence of Operations Report
        /// </summary>
        private void PopulatePageSizes()
        {
            // Starts from Tabloid and ISO_A3 and lets ReportUtility add metric sizes when they are
            // enabled. ToList makes the result a concrete List for the PageSizes property.
            this.PageSizes = ReportUtility.AddMetricPageSizesIfEnabled(
                new List<FloorPlanReportPageType>()
                {
                    FloorPlanReportPageType.Tabloid,
                    FloorPlanReportPageType.ISO_A3
                }).ToList();
        }

        /// <summary>
        /// Treats the stored integer as a flags enum. Every read and every write goes to the
        /// preference store, so a compound assignment such as |= does one read and then one write.
        /// </summary>
        private PreferenceEnumerations.PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
        {
            get
            {
                return (PreferenceEnumerations.PrintCoverPageUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                    printCoverPagePreferenceGroup, printCoverPagePreferenceName, PreferenceTypes.UserSpecific);
            }
            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName,
                    (int)value, PreferenceTypes.UserSpecific);
            }
        }

        /// <summary>
        /// Indicates whether the system should include the cover page in the Starting Point Report.
        /// </summary>
        public bool PrintCoverPage
        {
            get
            {
                // The masked value is compared with the flag itself, so this is true exactly when
                // that one bit is set, whatever other bits are stored.
                return (this.SelectedPrintCoverPageUserOption & PreferenceEnumerations.PrintCoverPageUserOptions.SequenceOfSummary) ==
                        PreferenceEnumerations.PrintCoverPageUserOptions.SequenceOfSummary;
            }
            set
            {
                // Comparing with the current getter first means an unchanged value doesn't rewrite
                // the preference or cause a refresh.
                if (this.PrintCoverPage != value)
                {
                    if (value)
                    {
                        // Only this bit is set or cleared, and the other reports' cover-page bits
                        // are kept. For example, if stored flags 0b101 hold this flag in bit 0,
                        // clearing it leaves 0b100.
                        this.SelectedPrintCoverPageUserOption |= PreferenceEnumerations.PrintCoverPageUserOptions.SequenceOfSummary;
                    }
                    else
                    {
                        this.SelectedPrintCoverPageUserOption &= ~PreferenceEnumerations.PrintCoverPageUserOptions.SequenceOfSummary;
                    }
                    OnPropertyChanged("PrintCoverPage");
                    PublishReportParamsChanged(ReportType.SequenceOfOperations);
                }
            }
        }

        public bool HideBOMErrorMessage
        {
            get
            {
                return this.hideBOMErrorMessage;
            }
            set
            {
                if (this.hideBOMErrorMessage != value)
                {
                    this.hideBOMErrorMessage = value;
                    // The value is written as the integer 1 or 0 because Initialize reads it back
                    // with int.Parse and compares it with 1.
                    if (value)
                    {
                        Singleton<PreferenceManager>.Instance.SetPreferenceValue(sequenceOfOperationsPreferenceGroup,
                            hideBOMErrorMessagePreference, 1, PreferenceTypes.UserSpecific);
                    }
                    else
                    {
                        Singleton<PreferenceManager>.Instance.SetPreferenceValue(sequenceOfOperationsPreferenceGroup,
                            hideBOMErrorMessagePreference, 0, PreferenceTypes.UserSpecific);
                    }
                    base.RaisePropertyChangedEvent("HideBOMErrorMessage");
                    PublishReportParamsChanged(ReportType.SequenceOfOperations);
                }
            }
        }

        /// <summary>
        /// Stored as a bool and read back through Convert.ToBoolean. This setter has no equality
        /// check, so assigning the current value still writes it and publishes a refresh.
        /// </summary>
        public bool IsAreaWithoutTemplateHidden
        {
            get
            {
                return Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(sequenceOfOperationsPreferenceGroup,
                hideAreaWithoutTemplate, PreferenceTypes.UserSpecific));
            }
            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(sequenceOfOperationsPreferenceGroup,
                    hideAreaWithoutTemplate, value, PreferenceTypes.UserSpecific);
                base.RaisePropertyChangedEvent("IsAreaWithoutTemplateHidden");
                PublishReportParamsChanged(ReportType.SequenceOfOperations);
            }

        }
        /// <summary>
        /// Works like IsAreaWithoutTemplateHidden under its own preference key. Each assignment
        /// writes, notifies and publishes, even when the value is unchanged.
        /// </summary>
        public bool IsAssignmentWarningHidden
        {
            get
            {
                return Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(sequenceOfOperationsPreferenceGroup,
                hideAssignmentWarning, PreferenceTypes.UserSpecific));
            }
            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(sequenceOfOperationsPreferenceGroup,
                    hideAssignmentWarning, value, PreferenceTypes.UserSpecific);
                base.RaisePropertyChangedEvent("IsAssignmentWarningHidden");
                PublishReportParamsChanged(ReportType.SequenceOfOperations);
            }
        }

        /// <summary>
        /// Works like the other live toggles, which means the stored value is read on every get.
        /// Any assignment triggers a report refresh.
        /// </summary>
        public bool IsAreaScenesShown
        {
            get
            {
                return Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(sequenceOfOperationsPreferenceGroup,
                showAreaScenes, PreferenceTypes.UserSpecific));
            }
            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(sequenceOfOperationsPreferenceGroup,
                    showAreaScenes, value, PreferenceTypes.UserSpecific);
                base.RaisePropertyChangedEvent("IsAreaScenesShown");
                PublishReportParamsChanged(ReportType.SequenceOfOperations);
            }

        }

        /// <summary>
        /// Defines supported page size.
        /// </summary>
        public List<FloorPlanReportPageType> PageSizes { get; private set; }

        /// <summary>
        /// Selected Page size.
        /// </summary>
        public FloorPlanReportPageType SelectedPageSize
        {
            get
            {
                // The page size is stored under a shared preference key rather than the report's
                // own group, so other reports may also read and write it.
                FloorPlanReportPageType pageType = (FloorPlanReportPageType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ReportPageSize, PreferenceTypes.UserSpecific);
                // When the metric system is off, the stored size is shown as its imperial
                // equivalent. The stored value itself is left unchanged.
                if (!ProjectModelView.IsMetricSystemEnabled)
                {
                    return ReportUtility.GetEquivalentImperialPageSize(pageType);
                }
                return pageType;
            }
            set
            {
                // The check compares against the mapped getter value, while the raw value is what
                // gets stored. Choosing the size the getter already shows therefore does nothing.
                if (this.SelectedPageSize != value)
                {
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.ReportPageSize, PreferenceTypes.UserSpecific, value);
                    base.RaisePropertyChangedEvent("SelectedPageSize");
                    PublishReportParamsChanged(ReportType.SequenceOfOperations);
                }
            }
        }

        /// <summary>
        /// Flags only the SequenceOfOperations entry from ReportOption.GetAllOptions(false) as
        /// needing a refresh, and sets that flag before handing on to the base implementation.
        /// </summary>
        protected override void PublishReportPrintPageNumbersChanged()
        {
            //Mark reports as RefreshRequired because of change in setting of print page numbers which may impact number of report pages for these reports.
            ReportOption.GetAllOptions(false)
                .Where(report => report.ReportType == ReportType.SequenceOfOperations)
                .FirstOrDefault()
                .IsReportRefreshRequired = true;

            // The base implementation runs after the flag is set, so whatever it triggers already
            // sees the report marked for refresh.
            base.PublishReportPrintPageNumbersChanged();
        }
    }

    /// <summary>
    /// This is a helper class which keeps track of area index and control device index.
    /// Area index indicates the index of the current area being processed for SOP Report
    /// and Control Device index indicates the current index of the control device in the current area
    /// which is being processed for SOP report.
    /// </summary>
    class IndexPosition
    {
        /// <summary>
        /// A plain mutable pair of indices with no checks, so any int, including a negative one, is
        /// accepted.
        /// </summary>
        int areaIndex;
        int controlDeviceIndex;

        /// <summary>
        /// The parameters come in the order control device index then area index, which is the
        /// reverse of the order the fields are declared in, so callers must match this order.
        /// </summary>
        public IndexPosition(int controlDeviceIndex, int areaIndex)
        {
            this.areaIndex = areaIndex;
            this.controlDeviceIndex = controlDeviceIndex;
        }

        public int AreaIndex
        {
            get
            {
                return this.areaIndex;
            }
            set
            {
                this.areaIndex = value;
            }
        }

        public int ControlDeviceIndex
        {
            get
            {
                return this.controlDeviceIndex;
            }
            set
            {
                this.controlDeviceIndex = value;
            }
        }
    }

    /// <summary>
    /// Shows each row's "Value" text in an auto-width column that has no column header.
    /// </summary>
    public class SequenceOfOperationsContentAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Fixed at construction time. It decides whether Style returns the light-gray cell style
        /// or falls back to the base style.
        /// </summary>
        private readonly bool IsColorBackground = false;
        public SequenceOfOperationsContentAccessor(bool isColorBackground)
        {
            this.IsColorBackground = isColorBackground;
        }
        public override string Style
        {
            get
            {
                if (this.IsColorBackground)
                {
                    return "LightGrayBackGroundCellStyle";
                }
                return base.Style;
            }
        }

        public override string Name
        {
            get
            {
                return "Content";
            }
        }

        public override object GetValue(object parameter)
        {
            // Anything that isn't a DataRow, including null, gives a null cell value rather than
            // an exception.
            System.Data.DataRow dataRow = parameter as System.Data.DataRow;

            if (dataRow != null)
            {
                // The row must have a "Value" column. Its content is turned into text with
                // ToString, whatever its stored type.
                return dataRow["Value"].ToString();
            }

            return null;
        }

        /// <summary>
        /// Returns the column width for this accessor
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // An Auto width lets the content column grow to fit its text, while the header column
            // beside it keeps a fixed width.
            return new GridLength(1, GridUnitType.Auto);
        }

        public override bool GetIfColumnHeaderRequired()
        {
            return false;
        }

        public override bool GetIfColumnHeaderRequired(ReportGroupBy reportGroupBy)
        {
            return false;
        }
    }

    /// <summary>
    /// Draws a vertical header label that spans rowSpan rows of content, in a column with the fixed
    /// width HeaderColumnWidth.
    /// </summary>
    public class SequenceOfOperationsHeaderAccessor : ReportColumnAccessor
    {
        private const double Padding = 3;
        private const double Thickness = 1;

        /// <summary>
        /// This width is internal, so other report code in the same assembly can read the header
        /// column's width.
        /// </summary>
        internal const double HeaderColumnWidth = 60;

        private readonly int rowSpan;
        private readonly double height;

        public SequenceOfOperationsHeaderAccessor(int rowSpanCount, double headerHeight)
        {
            this.rowSpan = rowSpanCount;
            this.height = headerHeight;
        }

        public override string Name
        {
            get
            {
                return "Header";
            }
        }

        public override object GetValue(object parameter)
        {
            System.Data.DataRow dataRow = parameter as System.Data.DataRow;

            // The label height subtracts two borders and two paddings from the header height. For
            // a height of 100, that gives 100 − (1×2 + 3×2) = 92.
            return new ContentControl()
            {
                Style = ReportUtility.GetResource<Style>("VerticalHeaderStyle"),
                Content = dataRow["Header"],
                Height = this.height - (Thickness * 2 + Padding * 2),
            };
        }

        /// <summary>
        /// Returns the row span count
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="firstRow"></param>
        /// <returns></returns>
        public override int GetRowSpan(object parameter, bool firstRow)
        {
            // A DataRow always spans the row count given to the constructor, whatever the value of
            // firstRow.
            if (parameter is System.Data.DataRow)
            {
                return this.rowSpan;
            }

            // Any other parameter falls back to the base row span. The one-argument overload is
            // used here, so firstRow isn't passed on.
            return base.GetRowSpan(parameter);
        }

        /// <summary>
        /// Returns the column width for this accessor
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // GridLength with a single number gives a fixed pixel width of 60, unlike the Auto
            // width of the content column.
            return new GridLength(HeaderColumnWidth);
        }

        public override bool GetIfColumnHeaderRequired()
        {
            return false;
        }

        public override bool GetIfColumnHeaderRequired(ReportGroupBy reportGroupBy)
        {
            return false;
        }
    }
}
