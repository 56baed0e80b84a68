/*
 * Drives the floor-plan preview of a graphical report. It loads the selected sheet's image and
 * drawing canvas through a renderer supplied by a derived class, and it exposes zoom, the pan
 * transform and quick-zoom rectangles for binding. The constructor already reads the abstract
 * common-data and layout-data properties. A refresh event for this UI context reloads the preview
 * on the dispatcher at background priority while a busy indicator shows, whereas a change of
 * selected sheet reloads synchronously and pumps the message queue so the indicator can draw.
 * After every reload, ApplyTransformCommandInvoker is flipped to signal the view to apply the
 * transform again.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public abstract class GraphicalRCPViewModel : ViewModelBase
    {
        private IShape floorPlanCanvas;
        private ImageSource selectedImage;
        private bool isFloorPlanImageMissing = false;
        private GraphicalSheet selectedGraphicalFloorPlan;
        /// <summary>
        /// Stays empty until the view sends a quick zoom-in command; each new rectangle tells the
        /// view which area to zoom into.
        /// </summary>
        private Rect quickZoomInArea = Rect.Empty;
        private Rect quickZoomOutArea = Rect.Empty;
        /// <summary>
        /// Its value means nothing by itself; only the flips matter, and each one signals the view.
        /// </summary>
        private bool applyTransformCommandInvoker = false;

        protected GraphicalRCPViewModel()
        {
            // Runs in the base constructor, so the overrides of the abstract properties are called
            // before derived constructor bodies run and must not rely on anything those bodies
            // assign.
            AddPropertyChangeListener(GraphicalReportCommonData, ReportViewCommonData_PropertyChanged);
            AddPropertyChangeListener(GraphicalLayoutReportData, ReportData_PropertyChanged);
            // Layer visibility is synced from preferences here at creation and again on every
            // visible refresh.
            GraphicalLayoutReportData.UpdateLayerStateFromPreferences(LayerControlerType);
        }

        /// <summary>
        /// Gets the quick zoom area change command.
        /// </summary>
        public ICommand QuickZoomAreaChangeCommand { get; private set; }

        public LoopLayoutMode LayoutMode
        {
            get { return GraphicalReportCommonData.LayoutMode; }
            set { GraphicalReportCommonData.LayoutMode = value; }
        }

        public HandlerType SelectedHandlerType
        {
            get { return GraphicalReportCommonData.SelectedHandlerType; }
            set { GraphicalReportCommonData.SelectedHandlerType = value; }
        }

        public IShape FloorPlanCanvas
        {
            get { return floorPlanCanvas; }
            private set
            {
                // Uses reference comparison, so only a different canvas instance raises a change.
                if (!ReferenceEquals(floorPlanCanvas, value))
                {
                    floorPlanCanvas = value;
                    RaisePropertyChangedEvent("FloorPlanCanvas");
                }
            }
        }

        public ImageSource SelectedImage
        {
            get { return selectedImage; }
            set
            {
                // Passes when the reference changes or when both values are null, so a repeated
                // missing image still re-raises both notifications.
                if (!ReferenceEquals(value, selectedImage)
                        || (selectedImage == null && value == null))
                {
                    // Force an update of the transform matrix any time the background image is updated to prevent
                    // 'orphaned' transformations.
                    RaisePropertyChangedEvent("TransformMatrix");

                    selectedImage = value;
                    OnPropertyChanged("SelectedImage");
                }
            }
        }

        public bool IsFloorPlanImageMissing
        {
            get
            {
                return isFloorPlanImageMissing;
            }

            private set
            {
                if (isFloorPlanImageMissing != value)
                {
                    isFloorPlanImageMissing = value;
                    RaisePropertyChangedEvent("IsFloorPlanImageMissing");
                }
            }
        }

        public double EditingModeZoomLevel
        {
            get
            {
                return (GraphicalReportCommonData.EditingModeZoomLevel);
            }
            set
            {
                GraphicalReportCommonData.EditingModeZoomLevel = value;
            }
        }

        /// <summary>
        /// Gets or sets FitToContainerCommandInvoker to trigger fit to container command to fit drawing in full preview area.
        /// </summary>
        public bool FitToContainerCommandInvoker
        {
            get
            {
                return (GraphicalReportCommonData.FitToContainerCommandInvoker);
            }
            set
            {
                GraphicalReportCommonData.FitToContainerCommandInvoker = value;
            }
        }

        public bool ApplyTransformCommandInvoker
        {
            get { return (applyTransformCommandInvoker); }
            set
            {
                if (applyTransformCommandInvoker != value)
                {
                    applyTransformCommandInvoker = value;
                    OnPropertyChanged("ApplyTransformCommandInvoker");
                }
            }
        }

        public uint MinZoomLevel
        {
            get
            {
                return (uint)FloorPlanUtilities.GetMinimumZoomLevel();
            }
        }

        public uint MaxZoomLevel
        {
            get
            {
                return (uint)FloorPlanUtilities.GetMaximumZoomLevel();
            }
        }

        public Matrix TransformMatrix
        {
            // The pan and zoom transform is stored on the selected sheet itself, so each sheet
            // keeps its own view.
            get { return GraphicalReportCommonData.SelectedGraphicalFloorPlan.TransformMatrix; }

            set
            {
                GraphicalReportCommonData.SelectedGraphicalFloorPlan.TransformMatrix = value;
                RaisePropertyChangedEvent("TransformMatrix");
            }
        }

        public double CanvasIconOpacity
        {
            get { return GraphicalReportCommonData.CanvasIconOpacity; }
            set
            {
                // Updating the opacity from the view is intentionally not supported.
            }
        }
        public Rect QuickZoomInArea
        {
            get
            {
                return quickZoomInArea;
            }
            set
            {
                if (quickZoomInArea != value)
                {
                    quickZoomInArea = value;
                    OnPropertyChanged("QuickZoomInArea");
                }
            }
        }

        public Rect QuickZoomOutArea
        {
            get
            {
                return quickZoomOutArea;
            }
            set
            {
                if (quickZoomOutArea != value)
                {
                    quickZoomOutArea = value;
                    OnPropertyChanged("QuickZoomOutArea");
                }
            }
        }

        public GenerateHandlerDelegate GenerateHandlerDelegate
        {
            get
            {
                // Each read creates a new delegate bound to GenerateHandler.
                return new GenerateHandlerDelegate(GenerateHandler);
            }
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            QuickZoomAreaChangeCommand = new DelegateCommand<QuickZoomAreaCommandParameters>(OnQuickZoomAreaChanged);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter lets only refresh events for this view model's UIContext through.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(RefreshReport, (UICommunicationType)QuantumResiUICommunicationType.RefreshReport, (args) => args.UIContext == UIContext);
        }

        protected abstract IGraphicalReportCommonDataForView GraphicalReportCommonData { get; }

        protected abstract IGraphicalReportLayoutData GraphicalLayoutReportData { get; }

        protected override void OnDispose()
        {
            base.OnDispose();
            // Removes the layer info registered under this view's layer controller type.
            LayerInfoManager.Instance.RemoveLayerInfos(LayerControlerType);
        }

        protected abstract FloorPlanRendererBase Renderer { get; }
        protected abstract LayerControlerType LayerControlerType { get; }

        public IHandler GenerateHandler(HandlerType handlerType)
        {
            // Each handler takes the zoom level and icon opacity current at the moment it is
            // created.
            return HandlerFactory.GenerateHandler(handlerType, EditingModeZoomLevel, CanvasIconOpacity);
        }


        private void RefreshReport(UICommunicationEventArgs eventArgs)
        {
            //Check if report is current displaying 
            if (eventArgs.Data is ReportOption && (eventArgs.Data as ReportOption).IsReportVisible)
            {
                GraphicalLayoutReportData.UpdateLayerStateFromPreferences(LayerControlerType);
  
                // Show the busy indicator while we're updating the content.
                GraphicalReportCommonData.SetBusyIndicatorStatus(true, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SpinnerText_PleaseWait));

                // The reload is deferred at background priority so the busy indicator set above
                // can render before the work blocks the UI thread; the new object is only the
                // callback's parameter, which the callback ignores.
                Dispatcher.BeginInvoke(new DispatcherOperationCallback(
                    delegate (object param)
                    {
                        OnFloorPlanChanged();
                        ApplyTransformCommandInvoker = !ApplyTransformCommandInvoker;
                        GraphicalReportCommonData.SetBusyIndicatorStatus(false);

                        return null;
                    }), DispatcherPriority.Background, new object());
            }
        }
        private void OnSelectedFloorPlanChanged()
        {
            // Show the busy indicator while we're updating the content.
            GraphicalReportCommonData.SetBusyIndicatorStatus(true);
            // A sheet whose transform is still identity has never been panned or zoomed, so its
            // transform is reset after loading, while a sheet with a saved transform keeps it.
            bool resetTransorm = GraphicalReportCommonData.SelectedGraphicalFloorPlan.TransformMatrix.IsIdentity;
            // Processes pending dispatcher work so the busy indicator appears before the
            // synchronous reload starts.
            Belridor.Gulliver.UIFramework.WpfCore.Utils.UtilityFunctions.DoEventsV2();

            OnFloorPlanChanged(resetTransorm);
            ApplyTransformCommandInvoker = !ApplyTransformCommandInvoker;

            GraphicalReportCommonData.SetBusyIndicatorStatus(false);
            // Pumped again so that hiding the indicator and the new content render straight away.
            Belridor.Gulliver.UIFramework.WpfCore.Utils.UtilityFunctions.DoEventsV2();
        }

        private void OnFloorPlanChanged(bool resetTransorm = false)
        {
            selectedGraphicalFloorPlan = GraphicalReportCommonData.SelectedGraphicalFloorPlan;

            // The renderer returns the image, the canvas and the missing-image flag together in
            // one result.
            FloorPlanImageLoadingResult fetchResult = Renderer.TryToGetFloorPlanImage(selectedGraphicalFloorPlan);
            IsFloorPlanImageMissing = fetchResult.IsFloorPlanImageMissing;

            // The transform is reset only when an image was actually loaded.
            if (resetTransorm && fetchResult.ImageSource != null)
            {
                selectedGraphicalFloorPlan.TransformMatrix = Matrix.Identity;
            }

            // Comes after the reset so that the TransformMatrix notification raised by
            // SelectedImage reads the reset matrix.
            SelectedImage = fetchResult.ImageSource;
            FloorPlanCanvas = fetchResult.FloorPlanCanvas;
            UpdateScaleForCanvas();
        }

        private void UpdateScaleForCanvas()
        {
            // The scale factor only applies when the canvas is a DrawingCanvas; other IShape kinds
            // are left as they are.
            if (selectedGraphicalFloorPlan != null)
            {
                var drawingCanvas = FloorPlanCanvas as DrawingCanvas;
                if (drawingCanvas != null)
                {
                    drawingCanvas.FloorPlanScaleFactorProvider.FloorPlanScaleFactor = FloorPlanUtilities.GetFloorScaleFactor(selectedGraphicalFloorPlan);
                }
            }
        }

        private void ReportViewCommonData_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Every common-data change is re-raised under the same name, because several
            // properties here pass through to that object.
            RaisePropertyChangedEvent(e.Value.PropertyName);

            if (e.Value.PropertyName == "SelectedGraphicalFloorPlan")
            {
                OnSelectedFloorPlanChanged();
            }

            // Changes to zoom, fit-to-container or the selected sheet, or a switch into preview layout
            // mode, cancel the active input handler.
            if (e.Value.PropertyName == "EditingModeZoomLevel" ||
                e.Value.PropertyName == "FitToContainerCommandInvoker" ||
                e.Value.PropertyName == "SelectedGraphicalFloorPlan"
                || (e.Value.PropertyName == "LayoutMode"
                && LayoutMode == LoopLayoutMode.Preview))
            {
                // Reset the selected handler type (Zoom, etc...)
                SelectedHandlerType = HandlerType.NONE;
            }
        }

        private void ReportData_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == "SelectedFloorPlanReportPageType")
            {
                // A page-type change resets the transform of every graphical item in the project,
                // not just the selected one, so every sheet starts unzoomed on the new page
                // layout.
                foreach (GraphicalSheet graphicalItem in Project.Fetch().GetFloorPlanGraphicalItems())
                {
                    graphicalItem.TransformMatrix = Transform.Identity.Value;
                }
            }
        }

        private void OnQuickZoomAreaChanged(QuickZoomAreaCommandParameters zoomAreaParameter)
        {
            // Zoom operations other than ZoomIn and ZoomOut are ignored.
            if (zoomAreaParameter.ZoomOperation == ZoomOperation.ZoomIn)
            {
                QuickZoomInArea = zoomAreaParameter.Rectangle;
            }
            else if (zoomAreaParameter.ZoomOperation == ZoomOperation.ZoomOut)
            {
                QuickZoomOutArea = zoomAreaParameter.Rectangle;
            }
        }
    }
}
