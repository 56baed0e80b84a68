/*
 * Holds the PoE connection report parameters: floors per page and page size. Floors per page is
 * stored on the shared PoEReportCommonData singleton. Page size is stored as a user preference.
 * Initialize fills the page-size list before it checks the stored preference against it. A changed
 * value raises a property change and publishes a report-parameters change for the PoE connection
 * report. Refresh-status events from the report center cause TotalFloors to be re-read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// ReportParameters View Model Class.
    /// </summary>
    [BelridorLogging]
    public class PoEConnectionReportParametersViewModel : ReportParametersViewModelBase
    {
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            // The base is initialized first. Then populatePageSizes must run before
            // initializePageType, because a null PageSizes makes initializePageType skip its
            // validation.
            base.Initialize();
            populatePageSizes();

            initializePageType();

            // The report type is set last, after the page-size preference has been checked.
            ParametersReportType = ReportType.PoEConnectionReport;
        }

        /// <summary>
        /// ConfigureEventSubscriptions
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Only UpdateReportRefreshStatus events whose UIEventArgs context is ReportCenter
            // reach the handler. The filter casts the args to UIEventArgs<object>.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(onReportRefreshStatusUpdate,
                UICommunicationType.UpdateReportRefreshStatus,
                args => ((UIEventArgs<object>)args).UIContext == QuantumResiUIContext.ReportCenter);
        }

        /// <summary>
        /// Gets or sets FloorsPerPage.
        /// </summary>
        public int FloorsPerPage
        {
            // The value lives on the PoEReportCommonData singleton, so every reader of that
            // singleton sees the same floors per page.
            get => Singleton<PoEReportCommonData>.Instance.FloorsPerPage;
            set
            {
                // Setting the same value does nothing. This avoids needless change notifications
                // and report refreshes.
                if (Singleton<PoEReportCommonData>.Instance.FloorsPerPage != value)
                {
                    Singleton<PoEReportCommonData>.Instance.FloorsPerPage = value;
                    OnPropertyChanged(nameof(FloorsPerPage));
                    // After the notification, the change is published for
                    // ReportType.PoEConnectionReport so the report can rebuild.
                    PublishReportParamsChanged(ReportType.PoEConnectionReport);
                }
            }
        }

        /// <summary>
        /// Gets the project's floor count, kept on the PoEReportCommonData singleton as FloorsPerPage is.
        /// </summary>
        public int TotalFloors => Singleton<PoEReportCommonData>.Instance.TotalFloorCount;

        /// <summary>
        /// Gets or sets PageSizes.
        /// </summary>
        public List<FloorPlanReportPageType> PageSizes { get; private set; }

        /// <summary>
        /// Gets or sets SelectedPageSize.
        /// </summary>
        public FloorPlanReportPageType SelectedPageSize
        {
            // Each read fetches the stored preference and casts it to FloorPlanReportPageType. No
            // value is cached here.
            get => (FloorPlanReportPageType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ReportPageSizeForFloorsConnectionDiagram, PreferenceTypes.ReportPageSizeForFloorsConnectionDiagram);
            set
            {
                // The current value is read back through the getter. Assigning the value already
                // stored neither writes nor publishes.
                if (SelectedPageSize != value)
                {
                    // The new size is written to the preference before the notification, so
                    // bindings that re-read the property get the new value. It is not checked
                    // against PageSizes.
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.ReportPageSizeForFloorsConnectionDiagram, PreferenceTypes.ReportPageSizeForFloorsConnectionDiagram, value);
                    RaisePropertyChangedEvent(nameof(SelectedPageSize));
                    PublishReportParamsChanged(ReportType.PoEConnectionReport);
                }
            }
        }

        /// <summary>
        /// Logger obtained from BelridorLogging for this type.
        /// </summary>
        private static ILogger<PoEConnectionReportParametersViewModel> Log => BelridorLogging<PoEConnectionReportParametersViewModel>.Log;

        private void onReportRefreshStatusUpdate(UICommunicationEventArgs obj)
        {
            // Only the TotalFloors notification is raised, so bindings re-read it after a report
            // refresh.
            RaisePropertyChangedEvent(nameof(TotalFloors));
        }

        private void populatePageSizes()
        {
            // Four fixed page types, e-drawing and industry-standard in both Arch D 24x36 and A3,
            // in the order the list exposes them.
            PageSizes = new List<FloorPlanReportPageType>() { FloorPlanReportPageType.EDrawing_Arch_D_24X36, FloorPlanReportPageType.IndustryStandard_Arch_D_24X36, FloorPlanReportPageType.EDrawing_A3_29_7x42, FloorPlanReportPageType.IndustryStandard_A3_29_7x42 };
        }

        private void initializePageType()
        {

            // The stored page size is read first, so that a value outside the offered list can be
            // replaced.
            var pageType = (FloorPlanReportPageType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ReportPageSizeForFloorsConnectionDiagram, PreferenceTypes.ReportPageSizeForFloorsConnectionDiagram);

            // A stored value that is already in the list is kept, and no preference is written.
            if (PageSizes != null && !PageSizes.Contains(pageType))
            {
                // The fallback is industry-standard Arch D 24x36, and it stays in place when the
                // project country is not metric. For example, a "US" project keeps Arch D.
                pageType = FloorPlanReportPageType.IndustryStandard_Arch_D_24X36;

                try
                {
                    // The region comes from the project's country ISO name. A metric country, such
                    // as "DE", switches the fallback to industry-standard A3.
                    var region = new RegionInfo(DomainObjects.Project.Fetch().CountryISOName);
                    if (region.IsMetric)
                        pageType = FloorPlanReportPageType.IndustryStandard_A3_29_7x42;
                }
                catch (Exception ex)
                {
                    // Any exception from fetching the project or building the RegionInfo, such as
                    // an unknown country name, is logged. The Arch D fallback is then used.
                    Log.LogError(ex);
                }
                // The chosen fallback is saved back, so later reads of SelectedPageSize return a
                // value from PageSizes.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.ReportPageSizeForFloorsConnectionDiagram, PreferenceTypes.ReportPageSizeForFloorsConnectionDiagram, pageType);
            }
        }
    }
}
