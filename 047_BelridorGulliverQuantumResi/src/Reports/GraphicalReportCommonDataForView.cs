/*
 * Adds the on-screen view state for a graphical report on top of the shared selection data:
 * separate zoom levels for editing and preview, a fit-to-container flag, the handler type of a
 * multi-selection, and a busy indicator with its status text. Each setter raises PropertyChanged
 * with its own name, and the busy indicator can be changed only through SetBusyIndicatorStatus.
 * PagesBefore and PagesAfter override only their getters, which return the base values, while the
 * setters are inherited unchanged. Icon opacity is a fixed value and the culture is taken from
 * ReportUtilities.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Globalization;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Contains View settings for the Graphical report.
    /// </summary>
    public abstract class GraphicalReportCommonDataForView<T> : GraphicalReportCommonData<T>, IGraphicalReportCommonDataForView
        where T : GraphicalReportCommonDataForView<T>
    {
        #region Private Variables

        /// <summary>
        /// Both zoom levels start at 100.0 and are stored apart, so each mode keeps its own value.
        /// </summary>
        private double editingModeZoomLevel = 100.0;
        private double previewModeZoomLevel = 100.0;

        /// <summary>
        /// Will track whether FitToContainer command is invoked.
        /// </summary>
        private bool fitToContainerCommandInvoker;

        /// <summary>
        /// Value indicating whether the busy indicator is visible.
        /// </summary>
        private bool isBusyIndicatorVisible;

        /// <summary>
        /// The status to be shown in the busy indicator.
        /// </summary>
        private string busyIndicatorStatus = string.Empty;

        /// <summary>
        /// Starts as NONE until a selection sets it.
        /// </summary>
        private HandlerType selectedHandlerType = HandlerType.NONE;

        #endregion Private Variables

        #region Abstract Methods

        public abstract void ClearData();

        #endregion Abstract Methods

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        protected GraphicalReportCommonDataForView()
        {
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Gets or sets the zoom level in Preview mode.
        /// </summary>
        public double PreviewModeZoomLevel
        {
            get { return previewModeZoomLevel; }

            set
            {
                // Exact double comparison, so any different value, however small the change,
                // raises the notification.
                if (previewModeZoomLevel != value)
                {
                    previewModeZoomLevel = value;
                    OnPropertyChanged("PreviewModeZoomLevel");
                }
            }
        }

        /// <summary>
        /// Gets or sets the zoom level in Editing mode.
        /// </summary>
        public double EditingModeZoomLevel
        {
            get { return editingModeZoomLevel; }

            set
            {
                if (editingModeZoomLevel != value)
                {
                    editingModeZoomLevel = value;
                    OnPropertyChanged("EditingModeZoomLevel");
                }
            }
        }

        /// <summary>
        /// Gets or sets value which indicates whether FitToContainer is Invoked.
        /// </summary>
        public bool FitToContainerCommandInvoker
        {
            get { return fitToContainerCommandInvoker; }

            set
            {
                if (fitToContainerCommandInvoker != value)
                {
                    fitToContainerCommandInvoker = value;
                    OnPropertyChanged("FitToContainerCommandInvoker");
                }
            }
        }

        /// <summary>
        /// Gets or sets the handler type - to remember the handler type of the selected items(in multi selection).
        /// </summary>
        public HandlerType SelectedHandlerType
        {
            get
            {
                return selectedHandlerType;
            }

            set
            {
                if (selectedHandlerType != value)
                {
                    selectedHandlerType = value;
                }

                // Unlike the other setters, the notification is raised on every assignment, even
                // when the value is the same.
                OnPropertyChanged("SelectedHandlerType");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the busy indicator is visible.
        /// </summary>
        public bool IsBusyIndicatorVisible
        {
            get
            {
                return isBusyIndicatorVisible;
            }

            // Private setter; outside code changes this through SetBusyIndicatorStatus.
            private set
            {
                if (isBusyIndicatorVisible != value)
                {
                    isBusyIndicatorVisible = value;
                    OnPropertyChanged("IsBusyIndicatorVisible");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating the status to be shown in the busy indicator.
        /// </summary>
        public string BusyIndicatorStatus
        {
            get
            {
                return busyIndicatorStatus;
            }

            private set
            {
                if (busyIndicatorStatus != value)
                {
                    busyIndicatorStatus = value;
                    OnPropertyChanged("BusyIndicatorStatus");
                }
            }
        }

        // Note - Opacity of the icons are not changing to 1 even if canvas has the focus when required.
        // So for now, making the opacity static.
        /// <summary>
        /// Gets the opacity for all icons in the report
        /// </summary>
        public double CanvasIconOpacity
        {
            get
            {
                return 0.8;
            }
        }

        /// <summary>
        /// Gets the current culture info for the report.
        /// This values should be returned based on the current culture selected for the application,
        /// or can be set to a custom culture info that needs to be applied for the reports.
        /// </summary>
        public CultureInfo ReportCultureInfo
        {
            // Delegates to ReportUtilities.ReportCultureInfo, the same culture the report document
            // uses to format its watermark text.
            get { return ReportUtilities.ReportCultureInfo; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Sets the busy indicator visibility and status.
        /// </summary>
        /// <param name="isVisible">Value indicating whether the busy indicator is visible.</param>
        public void SetBusyIndicatorStatus(bool isVisible)
        {
            // Uses the localized floor-plan loading message from the I18N reader as the status
            // text.
            SetBusyIndicatorStatus(isVisible, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Busy_LoadingFloorPlan));
        }

        /// <summary>
        /// Sets the busy indicator visibility and status.
        /// </summary>
        /// <param name="isVisible">Value indicating whether the busy indicator is visible.</param>
        /// <param name="statusMessage">The status to be shown in the busy indicator.</param>
        public void SetBusyIndicatorStatus(bool isVisible, string statusMessage)
        {
            // The status is set before visibility, so the text is already in place when the
            // indicator is announced as shown.
            BusyIndicatorStatus = statusMessage;
            IsBusyIndicatorVisible = isVisible;
        }

        /// <summary>
        /// RaisePropertyChanged.
        /// </summary>
        /// <param name="propertyName"></param>
        public void RaisePropertyChanged(string propertyName)
        {
            // Lets outside code raise PropertyChanged for any name, since OnPropertyChanged is
            // protected.
            OnPropertyChanged(propertyName);
        }

        #endregion Public Methods

        /// <summary>
        /// Gets or sets Pages before.
        /// </summary>
        public override int PagesBefore
        {
            // Only the getter is overridden; assignments still go to the inherited base setter.
            get { return base.PagesBefore; }
        }

        /// <summary>
        /// Gets or sets Pages after.
        /// </summary>
        public override int PagesAfter
        {
            get { return base.PagesAfter; }
        }
    }
}
