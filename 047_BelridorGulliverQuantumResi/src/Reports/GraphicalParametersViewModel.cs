/*
 * Exposes the report page type and the floor-plan fade level as bindable report parameters, with
 * the page type stored on a layout-data object that a derived class supplies. The fade level is
 * kept here as a number but shown and edited as text. A fixed set of options built from an enum
 * supplies labelled values, and any other text is parsed from its leading digits. An accepted
 * change first notifies the derived class and then publishes a report-parameters change. Page-type
 * changes are forwarded only after Initialize attaches the listener, and OnDispose detaches it and
 * clears the layout data.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public abstract class GraphicalParametersViewModel : ReportParametersViewModelBase
    {
        /// <summary>
        /// Built on the first read of FloorPlanFadedOptions and kept afterwards; null means it has
        /// not been built yet.
        /// </summary>
        private List<FloorPlanFadedOptionInfo> floorPlanFadedOptions = null;
        /// <summary>
        /// The current fade level; the setter of SelectedFloorPlanFadedValue only stores values
        /// from 0 to 100.
        /// </summary>
        protected double selectedFloorPlanFadedValue;

        private const double minimumFloorPlanFadedValue = 0;
        private const double maximumFloorPlanFadedValue = 100;

        public ReadOnlyCollection<FloorPlanReportPageInfoItem> FloorPlanReportPageInfoItemList
        {
            get { return GraphicalLayoutReportData.FloorPlanReportPageInfoItemList; }
        }

        public FloorPlanReportPageType SelectedFloorPlanReportPageType
        {
            get { return GraphicalLayoutReportData.SelectedFloorPlanReportPageType; }
            set { GraphicalLayoutReportData.SelectedFloorPlanReportPageType = value; }
        }

        public ReadOnlyCollection<FloorPlanFadedOptionInfo> FloorPlanFadedOptions
        {
            get
            {
                if (floorPlanFadedOptions == null)
                {
                    floorPlanFadedOptions = new List<FloorPlanFadedOptionInfo>();

                    // Each enum member's numeric value becomes the option's value and is also
                    // formatted into the localized label, followed by the member's display string.
                    foreach (Enum option in Enum.GetValues(typeof(FloorPlanFadedOptionType)))
                    {
                        string fadedOptionDescription = string.Format("{0} {1}", languageManager.GetString((I18NStringKey.ReportSettings_FloorPlanFadedValueTooltip), Convert.ToInt32(option)), BelridorEnum.GetValueString(option));
                        FloorPlanFadedOptionInfo fadedOption = new FloorPlanFadedOptionInfo((FloorPlanFadedOptionType)option, fadedOptionDescription, Convert.ToDouble(option));

                        floorPlanFadedOptions.Add(fadedOption);
                    }
                }

                // Every read returns a new copy sorted highest value first, while the cached list
                // stays in enum order.
                return floorPlanFadedOptions.OrderByDescending(item => item.Value).ToList().AsReadOnly();
            }
        }

        public string SelectedFloorPlanFadedValue
        {
            get
            {
                // Uses exact double equality, so a typed value that matches no option falls back
                // to the localized text with the raw number.
                FloorPlanFadedOptionInfo selectedOption = FloorPlanFadedOptions.FirstOrDefault(option => option.Value == selectedFloorPlanFadedValue);

                if (selectedOption != null)
                {
                    return selectedOption.Description;
                }
                else
                {
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ReportSettings_FloorPlanFadedValueTooltip, selectedFloorPlanFadedValue);
                }
            }

            set
            {
                double newValue = double.NaN;
                bool isValueParsed = false;

                FloorPlanFadedOptionInfo selectedOption = FloorPlanFadedOptions.FirstOrDefault(option => option.Description.Equals(value, StringComparison.CurrentCultureIgnoreCase));

                if (selectedOption != null)
                {
                    newValue = selectedOption.Value;
                    isValueParsed = true;
                }
                else
                {
                    // Only the leading digits are parsed. "40%" gives 40 and "37.5" gives 37, but
                    // "-5" or ".5" leave an empty string and parsing fails.
                    isValueParsed = double.TryParse(new string(value.TakeWhile(a => char.IsDigit(a)).ToArray()), out newValue);
                }

                // Applied only when parsed, different from the current value and within 0 to 100,
                // so "150" parses but is rejected.
                if (isValueParsed && (selectedFloorPlanFadedValue != newValue) && ((minimumFloorPlanFadedValue <= newValue) && (newValue <= maximumFloorPlanFadedValue)))
                {
                    selectedFloorPlanFadedValue = newValue;

                    OnSelectedFloorPlanFadedValueChanged(selectedFloorPlanFadedValue);
                    PublishReportParamsChanged(ParametersReportType);
                }

                // Raised even when the input was rejected, so the bound text goes back to showing
                // the current value.
                OnPropertyChanged("SelectedFloorPlanFadedValue");
            }
        }

        /// <summary>
        /// Used to initialize the view model and do any necessary configurations.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            OnInitialize();

            GraphicalLayoutReportData.PropertyChanged += LoopLayoutReportData_PropertyChanged;
        }

        private void LoopLayoutReportData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only page-type changes are forwarded, and they are re-raised here because the
            // property passes straight through to the layout data.
            if (e.PropertyName == "SelectedFloorPlanReportPageType")
            {
                PublishReportParamsChanged(ParametersReportType);
                OnPropertyChanged(e.PropertyName);
            }
        }

        protected override void PublishReportPrintPageNumbersChanged()
        {
            // Flags the report option for this report type so it is regenerated, before the base
            // publishes the page-number change.
            ReportOption.GetAllOptions().Where(report => report.ReportType == ParametersReportType).FirstOrDefault().IsReportRefreshRequired = true;
            base.PublishReportPrintPageNumbersChanged();
        }

        /// <summary>
        /// Property which returns the graphical layout report data.
        /// </summary>
        protected abstract IGraphicalReportLayoutData GraphicalLayoutReportData { get; }

        /// <summary>
        /// Releases unmanaged and managed resources.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            // Removes the handler attached in Initialize before the shared data is cleared.
            GraphicalLayoutReportData.PropertyChanged -= LoopLayoutReportData_PropertyChanged;
            GraphicalLayoutReportData.ClearData();
        }

        protected abstract void OnInitialize();
        protected abstract void OnSelectedFloorPlanFadedValueChanged(double value);
    }
}
