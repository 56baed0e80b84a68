/*
 * Base view model for a report page's legend; it tells the view when to re-read the legend items
 * and layout sizes, which subclasses compute. It listens to the common report data for
 * page-selection and preview-zoom changes, and to the layout data through a subclass handler. It
 * also listens for a RefreshReport UI event limited to its own UI context. Each refresh trigger
 * re-announces LegendCollection and the column count, width and height together.
 */
using System.Collections;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Represents the view model for a graphical floor plan report page's legend.
    /// </summary>
    public abstract class GraphicalLegendViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Gets a collection of legend items to display.
        /// </summary>
        public abstract ICollection LegendCollection { get; }

        /// <summary>
        /// Gets or sets the width of a single column of legend items.
        /// </summary>
        public abstract double LegendColumnWidth { get; set; }

        /// <summary>
        /// Gets or sets the height of the legend.
        /// </summary>
        public abstract double LegendHeight { get; set; }

        /// <summary>
        /// Gets or sets the number of columns of legend items.
        /// </summary>
        public abstract int LegendColumnCount { get; set; }

        #endregion Properties

        #region Protected Members

        /// <summary>
        /// The report layout data.
        /// </summary>
        protected abstract IGraphicalReportLayoutData GraphicalLayoutReportData { get; }

        /// <summary>
        /// The report common data.
        /// Provides common properties for the report data and view.
        /// </summary>
        protected abstract IGraphicalReportCommonData ReportCommonData { get; }

        /// <summary>
        /// Handles property changed events of the report layout data.
        /// </summary>
        /// <param name="e">The property change event arguments.</param>
        protected abstract void ReportData_PropertyChanged(PropertyChangeEventArgs e);

        #endregion Protected Members

        /// <summary>
        /// Initializes a new instance of the GraphicalLegendViewModel class.
        /// </summary>
        protected GraphicalLegendViewModel()
        {
            // Both abstract properties are read here, during base construction, so subclasses must
            // be able to return them before their own constructors run.
            AddPropertyChangeListener(ReportCommonData, ReportViewCommonData_PropertyChanged);
            AddPropertyChangeListener(GraphicalLayoutReportData, ReportData_PropertyChanged);
        }

        /// <summary>
        /// Configures the UI event subscriptions for the current view model.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter passes only events raised for this view model's UIContext; events for
            // other contexts are ignored.
            SubscribeToUICommunicationEvent<UICommunicationEvent>
                (RefreshReport, (UICommunicationType)QuantumResiUICommunicationType.RefreshReport,
                args => args.UIContext == UIContext);
        }

        /// <summary>
        /// Handles property changed events of the Report View Common Data.
        /// </summary>
        /// <param name="e"></param>
        private void ReportViewCommonData_PropertyChanged(PropertyChangeEventArgs e)
        {
            switch (e.Value.PropertyName)
            {
                // A newly selected sheet can change which legend items apply, so the collection
                // and its layout values are announced again.
                case "SelectedGraphicalFloorPlan":
                    OnPropertyChanged("LegendCollection");
                    UpdateLegendParameters();
                    break;

                case "PreviewModeZoomLevel":
                    // Only a change to the preview zoom announces ResizingTrackerRange; changes to
                    // the editing zoom are ignored.
                    OnPropertyChanged("ResizingTrackerRange");
                    break;
            }
        }

        /// <summary>
        /// Refreshes the report if it is currently visible.
        /// </summary>
        /// <param name="eventArgs">Event args of the UI Communication Event indicating a need to refresh the report.</param>
        private void RefreshReport(UICommunicationEventArgs eventArgs)
        {
            // Data that is not a ReportOption is treated like a hidden report and ignored.
            ReportOption reportData = eventArgs.Data as ReportOption;

            // Refresh only if this QuantumDesignerView is visible on the UI.
            if (reportData != null && reportData.IsReportVisible)
            {
                OnPropertyChanged("LegendCollection");
                UpdateLegendParameters();
            }
        }

        /// <summary>
        /// Updates the legend parameters.
        /// </summary>
        private void UpdateLegendParameters()
        {
            // Only raises notifications; the values themselves come from the subclass getters when
            // the view reads them.
            OnPropertyChanged("LegendColumnCount");
            OnPropertyChanged("LegendColumnWidth");
            OnPropertyChanged("LegendHeight");
        }
    }
}
