/*
 * Screen logic for one floor-plan canvas: it exposes floor image, scale, zoom, pan matrix and icon
 * opacity to the view, along with the canvas commands and a check over the current selection. Most
 * canvas state, including the handler type, zoom, scale values, opacity and the canvas shape
 * itself, lives in the shared FloorPlanViewCommonData instance, so several floor-plan views read
 * and write the same values. Pan and zoom are instead kept per sheet on the selected
 * GraphicalSheet. Initialize must run after construction. It registers the keyboard shortcuts,
 * restores the saved view state from ViewStateManager and publishes the edit options for the
 * current selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Palette;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.CoreInfrastructure;
using ContextMenu = System.Windows.Controls.ContextMenu;
using DataFormats = System.Windows.DataFormats;
using MessageBox = System.Windows.MessageBox;

namespace Belridor.Gulliver.QuantumResi.FloorPlan;

[BelridorLogging]
public partial class FloorPlanViewModel : ViewModelBase
{
    #region Variables
    /// <summary>
    /// Selected image if applicable (single floor view).
    /// </summary>
    private ImageSource selectedImage;

    /// <summary>
    /// floor plan common data which is available across multiple floor plans.
    /// </summary>
    private FloorPlanViewCommonData floorPlanViewCommonData;

    /// <summary>
    /// Selected item in diagram explorer.
    /// </summary>
    private GraphicalSheet selectedGraphicalFloorPlan;

    /// <summary>
    /// List of handler command mapped to handler types
    /// </summary>
    private Dictionary<HandlerType, Action<AddNewShapeCommandParameter, GraphicalSheet>> addHandlers;

    /// <summary>
    /// List of handlers used to update the shape depending on property changes on context menu
    /// </summary>
    private Dictionary<GraphicalItemType, Action<ShapeUpdateActionCommandParameter>> updateHandlers;

    /// <summary>
    /// List of handlers used to delete item depending on it's type from drawing canvas
    /// </summary>
    private Dictionary<GraphicalItemType, Action<DeleteShapeCommandParameter>> deleteHandlers;

    /// <summary>
    /// list of handlers used to edit any shape of the floor plan.
    /// </summary>
    private Dictionary<GraphicalItemType, Action<ShapeEditCommandParameter>> editHandlers;

    /// <summary>
    /// Indicates whether the selected floor plan image is missing in the application machine
    /// </summary>
    private bool isFloorPlanImageMissing;
    /// <summary>
    /// Bounds and step for the canvas icon opacity. Going from the default 0.8 up to 1 takes four
    /// steps of 0.05, and going down to 0 takes sixteen. Only the default is public.
    /// </summary>
    private const double MinCanvasIconOpacity = 0d;
    private const double MaxCanvasIconOpacity = 1d;
    private const double CanvasIconOpacityChangeStep = 0.05d;
    public const double DefaultCanvasIconOpacity = 0.8;

    /// <summary>
    /// Menu commands available for the selected items
    /// </summary>
    private IList<CanvasMenuItemViewModel> availableCommandForItems;
    /// <summary>
    /// Kept as a plain double. The MainLeftViewGridWidth property wraps it in a GridLength on every
    /// read.
    /// </summary>
    private double mainLeftViewGridWidth;
    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    public FloorPlanViewModel()
    {
        // Takes the shared common data, so values such as zoom and handler type set here are also
        // seen by other floor-plan views.
        floorPlanViewCommonData = FloorPlanViewCommonData.GetInstance();
        // The view model listens for changes made to the shared data, including changes made by
        // other views.
        floorPlanViewCommonData.PropertyChanged += FloorPlanViewCommonData_PropertyChanged;
        // The four handler maps start empty. They are keyed by handler type or graphical item type
        // and are looked up when a shape is added, updated, deleted or edited.
        addHandlers = new Dictionary<HandlerType, Action<AddNewShapeCommandParameter, GraphicalSheet>>();
        updateHandlers = new Dictionary<GraphicalItemType, Action<ShapeUpdateActionCommandParameter>>();
        deleteHandlers = new Dictionary<GraphicalItemType, Action<DeleteShapeCommandParameter>>();
        editHandlers=new Dictionary<GraphicalItemType, Action<ShapeEditCommandParameter>>();
        // Subscribes to a static theme event. The subscription stays in place as long as
        // ThemeManager holds this handler.
        ThemeManager.SelectedThemeChanged += SelectedThemeChanged;
        // Runs the preference migration on every construction. It is cheap because it only writes
        // when the stored value matches the old default.
        UpdateScaleInchPreferenceValue();
    }

    /// <summary>
    /// Scale inch preference value is updated to default value in project.dpr file through migration.
    /// So the default value will be available for all subsequent executions.
    /// </summary>
    private void UpdateScaleInchPreferenceValue()
    {
        // The preference value comes back untyped and is converted to double before the exact
        // comparison below.
        double scaleInchValue = Convert.ToDouble(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.FloorPlanNonScaledInchesPerInch, PreferenceTypes.SoftwarePreferences));
        double previousDefaultScaleInchValue = 0.33000001311302185; //previous default value 0.33, stored with single precision
        // Exact equality is used, so only the old default is replaced and any other value the user
        // chose is left alone. Once the value is rewritten to 0.5 it no longer matches, so the
        // rewrite happens at most once.
        if (scaleInchValue == previousDefaultScaleInchValue)
        {
            Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.FloorPlanNonScaledInchesPerInch, PreferenceTypes.SoftwarePreferences, 0.5);
        }
    }

    #region Private Properties
    /// <summary>
    /// Gets or sets the selected image.
    /// </summary>
    /// <value>The selected image.</value>
    public ImageSource SelectedImage
    {
        get { return selectedImage; }
        set
        {
            // The setter assigns and notifies when the reference changes. It also notifies when
            // null is assigned while the field is already null, so the view is told even in that
            // case.
            if (!ReferenceEquals(value, selectedImage) || (selectedImage == null && value == null))
            {
                selectedImage = value;
                OnPropertyChanged("SelectedImage");
            }
        }
    }
    #endregion Private Properties

    #region Properties
    /// <summary>
    /// Starts as Rect.Empty. The setter notifies only when the rectangle actually differs.
    /// </summary>
    private Rect quickZoomInArea = Rect.Empty;
    public Rect QuickZoomInArea
    {
        get => quickZoomInArea;
        set
        {
            if (quickZoomInArea != value)
            {
                quickZoomInArea = value;
                OnPropertyChanged(nameof(QuickZoomInArea));
            }
        }
    }

    /// <summary>
    /// Gets or sets the selected handler.
    /// </summary>
    /// <value>The type of the selected handler.</value>
    public HandlerType SelectedHandlerType
    {
        // Both getter and setter pass straight through to the shared data. This setter raises no
        // notification of its own.
        get { return floorPlanViewCommonData.SelectedHandlerType; }
        set { floorPlanViewCommonData.SelectedHandlerType = value; }
    }

    /// <summary>
    /// Current zoom level.
    /// </summary>
    public double ZoomLevel
    {
        get { return floorPlanViewCommonData.ZoomLevel; }
        set { floorPlanViewCommonData.ZoomLevel = value; }
    }

    public uint MinZoomLevel
    {
        // Recomputed on every read and cast to uint. The maximum, by contrast, is read once into a
        // field.
        get { return (uint)FloorPlanUtilities.GetMinimumZoomLevel(); }
    }

    /// <summary>
    /// The field initializer runs before the constructor body, so the maximum is fixed when the
    /// object is created. After that it changes only through the private setter, which notifies the
    /// view.
    /// </summary>
    private uint maxZoomLevel = (uint)FloorPlanUtilities.GetMaximumZoomLevel();
    public uint MaxZoomLevel
    {
        get
        {
            return maxZoomLevel;
        }
        private set
        {
            maxZoomLevel = value;
            OnPropertyChanged(nameof(MaxZoomLevel));
        }
    }

    /// <summary>
    /// Gets or sets the floor plan canvas (which can be scrolled/zoomed).
    /// </summary>
    public IShape FloorPlanCanvas
    {
        // The private setter writes into the shared data, so the canvas is the one held by
        // FloorPlanViewCommonData rather than a per-instance field.
        get { return floorPlanViewCommonData.FloorPlanCanvas; }
        private set { floorPlanViewCommonData.FloorPlanCanvas = value; }
    }

    /// <summary>
    /// indicates whether the floor plan image is loading in background or not
    /// </summary>
    public bool IsFloorplanImageLoading
    {
        get { return floorPlanViewCommonData.IsFloorplanImageLoading; }
        set
        {
            // The setter notifies on every assignment, even when the value is unchanged.
            floorPlanViewCommonData.IsFloorplanImageLoading = value;
            OnPropertyChanged(nameof(IsFloorplanImageLoading));
        }
    }

    private string floorPlanCanvasCreationError;
    public string FloorPlanCanvasCreationError
    {
        get
        {
            return floorPlanCanvasCreationError;
        }
        private set
        {
            // The private setter means only this class can set the canvas creation error. Every
            // assignment raises a notification.
            floorPlanCanvasCreationError = value;
            OnPropertyChanged(nameof(FloorPlanCanvasCreationError));
        }
    }

    /// <summary>
    /// Gets or sets the selected floor scale factor ( ex: 1 pixel = 0.5 inches, where 0.5 will be the floor scale factor)
    /// </summary>
    public double SelectedFloorScaleCanvasValue
    {
        get
        {
            return floorPlanViewCommonData.SelectedFloorScaleCanvasValue;
        }

        set
        {
            // Only a FloorPlanImage has a pixel density to divide by. For any other drawing data
            // the shared scale value is left as it was.
            var floorImage = selectedGraphicalFloorPlan.DrawingData as FloorPlanImage;
            if (floorImage != null)
            {
                // Converts the physical value to a canvas value. For example, 48 on an image of 96
                // pixels per inch stores 0.5.
                floorPlanViewCommonData.SelectedFloorScaleCanvasValue = GetSelectedFloorScaleCanvasValue(value, floorImage.PixelPerInch);
            }
            // Both values are read back through the getters after the update, so the last-scaled
            // pair matches the shared data even when the image branch was skipped.
            floorPlanViewCommonData.LastScaledCanvasValue = SelectedFloorScaleCanvasValue;
            floorPlanViewCommonData.LastScaledPhysicalValue = SelectedFloorScalePhysicalValue;
        }
    }

    /// <summary>
    /// Convert floor scale value into unscaled floor scale value
    /// </summary>
    /// <param name="value">scaled value (physical value)</param>
    /// <param name="floorDPI">floor DPI</param>
    /// <returns>non scaled value(canvas value)</returns>
    private double GetSelectedFloorScaleCanvasValue(double value, double floorDPI)
    {
        // Plain double division. A density of 0 therefore gives infinity, or NaN when the value is
        // also 0, and no exception is thrown.
        return Convert.ToDouble(value / floorDPI);
    }

    /// <summary>
    /// Gets or sets the selected floor scale factor ( ex: 1 pixel = 0.5 inches, where 0.5 will be the floor scale factor)
    /// </summary>
    public double SelectedFloorScalePhysicalValue
    {
        get
        {
            return floorPlanViewCommonData.SelectedFloorScalePhysicalValue;
        }
    }

    /// <summary>
    /// The navigation palette created for each new floor plan
    /// </summary>
    public static PaletteData NavigationPaletteData
    {
        get
        {
            // Returns the first palette of type Navigation, or null when no such palette is
            // registered.
            return PaletteManager.Instance.Palettes.FirstOrDefault(Palette => Palette.PaletteType == PaletteType.Navigation);
        }
    }

    /// <summary>
    /// Indicates whether the floor plan image is missing in application machine
    /// </summary>
    public bool IsFloorPlanImageMissing
    {
        get
        {
            return isFloorPlanImageMissing;
        }

        private set
        {
            // The setter notifies only on a real change, through RaisePropertyChangedEvent.
            if (isFloorPlanImageMissing != value)
            {
                isFloorPlanImageMissing = value;
                RaisePropertyChangedEvent(nameof(IsFloorPlanImageMissing));
            }
        }
    }

    /// <summary>
    /// Indicates whether any of the selected items can still be set as emergency
    /// </summary>
    public bool IsAnySelectedItemNonEmergency
    {
        get
        {
            // The selection is read from the renderer each time the property is read, so the
            // result is never cached. An empty selection returns false.
            var selectedShapes = FloorPlanRenderer.Instance.GetSelectedGraphicalItems(FloorPlanCanvas);
            var enabled = false;
            foreach (var shape in selectedShapes)
            {
                // A fixture counts when its emergency mode is None, or when it is not yet set as
                // emergency.
                if (shape.GraphicalItemType == GraphicalItemType.FIX)
                {
                    if (((GraphicalFixtureAssignment)shape).EmergencyModeType == EmergencyModeType.Normal || ((GraphicalFixtureAssignment)shape).IsSetAsEmergency is false)
                    {
                        enabled = true;
                    }
                }
                else if (shape.GraphicalItemType == GraphicalItemType.SwitchLegGroup)
                {
                    // Only the non-white-tune switch legs of the group are checked. A group with
                    // none of them leaves the flag unchanged.
                    foreach (var switchLeg in ((GraphicalSwitchLegGroup)shape).AssociatedDomainObject.GetAssociatedNonWhiteTuneSwitchLegs())
                    {
                        // The IsSetAsEmergency test is on the group, not on the leg. When the
                        // group is not set as emergency, the first leg already makes the result
                        // true.
                        if (switchLeg.EmergencyModeType == EmergencyModeType.Normal || ((GraphicalSwitchLegGroup)shape).IsSetAsEmergency is false)
                        {
                            enabled = true;
                            break; // To skip other switch legs
                        }
                    }
                }
                else if (shape.GraphicalItemType == GraphicalItemType.Enclosure)
                {
                    // Enclosures and control stations qualify when at least one device can be set
                    // as emergency and is not already an emergency controller.
                    enabled = ((GraphicalEnclosure)shape).AssociatedDomainObject.ObservableEnclosureDevices.Any(device => device.CanSetAsEmergency() && device.IsEmergencyController is false);
                }
                else if (shape.GraphicalItemType == GraphicalItemType.INTEG_DEVICE)
                {
                    // An integrated device qualifies when its object is not yet marked as
                    // emergency. Item types not listed here leave the flag unchanged.
                    enabled = ((GraphicalSmartLamp)shape).AssociatedDomainObject.IsEmergency is false;
                }
                else if (shape.GraphicalItemType is GraphicalItemType.ControlStation)
                {
                    enabled = ((GraphicalControlStation)shape).AssociatedDomainObject.ObservableControlStationDevices.Any(device => device.CanSetAsEmergency() && device.IsEmergencyController is false);
                }

                // The loop stops at the first true, so later assignments of false never overwrite
                // it. For example, a fixture already set as emergency with a mode other than None
                // gives false. A following enclosure with one device that can be set and is not a
                // controller then gives true and ends the loop.
                if (enabled)
                {
                    break;//skip rest of the graphical objects
                }
            }
            return enabled;
        }
    }

    /// <summary>
    /// gets the view model for the menu command available for selected items
    /// </summary>
    public IList<CanvasMenuItemViewModel> AvailableCommandForItems
    {
        // Returns the field as it is. The property has no setter and raises no notification of its
        // own.
        get { return availableCommandForItems; }
    }

    /// <summary>
    /// Gets or sets icon opacity value on canvas
    /// </summary>
    public double CanvasIconOpacity
    {
        get
        {
            return floorPlanViewCommonData.CanvasIconOpacity;
        }
        set
        {
            // The exact double comparison means only a real change is written to the shared data
            // and notified.
            if (floorPlanViewCommonData.CanvasIconOpacity != value)
            {
                floorPlanViewCommonData.CanvasIconOpacity = value;
                OnPropertyChanged("CanvasIconOpacity");
            }
        }
    }

    /// <summary>
    /// Value used to toggle the invoker for fit to container zoom
    /// </summary>
    public bool FitToContainerCommandInvoker
    {
        // Reads and writes through FloorPlanViewCommonData.GetInstance() on each access instead of
        // using the stored field. No notification is raised here.
        get { return FloorPlanViewCommonData.GetInstance().FitToContainerCommandInvoker; }
        set { FloorPlanViewCommonData.GetInstance().FitToContainerCommandInvoker = value; }
    }

    private FloorPlanImage selectedFloorPlanImage;

    /// <summary>
    /// Selected floor plan image
    /// </summary>
    public FloorPlanImage SelectedFloorPlanImage
    {
        get => selectedFloorPlanImage;
        private set
        {
            // Replacing the image with the same reference does nothing. Any different reference,
            // including null, notifies.
            if (!ReferenceEquals(selectedFloorPlanImage, value))
            {
                selectedFloorPlanImage = value;
                OnPropertyChanged(nameof(SelectedFloorPlanImage));
            }
        }
    }

    /// <summary>
    /// Matrix used to Pan and Zoom canvas
    /// </summary>
    public Matrix TransformMatrix
    {
        get
        {
            // With no sheet selected, the view gets the identity matrix, meaning no pan or zoom.
            return selectedGraphicalFloorPlan?.CanvasTransformMatrix ?? Matrix.Identity;
        }

        set
        {
            // The matrix is stored on the selected sheet, so each sheet keeps its own pan and zoom
            // when the view switches between them.
            selectedGraphicalFloorPlan.CanvasTransformMatrix = value;
            OnPropertyChanged(nameof(TransformMatrix));
        }
    }

    private bool applyTransformCommandInvoker;
    public bool ApplyTransformCommandInvoker
    {
        get => applyTransformCommandInvoker;
        set
        {
            // Notifies only when the value actually flips, so assigning the same value twice
            // raises nothing.
            if (applyTransformCommandInvoker != value)
            {
                applyTransformCommandInvoker = value;
                OnPropertyChanged(nameof(ApplyTransformCommandInvoker));
            }
        }
    }

    /// <summary>
    /// Width of the main left grid.
    /// </summary>
    public GridLength MainLeftViewGridWidth
    {
        // new GridLength(double) always produces a pixel length, whatever unit was assigned.
        get => new GridLength(mainLeftViewGridWidth);
        // Only the numeric part of the assigned length is kept. The setter does not notify.
        set => mainLeftViewGridWidth = value.Value;
    }

    /// <summary>
    /// Delegate used to generate the handlers
    /// </summary>
    public GenerateHandlerDelegate GenerateHandlerDelegate => floorPlanViewCommonData.GenerateHandler;

    #region Command

    /// <summary>
    /// Gets or sets resetting the palette
    /// </summary>
    public ICommand ResetHandlerCommand { get; private set; }

    /// <summary>
    /// Gets or sets command to add new shape
    /// </summary>
    public ICommand NewShapeAddedCommand { get; private set; }

    /// <summary>
    /// Gets or sets command to update any shapes on FloorPlanImage
    /// </summary>
    public ICommand ShapeUpdatedCommand { get; private set; }

    /// <summary>
    /// Gets or sets command to edit shapes on the FloorPlanImage
    /// </summary>
    public ICommand ShapeEditedCommand { get; private set; }

    /// <summary>
    /// Gets or sets command to connect shapes
    /// </summary>
    public ICommand ConnectShapeCommand { get; private set; }

    /// <summary>
    /// Gets or sets command to show scale for selected floor
    /// </summary>
    public CanvasMenuItemViewModel ShowScaleCommand { get; private set; }

    /// <summary>
    /// Gets or sets command to measure curve distance
    /// </summary>
    public CanvasMenuItemViewModel ShowMeasurementCommand { get; private set; }

    /// <summary>
    /// Mapping commands to key.
    /// </summary>
    public Dictionary<Key, ICanvasMenuItemViewModel> ShortcutKeyCommands { get; set; }

    /// <summary>
    /// gets or sets KeyUp events
    /// </summary>
    public ICommand HandleKeyUpCommand { get; set; }

    /// <summary>
    /// gets or sets KeyDown events
    /// </summary>
    public ICommand HandleKeyDownCommand { get; private set; }

    /// <summary>
    /// Gets or sets command to delete shapes
    /// </summary>
    public ICommand ShapesDeleteCommand { get; private set; }

    /// <summary>
    /// Gets or sets command to open context menu
    /// </summary>
    public CanvasMenuItemViewModel OpenPopupCommand { get; private set; }

    /// <summary>
    /// Gets or sets command to open mouse over command
    /// </summary>
    public CanvasMenuItemViewModel OpenPopupOnMouseOverCommand { get; private set; }

    /// <summary>
    /// Gets or sets command to rotate the shape
    /// </summary>
    public ICommand ShapeRotatedCommand { get; private set; }

    /// <summary>
    /// Gets or sets command to add the child area shape
    /// </summary>
    public CanvasMenuItemViewModel AreaShapeAddedCommand { get; private set; }


    /// <summary>
    /// View the commands when user right click on the shape
    /// </summary>
    public ICommand ShowContextMenuCommand { get; private set; }

    /// <summary>
    /// Command to Set Enable/Disable Emergency Level
    /// </summary>
    public CanvasMenuItemViewModel SetEmergencyLevelCommand { get; private set; }

    /// <summary>
    /// Command to Delete the Shape
    /// </summary>
    public CanvasMenuItemViewModel DeleteShapesCommand { get; private set; }

    /// <summary>
    /// command to show RF Range
    /// </summary>
    public CanvasMenuItemViewModel ShowHideRFRangeCommand { get; private set; }

    /// <summary>
    /// command to show Limelight Gateway Range
    /// </summary>
    public CanvasMenuItemViewModel ShowHideLimelightGatewayRangeCommand { get; private set; }

    /// <summary>
    /// command to show Limelight Device Range
    /// </summary>
    public CanvasMenuItemViewModel ShowHideLimelightDeviceRangeCommand { get; private set; }

    /// <summary>
    /// command to show Oblania Hub Range
    /// </summary>
    public CanvasMenuItemViewModel ShowHideOblaniaHubRangeCommand { get; private set; }

    /// <summary>
    /// command to show CCX Hub Range
    /// </summary>
    public CanvasMenuItemViewModel ShowHideCCXHubRangeCommand { get; private set; }

    /// <summary>
    /// command to show CCX Lamp Range
    /// </summary>
    public CanvasMenuItemViewModel ShowHideCCXLampRangeCommand { get; private set; }

    /// <summary>
    /// command to show Oblania Lamp Range
    /// </summary>
    public CanvasMenuItemViewModel ShowHideOblaniaDeviceRangeCommand { get; private set; }

    /// <summary>
    /// command to show Occupancy Coverage
    /// </summary>
    public CanvasMenuItemViewModel ShowHideOccupancyCoverageCommand { get; private set; }

    /// <summary>
    /// command to gang devices
    /// </summary>
    public CanvasMenuItemViewModel GangDevicesCommand { get; private set; }

    /// <summary>
    /// command to Un-Gang Devices
    /// </summary>
    public CanvasMenuItemViewModel UnGangDevicesCommand { get; private set; }

    /// <summary>
    /// Command to Extract Dimmer Shutters
    /// </summary>
    public CanvasMenuItemViewModel ExtractComponentsCommand { get; private set; }

    /// <summary>
    /// Command to Refresh Devices Canvas
    /// </summary>
    public CanvasMenuItemViewModel RedrawShapeCommand { get; private set; }

    /// <summary>
    /// Command to Copy Graphical Item to Offline Graphical Item
    /// </summary>
    public CanvasMenuItemViewModel CopyGraphicalItemsCommand { get; private set; }

    /// <summary>
    /// Command to Edit the Text
    /// </summary>
    public CanvasMenuItemViewModel EditTextCommand { get; private set; }
    /// <summary>
    /// Command to Remove Connections
    /// </summary>
    public CanvasMenuItemViewModel RemoveConnectionsCommand { get; private set; }

    /// <summary>
    /// Command to Reorder Selected Connections
    /// </summary>
    public CanvasMenuItemViewModel ReOrderConnectionCommand { get; private set; }

    /// <summary>
    /// Command to Draw power
    /// </summary>
    public CanvasMenuItemViewModel DrawPowerCommand { get; private set; }

    /// <summary>
    /// Command to Unpower
    /// </summary>
    public CanvasMenuItemViewModel UnpowerCommand { get; private set; }

    /// <summary>
    /// Command to Manual Power Assignment
    /// </summary>
    public CanvasMenuItemViewModel ManualPowerAssignmentCommand { get; private set; }

    /// <summary>
    /// Command to Re-connect Fixture in Fixture Assignment
    /// </summary>
    public CanvasMenuItemViewModel ReconnectLinkCommand { get; private set; }
    /// <summary>
    /// Command to Append Fixture to Fixture Assignment
    /// </summary>
    public CanvasMenuItemViewModel AppendFixtureToFixtureAssignmentCommand { get; private set; }

    /// <summary>
    /// Command to Split Fixture Assignment
    /// </summary>
    public CanvasMenuItemViewModel SplitFixtureAssignmentCommand { get; private set; }

    /// <summary>
    /// Command to print the canvas
    /// </summary>
    public ICommand PrintCanvasCommand { get; private set; }

    /// <summary>
    /// Command to export the canvas
    /// </summary>
    public ICommand ExportCanvasCommand { get; private set; }

    /// <summary>
    /// Command for key pressed on the palette
    /// </summary>
    public ICommand KeyPressedOnPalleteCommand { get; private set; }

    /// <summary>
    /// Command Paste shapes
    /// </summary>
    public ICommand PasteShapeCommand { get; private set; }

    /// <summary>
    /// Command to add an additional shape
    /// </summary>
    public CanvasMenuItemViewModel AddAdditionalShapeCommand { get; private set; }

    /// <summary>
    /// Command to show the area height
    /// </summary>
    public CanvasMenuItemViewModel ShowAreaHeightCommand { get; private set; }

    /// <summary>
    /// Command to clear the drawing
    /// </summary>
    public ICommand ClearDrawingCommand { get; private set; }

    /// <summary>
    /// Command to clear the selection
    /// </summary>
    public ICommand ClearSelectionCommand { get; private set; }

    /// <summary>
    /// Command to open the replace view for canvas child items
    /// </summary>
    public CanvasMenuItemViewModel OpenReplaceCanvasChildItemViewCommand { get; private set; }

    /// <summary>
    /// Command to open the replace fixture view
    /// </summary>
    public CanvasMenuItemViewModel OpenReplaceFixtureViewCommand { get; private set; }

    /// <summary>
    /// Gets or sets the import floor plan command.
    /// </summary>
    public ICommand ImportFloorPlanCommand { get; private set; }

    /// <summary>
    /// Gets or sets the add new canvas command.
    /// </summary>
    public ICommand AddNewCanvasCommand { get; private set; }

    /// <summary>
    /// Command for zoning
    /// </summary>
    public ICommand ZoningCommand { get; private set; }

    /// <summary>
    /// Command for daylighting
    /// </summary>
    public ICommand DaylightCommand { get; private set; }

    /// <summary>
    /// Command to edit properties
    /// </summary>
    public CanvasMenuItemViewModel EditPropertiesCommand { get; private set; }

    /// <summary>
    /// These commands, like the other commands here, have private setters, so only this class can
    /// assign them.
    /// </summary>
    public ICommand OnMenuSelectedCommand { get; private set; }
    public ICommand AreaTemplateAssignmentCommand { get; private set; }
    public ICommand RiserAssignmentCommand { get; private set; }

    /// <summary>
    /// Command to updated RFI Id
    /// </summary>
    public ICommand RFIAssignmentCommand { get; private set; }
    public ICommand DeviceAssociationCommand { get; private set; }

    /// <summary>
    /// Command to update power for FullSwitchLeg(cl in case of Halo) from context menu.
    /// </summary>
    public ICommand AssignPowerToDeviceCommand { get; private set; }

    /// <summary>
    /// Unassign area template
    /// </summary>
    public CanvasMenuItemViewModel UnassignAreaTemplateCommand { get; private set; }

    /// <summary>
    /// Unassign riser
    /// </summary>
    public CanvasMenuItemViewModel UnassignRiserCommand { get; private set; }

    /// <summary>
    /// Save as Area Template
    /// </summary>
    public CanvasMenuItemViewModel SaveAsAreaTemplateCommand { get; private set; }
    /// <summary>
    /// The setter is private, unlike the public setter of HandleKeyUpCommand.
    /// </summary>
    public ICommand HandlePreviewKeyDownCommand { get; private set; }

    /// <summary>
    /// Command to add RFI
    /// </summary>
    public CanvasMenuItemViewModel AddRFICommand { get; private set; }
    #endregion Command
    #endregion Properties

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    public override void Initialize()
    {
        // The base initialization runs first, then the shortcuts are registered, before any view
        // state is restored.
        base.Initialize();
        InitializeKeyBoardShortcuts();

        // The canvas is fetched and the area selected only when the view state holds a selected
        // area. Otherwise the canvas in the shared data is kept as it is.
        if (ViewStateManager.Instance.SelectedGraphicalArea != null)
        {
            // The canvas is fetched for the selected floor plan, then the saved area is selected
            // on it so the selection survives reopening the view.
            FloorPlanCanvas = FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas(ViewStateManager.Instance.SelectedGraphicalFloorPlan);
            FloorPlanRenderer.Instance.SelectShapes(FloorPlanCanvas, [ViewStateManager.Instance.SelectedGraphicalArea]);
        }

        // Assigned through the property, so the view is notified when the restored opacity differs
        // from the shared value.
        CanvasIconOpacity = ViewStateManager.Instance.CanvasIconOpacity;
        // The last-scaled pair is restored straight into the shared data without notification.
        floorPlanViewCommonData.LastScaledCanvasValue = ViewStateManager.Instance.LastScaledCanvasValue;
        floorPlanViewCommonData.LastScaledPhysicalValue = ViewStateManager.Instance.LastScaledPhysicalValue;
        SetDefaultValueForIntegrationId();

        // The edit options for the restored selection are published as an ObjectSelectedEvent, so
        // listeners receive them right after initialization.
        EditOption editOptions = GetEditOptions();
        UIEventArgs uiEventArgs = new UIEventArgs(UIContext, editOptions);
        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);

        // Written to the field directly, which skips the property and raises no notification.
        mainLeftViewGridWidth = ViewStateManager.Instance.MainLeftViewGridWidthCanvasValue;
    }

    /// <summary>
    /// Initializes the key bord shortcuts.
    /// </summary>
    private void InitializeKeyBoardShortcuts()
    {
        // Each registration ties a key and its exact modifier set to a handler. Delete, Tab,
        // Ctrl+C and the snapping keys pass false for the last argument, and all others pass true.
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.Delete, ModifierKeys.None, DeleteShapes, false);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.Escape, ModifierKeys.None, HandleEscapeKey, true);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.F11, ModifierKeys.None, FitCanvasToContainer, true);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.F12, ModifierKeys.None, ZoomCanvasToFullSize, true);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.OemMinus, ModifierKeys.Control, PerformCanvasZoomOut, true);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.OemPlus, ModifierKeys.Control, PerformCanvasZoomIn, true);
        // Single letters with no modifier select canvas modes. Because modifiers are part of the
        // match, C alone and Ctrl+C reach different handlers.
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.M, ModifierKeys.None, EnterMeasurementMode, true);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.S, ModifierKeys.None, EnterScaleMode, true);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.A, ModifierKeys.None, EnterAreaDrawingMode, true);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.D, ModifierKeys.None, EnterDaylightingMode, true);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.Z, ModifierKeys.None, EnterZoningMode, true);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.C, ModifierKeys.None, EnterConnectMode, true);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.Tab, ModifierKeys.None, ZoomFirstUnassignedDevice, false);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.C, ModifierKeys.Control, CopyGraphicalItems, false);
        // The Ctrl+Shift combinations cover export, load details, printing and stepping icon
        // opacity up with period or down with comma.
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.E, ModifierKeys.Control | ModifierKeys.Shift, OnExportCanvas, true);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.L, ModifierKeys.Control | ModifierKeys.Shift, OnDisplayLoadDetails, true);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.P, ModifierKeys.Control | ModifierKeys.Shift, PrintCanvas, true);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.OemPeriod, ModifierKeys.Control | ModifierKeys.Shift, IncreaseCanvasOpacity, true);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.OemComma, ModifierKeys.Control | ModifierKeys.Shift, DecreaseCanvasOpacity, true);
        // In WPF a held Ctrl or Shift key appears in the reported modifiers itself. That is why
        // each Ctrl or Shift key is registered with its own modifier and again with Control and
        // Shift together.
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.LeftCtrl, ModifierKeys.Control, DisableSnapping, false);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.RightCtrl, ModifierKeys.Control, DisableSnapping, false);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.LeftShift, ModifierKeys.Shift, DisableSnapping, false);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.RightShift, ModifierKeys.Shift, DisableSnapping, false);
        // These Control-and-Shift entries cover pressing the second modifier key while the first
        // is held, so snapping is disabled for any order of pressing.
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.RightCtrl, ModifierKeys.Control | ModifierKeys.Shift, DisableSnapping, false);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.LeftShift, ModifierKeys.Control | ModifierKeys.Shift, DisableSnapping, false);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.RightShift, ModifierKeys.Control | ModifierKeys.Shift, DisableSnapping, false);
        KeyboardShortcutsManager.Instance.RegisterKeyboardShortcut(Key.LeftCtrl, ModifierKeys.Control | ModifierKeys.Shift, DisableSnapping, false);
    }
}
