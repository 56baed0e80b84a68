/*
 * Connects the floor-plan canvas view model to the rest of the application. Event subscriptions
 * send UI communication messages to handler methods, and many of them carry a filter so that only
 * messages whose UIContext is FloorPlan reach this view. ConfigureCommands builds the delegate
 * commands and canvas menu items that the view binds to, including captions read from the
 * localized string reader and the few commands gated by a can-execute predicate. OnDispose undoes
 * this in reverse: it detaches event handlers, then releases the shared keyboard, renderer, layer,
 * connection and tooltip state that the canvas used.
 */
using Unity;
using Microsoft.Xaml.Behaviors;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra.Services;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public partial class FloorPlanViewModel : ViewModelBase
    {
        /// <summary>
        /// Registers every UI communication message this canvas reacts to. Each call pairs a
        /// message type with a handler, and may add a predicate that the message arguments must
        /// pass before the handler runs.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // The base subscriptions are registered first, so the floor-plan-specific ones are
            // added on top of them rather than in their place.
            base.ConfigureEventSubscriptions();

            // reload floor plan both canvas arrow and data
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSelectedFloorPlanChanged,
                                QuantumResiUICommunicationType.SelectedFloorPlanChanged,
                                args => args.UIContext == QuantumResiUIContext.FloorPlan);

            // reload floor plan image in canvas
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnFloorPlanImageChanged,
                                QuantumResiUICommunicationType.FloorPlanImageChanged,
                                args => args.UIContext == QuantumResiUIContext.FloorPlan);

            // Handle view transition complete event here
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnViewTransitionComplete,
                                QuantumResiUICommunicationType.ViewTransitionComplete, null, true);

            // Subscribe to mode switch event
            SubscribeToUICommunicationEvent<UICommunicationEvent>(SwitchProjectMode,
                                QuantumResiUICommunicationType.SwitchApplicationView, null, true);

            // This subscription has no context filter, so fixture type changes are handled
            // whatever UIContext the sender set.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(FixtureTypeChanged,
                                QuantumResiUICommunicationType.FixtureTypeChanged);

            // Subscribe to clear clipboard event
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnClipboardClear, UICommunicationType.ClearClipboard);

            // Subscribe for close project
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectClose, UICommunicationType.CloseProject);

            // Subscribe for standAlone link devices auto assigned
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnDevicesAutoAssignedOnStandaloneQSLink, QuantumResiUICommunicationType.DevicesAutoAssignedOnStandaloneQSLink);

            // The filter limits this to area selections made while the floor-plan context is
            // active. A selection sent from another context is ignored here.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnAreaSelectedFromTemplatePalette, QuantumResiUICommunicationType.AreaSelectedFromTemplatePalette, args => args.UIContext == QuantumResiUIContext.FloorPlan);

            // when an area is selected from area search box
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnAreaSelectedFromAreaSearchBox,
                                QuantumResiUICommunicationType.AreaSelectedFromAreaSearchBox,
                                args => args.UIContext == QuantumResiUIContext.FloorPlan);

            // when a shade is selected from template palette explorer
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnShadeSelectedFromTemplatePalette, QuantumResiUICommunicationType.ShadeSelectedFromTemplatePalette, args => args.UIContext == QuantumResiUIContext.FloorPlan);

            // Locating an unassigned device is handled only for messages tagged with the FloorPlan
            // context.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(LocateUnassignedDevice, QuantumResiUICommunicationType.LocateUnassignedDevice, args => args.UIContext == QuantumResiUIContext.FloorPlan);

            // Global key presses come through the event channel with no filter. This covers keys
            // pressed when the canvas does not have keyboard focus, in addition to the key
            // commands bound further down.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(HandleGlobalKeyDown, UICommunicationType.HandleGlobalKeyDown);

            // Floor plan creation errors are received with no context filter.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnFloorPlanCreationError, UICommunicationType.FloorPlanCreationError);
        }

        /// <summary>
        /// Creates every command object the view binds to. DelegateCommand instances receive typed
        /// parameters from the canvas. CanvasMenuItemViewModel instances pair a caption with a
        /// handler and, for some, a can-execute predicate for context and canvas menus.
        /// </summary>
        protected override void ConfigureCommands()
        {
            // The base commands are created before the ones below.
            base.ConfigureCommands();

            // This command lets the canvas ask the view model to reset its active handler, with
            // the details passed in a ResetHandlerCommandParameter.
            ResetHandlerCommand = new DelegateCommand<ResetHandlerCommandParameter>(ResetHandler);

            NewShapeAddedCommand = new DelegateCommand<AddNewShapeCommandParameter>(NewShapeAdded);
            ShapeUpdatedCommand = new DelegateCommand<ShapeUpdateActionCommandParameter>(ShapeUpdated);
            ShapeEditedCommand = new DelegateCommand<ShapeEditCommandParameter>(ShapeEdited);
            // Delete is the only shape command here with a can-execute check, so the canvas can
            // disable deletion when ShapesDeleteCanExecute returns false.
            ShapesDeleteCommand = new DelegateCommand<DeleteShapeCommandParameter>(ShapesDeleteExecute, ShapesDeleteCanExecute);
            ConnectShapeCommand = new DelegateCommand<AddNewConnectionShapeCommandParameter>(ConnectionShapeAdded);
            // Key up and key down from the canvas arrive as raw KeyEventArgs. The menu shortcuts
            // are looked up separately through ShortcutKeyCommands.
            HandleKeyUpCommand = new DelegateCommand<KeyEventArgs>(HandleKeyUp);
            HandleKeyDownCommand = new DelegateCommand<KeyEventArgs>(HandleKeyDown);
            // InputGestureText only sets the text shown next to the menu item. Pressing S works
            // because of the ShortcutKeyCommands entry added below, so the two must be kept in
            // step.
            ShowScaleCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ScaleUtility_ShowButtonCaption), OnShowScale)
            {
                InputGestureText = new KeyConverter().ConvertToString(Key.S)
            };

            // The displayed gesture M matches the Key.M entry in ShortcutKeyCommands.
            ShowMeasurementCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Common_Show_Caption), OnShowMeasurement)
            {
                InputGestureText = new KeyConverter().ConvertToString(Key.M)
            };
            // Both "More" items share one caption. They differ only in handler: one opens the
            // popup on the canvas, the other opens it on mouse over.
            OpenPopupCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.More), OpenPopupOnCanvas);
            OpenPopupOnMouseOverCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.More), OpenMouseOverPopup);

            // Rotation passes the list of shapes that were rotated, so one command call covers a
            // multi-shape rotation.
            ShapeRotatedCommand = new DelegateCommand<List<IDrawableShape>>(ShapeRotated);
            AreaShapeAddedCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Area), AreaShapeAdded);
            ShowContextMenuCommand = new DelegateCommand<ShapeCommandParameters>(ShowContextMenu);

            // context menu
            SetEmergencyLevelCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EmergencyLevel), SetEmergencyLevel);
            DeleteShapesCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Delete), DeleteShapes);
            // Each coverage command calls ShowHideCoverageLayer with its own LayerType. The
            // caption comes from GetShowCoverageString once, when the command is built, not each
            // time the menu opens.
            ShowHideRFRangeCommand = new CanvasMenuItemViewModel(GetShowCoverageString(LayerType.SystemRFRange), o => ShowHideCoverageLayer(LayerType.SystemRFRange));
            ShowHideLimelightGatewayRangeCommand = new CanvasMenuItemViewModel(GetShowCoverageString(LayerType.LimelightGatewayRange), o => ShowHideCoverageLayer(LayerType.LimelightGatewayRange));
            ShowHideLimelightDeviceRangeCommand = new CanvasMenuItemViewModel(GetShowCoverageString(LayerType.LimelightDeviceRange), o => ShowHideCoverageLayer(LayerType.LimelightDeviceRange));
            ShowHideOblaniaHubRangeCommand = new CanvasMenuItemViewModel(GetShowCoverageString(LayerType.OblaniaHubRange), o => ShowHideCoverageLayer(LayerType.OblaniaHubRange));
            ShowHideCCXHubRangeCommand = new CanvasMenuItemViewModel(GetShowCoverageString(LayerType.CCXHubRange), o => ShowHideCoverageLayer(LayerType.CCXHubRange));
            ShowHideCCXLampRangeCommand = new CanvasMenuItemViewModel(GetShowCoverageString(LayerType.CCXLampRange), o => ShowHideCoverageLayer(LayerType.CCXLampRange));
            ShowHideOblaniaDeviceRangeCommand = new CanvasMenuItemViewModel(GetShowCoverageString(LayerType.OblaniaDeviceRange), o => ShowHideCoverageLayer(LayerType.OblaniaDeviceRange));
            ShowHideOccupancyCoverageCommand = new CanvasMenuItemViewModel(GetShowCoverageString(LayerType.OccupancyCoverage), o => ShowHideCoverageLayer(LayerType.OccupancyCoverage));
            // Gang is gated by CanGangDevices. Ungang is not, so UngangDevices is offered without
            // a predicate check.
            GangDevicesCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Gang), GangDevices, CanGangDevices);
            UnGangDevicesCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UnGang), UngangDevices);
            ExtractComponentsCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Extract_Multiple_Component), ExtractComponents);
            RedrawShapeCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Redraw), RedrawShape);
            EditTextCommand = new CanvasMenuItemViewModel("Edit text", EditText);
            RemoveConnectionsCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.RemoveConnection), RemoveConnections);
            ReOrderConnectionCommand = new CanvasMenuItemViewModel("Reorder", ReorderConnection);
            // Power, unpower and manual power assignment are separate menu items, each with its
            // own handler.
            DrawPowerCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PowerConnection), PowerDevice);
            UnpowerCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Unpower), UnpowerDevice);
            ManualPowerAssignmentCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ManualPowerAssignment), AddPowerTakingDevice);
            ReconnectLinkCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QWNLLinkReconnect), ReconnectLink);

            // Copy is a menu item. Paste arrives from the canvas as a list of
            // PasteActionCommandParameter through PasteShapeCommand.
            CopyGraphicalItemsCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Copy), CopyGraphicalItems);
            AppendFixtureToFixtureAssignmentCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AppendFixtureToExistingAssignment), AppendFixtureToFixtureAssignment);
            SplitFixtureAssignmentCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SplitFixtureToExistingAssignment), SplitFixtureAssignment);
            // Printing is gated by CanPrintCanvas. Export has no such check.
            PrintCanvasCommand = new DelegateCommand<object>(OnPrintCanvas, CanPrintCanvas);
            ExportCanvasCommand = new DelegateCommand<object>(OnExportCanvas);
            // A paste carries one PasteActionCommandParameter per shape, so several shapes are
            // pasted in one call.
            PasteShapeCommand = new DelegateCommand<List<PasteActionCommandParameter>>(PasteAllShape);
            // This uses the same localized Area caption as AreaShapeAddedCommand but calls
            // AddAdditionalShape.
            AddAdditionalShapeCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Area), AddAdditionalShape);
            ShowAreaHeightCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AreaShape_ShowAreaHeightCaption), ShowAreaHeightPopup);
            // Clear drawing and clear selection both receive ShapeCommandParameters but run
            // different handlers.
            ClearDrawingCommand = new DelegateCommand<ShapeCommandParameters>(ClearDrawing);
            ClearSelectionCommand = new DelegateCommand<ShapeCommandParameters>(ClearSelection);
            // Replacing a canvas item and replacing a fixture each have their own can-execute
            // predicate, so either can be disabled on its own.
            OpenReplaceCanvasChildItemViewCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ReplaceItem), OpenReplaceCanvasChildItemView, CanOpenReplaceCanvasChildItemView);
            OpenReplaceFixtureViewCommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ReplaceFixture), OpenReplaceFixtureItemView, CanOpenReplaceFixtureItemView);
            ImportFloorPlanCommand = new DelegateCommand<object>(OnImportFloorPlan);
            AddNewCanvasCommand = new DelegateCommand<object>(OnAddNewCanvas);
            // Zoning and daylight commands take their own parameter types, which the view supplies
            // when these actions run.
            ZoningCommand = new DelegateCommand<ZoningCommandParameters>(HandleZoningCommand);
            DaylightCommand = new DelegateCommand<DaylightCommandParameter>(HandleDaylightCommand);
            OnMenuSelectedCommand = new DelegateCommand<object>(HandleOnMenuSelectedCommand);
            // Area template, riser, RFI and device association commands all take
            // ShapeCommandParameters and hand them to separate handlers.
            AreaTemplateAssignmentCommand = new DelegateCommand<ShapeCommandParameters>(HandleAreaTemplateAssignmentCommand);
            RiserAssignmentCommand = new DelegateCommand<ShapeCommandParameters>(HandleRiserAssignmentCommand);
            RFIAssignmentCommand = new DelegateCommand<ShapeCommandParameters>(HandleRFIAssignmentCommand);
            AddRFICommand = new CanvasMenuItemViewModel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.RFIExplorer_Add_Dialog_Title), AddRFI);
            DeviceAssociationCommand = new DelegateCommand<ShapeCommandParameters>(HandleDeviceAssociationCommand);
            // Power assignment from the view comes with DevicePowerAssignmentParameters and not
            // with shape parameters.
            AssignPowerToDeviceCommand = new DelegateCommand<DevicePowerAssignmentParameters>(HandleAssignPowerToDeviceCommand);
            // A new dictionary is created each time commands are configured. Because
            // Dictionary.Add throws on a key that is already present, any further shortcut must
            // use a key other than M and S.
            ShortcutKeyCommands = new Dictionary<Key, ICanvasMenuItemViewModel>();
            // The value is the same CanvasMenuItemViewModel instance as ShowMeasurementCommand, so
            // the shortcut and the menu run the same handler.
            ShortcutKeyCommands.Add(Key.M, ShowMeasurementCommand);
            ShortcutKeyCommands.Add(Key.S, ShowScaleCommand);
            // The preview key-down command receives a plain object parameter, which
            // HandlePreviewKeyDown must interpret itself.
            HandlePreviewKeyDownCommand = new DelegateCommand<object>(HandlePreviewKeyDown);
        }

        /// <summary>
        /// Performs cleanup of the object.
        /// </summary>
        protected override void OnDispose()
        {
            // Handlers are detached before the shared objects are disposed, so no theme or
            // property-change callback reaches this view model during teardown.
            floorPlanViewCommonData.PropertyChanged -= FloorPlanViewCommonData_PropertyChanged;
            ThemeManager.SelectedThemeChanged -= SelectedThemeChanged;

            // This will dispose active shortcut keys
            KeyboardShortcutsManager.Instance.Dispose();
            // FloorPlanRenderer and KeyboardShortcutsManager are reached through Instance and
            // disposed here. Anything that reads them after this view model is disposed gets
            // disposed objects.
            FloorPlanRenderer.Instance.Dispose();
            // The common view data is disposed only after its PropertyChanged handler has been
            // removed.
            floorPlanViewCommonData.Dispose();
            // Only the layer infos registered for the Canvas controller type are removed. Other
            // layer controller types keep theirs.
            Singleton<LayerInfoManager>.Instance.RemoveLayerInfos(LayerControlerType.Canvas);

            // Connection state held in the ConnectionData singleton is cleaned up, so the next
            // canvas does not inherit connections from this one.
            Singleton<ConnectionData>.Instance.CleanUp();
            Singleton<ShapeToolTipGenerator>.Cleanup();
            // The base cleanup runs last, after all floor-plan resources have been released.
            base.OnDispose();
        }

        /// <summary>
        /// No edit options are offered for this view model. EditOption.None is returned whatever
        /// the state of the canvas.
        /// </summary>
        protected override EditOption GetEditOptions()
        {
            return EditOption.None;
        }
    }
}
