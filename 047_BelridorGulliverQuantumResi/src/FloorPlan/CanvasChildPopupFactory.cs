/*
 * Builds the pop-up views that the floor-plan canvas asks for, and pairs each view with a view
 * model as its DataContext. Views come from the service locator or the dialog service on every
 * call. Most view models are created once on first request, kept in fields and reused, so later
 * pop-ups of the same kind share one instance and whatever state it keeps. Each method either runs
 * Initialize once when the view model is created or passes fresh arguments to an Initialize
 * overload on every call. The result is cast with as ICallOutView, so a view that does not
 * implement that interface comes back as null.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.QuantumResi.FloorPlan.Popups;
using ServiceLocator = Belridor.Gulliver.UIFramework.WpfCore.Utils.ServiceLocator;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class CanvasChildPopupFactory : ICanvasChildViewProvider
    {
        /// <summary>
        /// Cached view models, one for each pop-up kind. Each is assigned only while its field is
        /// null and is never set back to null, so one instance lasts as long as this factory.
        /// </summary>
        private ConnectionOptionPopupViewModel popupViewModel = null;
        private ZoneSelectionPopupViewModel zoneSelectionPopupViewModel = null;
        private AssignDaylightRowPopupViewModel daylightRowPopupViewModel = null;
        private GenerateSOOForAreaTemplatePopupViewModel confirmationPopupViewModel = null;
        private AreaFunctionsWarningPopupViewModel areaFunctionsWarningPopupViewModel = null;
        private ShadeFabricPanelWidthPopupViewModel shadeFabricPanelPopupViewModel = null;
        private ShadeValidationMessagesViewModel shadeValidationMessagesViewModel = null;
        private ConnectionConfirmationPopupViewModel connectionConfirmationPopupViewModel = null;
        private ConnectionReOrderingConfirmationPopupViewModel connectionReOrderingConfirmationPopupViewModel = null;
        private DevicePropertiesPopupViewModel propertiesPopupViewModel = null;
        private EditOblaniaCablePopupViewModel oblaniaPopupViewModel = null;
        private WarningPopupViewModel warningPopupViewModel = null;
        private PasteOptionsViewModel pasteOptionsViewModel = null;
        private CanvasWarningViewModel canvasDeviceWarningViewModel = null;
        /// <summary>
        /// The device properties view is the only view cached here; every other method fetches a
        /// new view on each call.
        /// </summary>
        private IView devicePropertiesPopupView = null;

        /// <summary>
        /// The view and its view model both come from the service locator on every call, so nothing
        /// is reused between calls. The view model is initialized and given the parent shape before
        /// it is bound as the view's DataContext.
        /// </summary>
        public ICanvasChildView GetCanvasChildView(ChildViewType viewType, IDrawableShape parentShape, DrawingType drawingType)
        {
            ICanvasChildView view = null;
            var viewModel = (IShapeChildViewModel)null;
            switch (viewType)
            {
                case ChildViewType.ReferenceTextView:
                    view = ServiceLocator.Instance.GetView(typeof(ReferenceTextPopupView)) as ICanvasChildView;
                    viewModel = ServiceLocator.Instance.Get<ReferenceTextPopupViewModel>();
                    break;
                case ChildViewType.ShadeCallOutView:
                    view = ServiceLocator.Instance.GetView(typeof(ShadeCallOutPopupView)) as ICanvasChildView;
                    viewModel = ServiceLocator.Instance.Get<ShadeCallOutPopupViewModel>();
                    ((ShadeCallOutPopupViewModel)viewModel).setDrawingType(drawingType);
                    break;
            }
            viewModel.Initialize();
            viewModel.SetParentShape(parentShape);
            ((IView)view).DataContext = viewModel;
            return view;
        }

        /// <summary>
        /// Initialize runs only once, at creation. The view model reads its options and selection
        /// live from the ConnectionData singleton, so the reused instance still shows current data.
        /// </summary>
        public ICallOutView GetConnectionPopupView()
        {
            if (popupViewModel == null)
            {
                popupViewModel = new ConnectionOptionPopupViewModel();
                popupViewModel.Initialize();
            }

            var popupView = ServiceLocator.Instance.GetView(typeof(ConnectionOptionsPopupView));

            popupView.DataContext = popupViewModel;
            return popupView as ICallOutView;
        }

        /// <summary>
        /// The dialog service does all the work here. The dialog is prepared by its registered
        /// name, and the view for that handle is returned without setting a view model.
        /// </summary>
        public ICallOutView GetFixturePropertiesPopupView()
        {
            var dialogService = ServiceLocator.Instance.GetDialogService() as IDialogService;
            var dialogHandle = dialogService.PrepareDialog("EditFixturePopupView");
            var popupView = dialogService.GetView(dialogHandle);
            return popupView as ICallOutView;
        }

        /// <summary>
        /// Both the view and the view model are cached. Initialize runs on every call, so the
        /// reused view model is refreshed each time the pop-up is requested.
        /// </summary>
        public ICallOutView GetDevicePropertiesPopupView()
        {
            if (propertiesPopupViewModel == null)
            {
                // The view model is constructed with a null argument, and this instance serves all
                // later calls.
                propertiesPopupViewModel = new DevicePropertiesPopupViewModel(null);
            }

            propertiesPopupViewModel.Initialize();

            if (devicePropertiesPopupView == null)
            {
                devicePropertiesPopupView = ServiceLocator.Instance.GetView(typeof(DevicePropertiesPopupView));
            }

            devicePropertiesPopupView.DataContext = propertiesPopupViewModel;
            return devicePropertiesPopupView as ICallOutView;
        }

        /// <summary>
        /// A null connection selects the plain confirmation pop-up, and a non-null connection
        /// selects the reordering confirmation. Each branch initializes its own view model only
        /// once. The reordering view model is handed the connection on every call before it is
        /// bound.
        /// </summary>
        public ICallOutView GetConnectionConfirmationPopupView(IConnection connection)
        {
            IView connectionConfirmationPopupView = null;
            if (connection == null)
            {
                if (connectionConfirmationPopupViewModel == null)
                {
                    connectionConfirmationPopupViewModel = new ConnectionConfirmationPopupViewModel();
                    connectionConfirmationPopupViewModel.Initialize();
                }

                connectionConfirmationPopupView = ServiceLocator.Instance.GetView(typeof(ConnectionConfirmationPopupView));
                connectionConfirmationPopupView.DataContext = connectionConfirmationPopupViewModel;
            }
            else
            {
                if (connectionReOrderingConfirmationPopupViewModel == null)
                {
                    connectionReOrderingConfirmationPopupViewModel = new ConnectionReOrderingConfirmationPopupViewModel();
                    connectionReOrderingConfirmationPopupViewModel.Initialize();
                }
                connectionReOrderingConfirmationPopupViewModel.UpdateConnectionToBeConfirmed(connection);

                connectionConfirmationPopupView = ServiceLocator.Instance.GetView(typeof(ConnectionReOrderingConfirmationPopupView));
                connectionConfirmationPopupView.DataContext = connectionReOrderingConfirmationPopupViewModel;
            }

            return connectionConfirmationPopupView as ICallOutView;
        }

        /// <summary>
        /// The zone selection view model is created and initialized once, then reused without
        /// further setup.
        /// </summary>
        public ICallOutView GetZoneSelectionPopupView()
        {
            if (zoneSelectionPopupViewModel == null)
            {
                zoneSelectionPopupViewModel = new ZoneSelectionPopupViewModel();
                zoneSelectionPopupViewModel.Initialize();
            }

            var popupView = ServiceLocator.Instance.GetView(typeof(ZoneSelectionPopupView));

            popupView.DataContext = zoneSelectionPopupViewModel;
            return popupView as ICallOutView;
        }

        /// <summary>
        /// Shares confirmationPopupViewModel with GetRiserConfirmationView. Every call passes the
        /// given areas to Initialize, so the most recent call decides what the shared view model
        /// holds.
        /// </summary>
        public ICallOutView GetAreaTemplateConfirmationView(IEnumerable<Area> areas)
        {
            if (confirmationPopupViewModel == null)
            {
                confirmationPopupViewModel = new GenerateSOOForAreaTemplatePopupViewModel();
            }
            confirmationPopupViewModel.Initialize(areas);
            var popupView = ServiceLocator.Instance.GetView(typeof(GenerateSOOForAreaTemplatePopupView));

            popupView.DataContext = confirmationPopupViewModel;

            return popupView as ICallOutView;
        }

        /// <summary>
        /// Uses the same view model and view as the area-template confirmation. Here the view model
        /// is filled from graphical areas through InitializeForRiser instead.
        /// </summary>
        public ICallOutView GetRiserConfirmationView(IEnumerable<GraphicalArea> graphicalAreas)
        {
            if (confirmationPopupViewModel == null)
            {
                confirmationPopupViewModel = new GenerateSOOForAreaTemplatePopupViewModel();
            }
            confirmationPopupViewModel.InitializeForRiser(graphicalAreas);
            var popupView = ServiceLocator.Instance.GetView(typeof(GenerateSOOForAreaTemplatePopupView));

            popupView.DataContext = confirmationPopupViewModel;

            return popupView as ICallOutView;
        }

        /// <summary>
        /// Created once, then given the area through Initialize on every call.
        /// </summary>
        public ICallOutView GetAreaTemplateWarningsView(Area area)
        {
            if (areaFunctionsWarningPopupViewModel == null)
            {
                areaFunctionsWarningPopupViewModel = new AreaFunctionsWarningPopupViewModel();
            }
            areaFunctionsWarningPopupViewModel.Initialize(area);
            var popupView = ServiceLocator.Instance.GetView(typeof(AreaFunctionsWarningPopupView));

            popupView.DataContext = areaFunctionsWarningPopupViewModel;

            return popupView as ICallOutView;
        }

        /// <summary>
        /// The header and messages are passed to the cached view model's Initialize on every call.
        /// </summary>
        public ICallOutView GetWarningsView(String header, IEnumerable<string> warningMessages)
        {
            if (warningPopupViewModel == null)
            {
                warningPopupViewModel = new WarningPopupViewModel();
            }
            warningPopupViewModel.Initialize(header, warningMessages);
            var popupView = ServiceLocator.Instance.GetView(typeof(WarningPopupView));

            popupView.DataContext = warningPopupViewModel;

            return popupView as ICallOutView;
        }

        /// <summary>
        /// Initialize runs only when the view model is first created. On later calls,
        /// ClearDaylightRows is called on the reused instance instead of a full Initialize.
        /// </summary>
        public ICallOutView GetDaylightRowPopupView()
        {
            if (daylightRowPopupViewModel == null)
            {
                daylightRowPopupViewModel = new AssignDaylightRowPopupViewModel();
                daylightRowPopupViewModel.Initialize();
            }
            else
            {
                daylightRowPopupViewModel.ClearDaylightRows();
            }

            var popupView = ServiceLocator.Instance.GetView(typeof(AssignDaylightRowPopupView));

            popupView.DataContext = daylightRowPopupViewModel;
            return popupView as ICallOutView;
        }

        public ICallOutView GetShadePopupView(ShadePopupParameters parameters)
        {
            if (shadeFabricPanelPopupViewModel == null)
            {
                shadeFabricPanelPopupViewModel = new ShadeFabricPanelWidthPopupViewModel();
                shadeFabricPanelPopupViewModel.Initialize();
            }

            var shadePanelWidthPopupView = ServiceLocator.Instance.GetView(typeof(ShadeFabricPanelWidthPopupView));
            // The parameters are assigned on every call, after the one-time Initialize, so the
            // shared view model always holds the latest shade parameters.
            shadeFabricPanelPopupViewModel.ShadeParameters = parameters;
            shadePanelWidthPopupView.DataContext = shadeFabricPanelPopupViewModel;

            return shadePanelWidthPopupView as ICallOutView;
        }

        public ICallOutView GetShadeValidationMessagesView(CompositeShape shadeShape)
        {
            if (shadeValidationMessagesViewModel == null)
            {
                shadeValidationMessagesViewModel = new ShadeValidationMessagesViewModel();
            }
            var shadePanelWidthMessagesView = ServiceLocator.Instance.GetView(typeof(ShadeValidationMessagesView));
            // The DataContext is bound before Initialize receives the shape, which is the reverse
            // of the order used by the other methods.
            shadePanelWidthMessagesView.DataContext = shadeValidationMessagesViewModel;
            shadeValidationMessagesViewModel.Initialize(shadeShape);

            return shadePanelWidthMessagesView as ICallOutView;
        }

        public ICallOutView GetRFIPopupView(List<Area> areas)
        {
            return GetRFIPopupContainerView(areas, ViewMode.View);
        }

        public ICallOutView GetAddRFIPopupView(List<Area> areas)
        {
            return GetRFIPopupContainerView(areas, ViewMode.Add);
        }

        /// <summary>
        /// Prepares the RFI dialog first. It then publishes an OpenRFIPopupContainerView UI event
        /// on the floor-plan context, carrying the areas and the view mode. Only after that does it
        /// fetch the dialog's view. The areas reach the pop-up through this event, not through a
        /// view model set here.
        /// </summary>
        private ICallOutView GetRFIPopupContainerView(List<Area> areas, ViewMode viewMode)
        {
            var dialogService = ServiceLocator.Instance.GetDialogService() as IDialogService;
            var dialogHandle = dialogService.PrepareDialog("RFIPopupContainerView");

            var eventArgs = new UICommunicationEventArgs(QuantumResiUIContext.FloorPlan, (UICommunicationType)QuantumResiUICommunicationType.OpenRFIPopupContainerView, areas, viewMode);
            ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);


            var popupView = dialogService.GetView(dialogHandle);
            return popupView as ICallOutView;
        }

        /// <summary>
        /// The paste options view model is initialized once and then reused.
        /// </summary>
        public ICallOutView GetPasteOptionsView()
        {
            if (pasteOptionsViewModel == null)
            {
                pasteOptionsViewModel = new PasteOptionsViewModel();
                pasteOptionsViewModel.Initialize();
            }
            var view = ServiceLocator.Instance.GetView(typeof(PasteOptionsView));
            view.DataContext = pasteOptionsViewModel;
            return view as ICallOutView;
        }

        /// <summary>
        /// The template is passed to the cached warning view model's Initialize on every call,
        /// before the view is bound.
        /// </summary>
        public ICallOutView GetDeviceWarningView(ProjectDomainObjectBase template)
        {
            if (canvasDeviceWarningViewModel == null)
            {
                canvasDeviceWarningViewModel = new CanvasWarningViewModel();
            }
            canvasDeviceWarningViewModel.Initialize(template);
            var canvasDeviceWarningView = ServiceLocator.Instance.GetView(typeof(CanvasWarningView));
            canvasDeviceWarningView.DataContext = canvasDeviceWarningViewModel;

            return canvasDeviceWarningView as ICallOutView;

        }
        /// <summary>
        /// connectionShape must not be null, because its strategy is read first. Only shapes drawn
        /// with OblaniaLoadConnectionDrawingStrategy get a pop-up: their Oblania cable data is loaded
        /// into the cached view model. Any other strategy returns null.
        /// </summary>
        public ICallOutView GetEditConnectionPopupView(ConnectionShape connectionShape)
        {
            if (connectionShape.ConnectionDrawingStrategy is OblaniaLoadConnectionDrawingStrategy)
            {
                var oblaniaData = connectionShape.GetOblaniaCableData();
                if(oblaniaPopupViewModel == null)
                {
                    oblaniaPopupViewModel = new EditOblaniaCablePopupViewModel();
                }                
                oblaniaPopupViewModel.Initialize(oblaniaData);
                var popupView = ServiceLocator.Instance.GetView(typeof(EditOblaniaCablePopupView));
                popupView.DataContext = oblaniaPopupViewModel;
                return popupView as ICallOutView;
            }
            return null;

        }
    }
}
