/*
 * Holds one process-wide set of floor-plan editor state and turns selection changes into
 * drawing-tool changes. Assigning a placement item runs a matching On...Changed method that sets
 * SelectedHandlerType. Placement items include a device template, fixture parameters, an
 * annotation template, a riser, an RFI, an area function device, a power supply, shade parameters,
 * a smart light load type, or ViewStateManager's area template. The SelectedHandlerType setter
 * exits the old handler, records the outgoing selection, applies snapping and enters the new
 * handler. Zoom and floor live in the DrawingCommonData singleton and are only forwarded here.
 * Assigning FloorPlanCanvas moves snapping and validity-event subscriptions to the new canvas, and
 * Dispose unhooks events and resets the singleton.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects.FloorPlan;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Sealed singleton reached through Instance or GetInstance. The constructor has no access
    /// modifier and is therefore private, so every caller shares the same state until Dispose
    /// clears it.
    /// </summary>
    public sealed class FloorPlanViewCommonData : INotifyPropertyChanged, IDisposable
    {
        #region Private Variables
        /// <summary>
        /// Marked volatile so the double-checked test in GetInstance sees a fully constructed
        /// object when another thread has just created it. Dispose sets it back to null.
        /// </summary>
        private static volatile FloorPlanViewCommonData instance;
        private HandlerType selectedHandlerType;
        private HandlerType lastSelectedHandlerType;
        /// <summary>
        /// Default area tool. CurrentAreaDrawingTool only switches the handler when a different
        /// value is assigned, so assigning AreaRectangle first does nothing.
        /// </summary>
        private HandlerType currentAreaDrawingTool = HandlerType.AreaRectangle;
        private DeviceTemplateReadOnly selectedTemplate = null;
        private RFI selectedRFI = null;
        private IRemoteAreaControllable selectedAreaFunctionDevice;
        private AnnotationTemplate selectedAnnoTemplate = null;
        private Riser selectedRiser = null;
        private ProjectDomainObjectBase selectedFixture;
        private FixtureStampParameters selectedFixtureParameters = null;
        /// <summary>
        /// Default icon opacity of 0.8, passed to every handler GenerateHandler builds.
        /// </summary>
        private double canvasIconOpacity = 0.8;
        /// <summary>
        /// Null means the workstation preference has not been read yet; IsShadeDrawModeSelected
        /// loads it lazily.
        /// </summary>
        private bool? isShadeDrawModeSelected;
        private double selectedFloorScaleCanvasValue;
        private double selectedFloorScalePhysicalValue;
        private bool isDisposed = false;
        private bool isFloorplanImageLoading = false;
        private IShape floorPlanCanvas;
        private bool fitToContainerCommandInvoker;
        private string areaName = string.Empty;
        /// <summary>
        /// Selection belonging to the handler being left. SaveLastSelectedObject captures it and
        /// ReselectLastSelectedObject restores it.
        /// </summary>
        private object lastSelectedObject;
        private PasteSpecialFactory pasteSpecialFactory;
        private DeviceTemplateReadOnly templateToBeReplaced = null;
        private IEnumerable<Area> floorAreas;
        private GraphicalArea selectedGraphicalArea = null;
        private ShadeParameters selectedShadeParameters = null;
        /// <summary>
        /// When false, SelectedHandlerType ignores assignments. The template, fixture-parameter and
        /// smart-light setters keep their old value but still raise change notification.
        /// </summary>
        private bool canChangeHandlerMode = true;
        private LoadType selectedSmartLightLoadType;
        private DomainDeviceBase selectedPowerSupplyDevice = null;
        private OnBoardingMessageLocation onBoardingPopUp = OnBoardingMessageLocation.None;
        /// <summary>
        /// Filled lazily from a JSON preference on the first read of OnBoardingPopUpStatus.
        /// </summary>
        private List<OnBoardingMessageData> onBoardingPopUpStatus;
        private ConnectionShape selectedConnectionShapeToReorder;
        #endregion

        #region Constructor

        FloorPlanViewCommonData()
        {
            pasteSpecialFactory = new PasteSpecialFactory();
            // Subscribes to ViewStateManager so a change of its SelectedAreaTemplate can switch to
            // the area handler. Dispose removes this subscription; until then ViewStateManager
            // keeps a reference to this instance.
            ViewStateManager.Instance.PropertyChanged += new PropertyChangedEventHandler(ViewStateManager_PropertyChannged);
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Lock object guarding creation of the singleton instance
        /// </summary>
        private static object synLock = new object();

        /// <summary>
        /// Gets the static instance
        /// </summary>
        public static FloorPlanViewCommonData Instance
        {
            get
            {
                return FloorPlanViewCommonData.GetInstance();
            }
        }

        public static FloorPlanViewCommonData GetInstance()
        {
            // Double-checked locking. The unlocked test avoids taking the lock on every call, and
            // the second test inside the lock stops two threads that both saw null from each
            // creating an instance.
            if (instance == null)
            {
                lock (synLock)
                {
                    if (instance == null)
                    {
                        instance = new FloorPlanViewCommonData();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// Gets or sets Area List
        /// </summary>
        public IEnumerable<Area> FloorAreas
        {
            get
            {
                return floorAreas;
            }
            set
            {
                floorAreas = value;
                OnPropertyChanged("FloorAreas");
            }
        }

        public string ValidName { get; set; }

        public bool CanChangeHandlerMode
        {
            get { return canChangeHandlerMode; }
            set { canChangeHandlerMode = value; }
        }

        public string AreaName
        {
            get
            {
                return areaName;
            }
            set
            {
                areaName = value;
                OnPropertyChanged("AreaName");
            }
        }

        /// <summary>
        /// Gets or sets the selected handler
        /// </summary>
        public HandlerType SelectedHandlerType
        {
            get { return selectedHandlerType; }
            set
            {
                //Changing state of application when handler mode is read only, is not possible due to some special scenarios
                //Like enabling auto save for Load Control Device 
                if (CanChangeHandlerMode)
                {
                    // Remembered so the new handler is entered below only when the stored type
                    // really changed during this call.
                    var lastOriginalHandler = selectedHandlerType;

                    if (selectedHandlerType != value)
                    {
                        // The outgoing handler is exited on the current canvas first, before any
                        // state is changed.
                        IHandler handler = HandlerFactory.GetGeneratedHandler(selectedHandlerType);
                        if (handler != null)
                        {
                            handler.Exit(floorPlanCanvas as DrawingCanvas);
                        }
                        // Runs while SelectedHandlerType still holds the outgoing type, so it
                        // writes scale values only when leaving Scale.
                        SaveScaleValue();
                        LastSelectedHandlerType = selectedHandlerType;
                        // Also reads the outgoing type, so it records the selection of the handler
                        // being left, for example SelectedTemplate when leaving Device.
                        SaveLastSelectedObject();
                        selectedHandlerType = value;
                        // Any domain object marked for extension is dropped when moving to a
                        // handler that is not an area handler.
                        if (!selectedHandlerType.IsAreaHandler())
                        {
                            DomainObjectToExtend = null;
                        }

                        // Canvas snapping follows the new handler type.
                        SetSnappingType(selectedHandlerType.GetSnappingType());
                    }

                    // Notification and OnSelectedHandlerTypeChanged run even when the same type is
                    // assigned again, which still clears a stale power supply or reorder shape.
                    OnPropertyChanged("SelectedHandlerType");
                    OnSelectedHandlerTypeChanged();
                    
                    // Worked case: switching from None to Device sets LastSelectedHandlerType to
                    // None and selectedHandlerType to Device, so both tests pass and the Device
                    // handler is entered. Assigning Device again leaves lastOriginalHandler equal
                    // to the field, so there is no second Enter.
                    if (LastSelectedHandlerType != value && lastOriginalHandler != selectedHandlerType)
                    {
                        var handler = GenerateHandler(selectedHandlerType);
                        // GenerateHandler can return null, for example for Device with no
                        // SelectedTemplate, hence the null-conditional call.
                        // IsSelectionClearRequired tells the new handler whether to drop the
                        // current selection.
                        handler?.Enter(floorPlanCanvas as DrawingCanvas, IsSelectionClearRequired());
                    }
                }
            }
        }

        /// <summary>
        /// Written by the SelectedHandlerType setter on every real change and reset by
        /// EscapeSelectedHandler. ReselectLastSelectedObject falls back to it when no object was
        /// stored.
        /// </summary>
        public HandlerType LastSelectedHandlerType
        {
            get { return lastSelectedHandlerType; }
            set
            {
                if (lastSelectedHandlerType != value)
                {
                    lastSelectedHandlerType = value;
                }
            }
        }

        public HandlerType CurrentAreaDrawingTool
        {
            get
            {
                return currentAreaDrawingTool;
            }
            set
            {
                if (currentAreaDrawingTool != value)
                {
                    currentAreaDrawingTool = value;
                    // Changing the area tool also switches the active handler immediately, subject
                    // to CanChangeHandlerMode. The field is updated even when that switch is
                    // blocked.
                    SelectedHandlerType = value;
                    OnPropertyChanged("CurrentAreaDrawingTool");
                }
            }
        }

        /// <summary>
        /// Exposes the current zoom level of the drawing canvas
        /// </summary>
        public double ZoomLevel
        {
            get
            {
                // Zoom is stored in the shared DrawingCommonData singleton, so every reader of
                // that object sees the same value.
                return Singleton<DrawingCommonData>.Instance.ZoomLevel;
            }
            set
            {
                if (Singleton<DrawingCommonData>.Instance.ZoomLevel != value)
                {
                    Singleton<DrawingCommonData>.Instance.ZoomLevel = value;
                    OnPropertyChanged("ZoomLevel");
                    // Passes the value read back from DrawingCommonData rather than the assigned
                    // one.
                    OnZoomLevelChanged(Singleton<DrawingCommonData>.Instance.ZoomLevel);
                }
            }
        }

        /// <summary>
        /// Gets or sets the opacity
        /// </summary>
        public double CanvasIconOpacity
        {
            get
            {
                return canvasIconOpacity;
            }
            set
            {
                if (canvasIconOpacity != value)
                {
                    canvasIconOpacity = value;
                    OnPropertyChanged("CanvasIconOpacity");
                    // Rebuilds the active handler's state with the new opacity and refreshes the
                    // canvas cursor.
                    OnCanvasIconOpacityChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the floor scale value
        /// </summary>
        public double SelectedFloorScaleCanvasValue
        {
            get
            {
                return selectedFloorScaleCanvasValue;
            }
            set
            {
                if (selectedFloorScaleCanvasValue != value)
                {
                    selectedFloorScaleCanvasValue = value;
                }
                // Notification fires even when the value is unchanged, so bindings re-read it on
                // every assignment.
                OnPropertyChanged("SelectedFloorScaleCanvasValue");
            }
        }

        /// <summary>
        /// Gets or sets the floor scale value
        /// </summary>
        public double SelectedFloorScalePhysicalValue
        {
            get
            {
                return selectedFloorScalePhysicalValue;
            }
            set
            {
                if (selectedFloorScalePhysicalValue != value)
                {
                    selectedFloorScalePhysicalValue = value;
                }
                // Like the canvas value, every assignment notifies. SaveScaleValue later copies
                // both values into the floor's FloorPlanImage.
                OnPropertyChanged("SelectedFloorScalePhysicalValue");
            }
        }

        /// <summary>
        /// Gets or sets the scale last physical value
        /// </summary>
        public double? LastScaledPhysicalValue { get; set; }

        /// <summary>
        /// Gets or sets the scale last canvas value
        /// </summary>
        public double? LastScaledCanvasValue { get; set; }

        /// <summary>
        /// Provides a reference for the template associated with the device placement mode. Ideally this should never be set to null
        /// unless handlers are being switched/unloaded
        /// </summary>
        public DeviceTemplateReadOnly SelectedTemplate
        {
            get
            {
                return selectedTemplate;
            }
            set
            {
                if (selectedTemplate != value)
                {
                    // When handler changes are blocked, the field keeps its old value.
                    // Notification below still fires, so bound controls re-read the property and
                    // show the unchanged template.
                    if (CanChangeHandlerMode)
                    {
                        selectedTemplate = value;
                        // Switches to the Device handler, or out of it when the template is
                        // cleared.
                        OnSelectedDeviceChanged();
                    }
                    OnPropertyChanged("SelectedTemplate");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected anno template
        /// </summary>
        public AnnotationTemplate SelectedAnnotationTemplate
        {
            get
            {
                return selectedAnnoTemplate;
            }
            set
            {
                if (selectedAnnoTemplate != value)
                {
                    selectedAnnoTemplate = value;
                    OnPropertyChanged("SelectedAnnotationTemplate");
                    // Picks the annotation handler from the template's ObjectType and activates
                    // the template's layer.
                    OnSelectedAnnotationTemplateChanged(selectedAnnoTemplate);
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected Riser
        /// </summary>
        public Riser SelectedRiser
        {
            get
            {
                return selectedRiser;
            }
            set
            {
                if (selectedRiser != value)
                {
                    selectedRiser = value;
                    OnPropertyChanged("SelectedRiser");
                    // Enters the Riser handler for a non-null riser, or leaves it for None when
                    // cleared.
                    OnSelectedRiserChanged(selectedRiser);
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected fixture
        /// </summary>
        public ProjectDomainObjectBase SelectedFixture
        {
            get
            {
                return selectedFixture;
            }
            set
            {
                if (selectedFixture != value)
                {
                    // Unsubscribes from the previous fixture before replacing it, so only the
                    // current fixture's property changes reach Fixture_PropertyChanged.
                    if (selectedFixture is INotifyPropertyChanged fixtureBase)
                    {
                        fixtureBase.PropertyChanged -= Fixture_PropertyChanged;
                    }
                    selectedFixture = value;
                    // A non-null fixture is subscribed, so edits to its name, family, size and
                    // similar properties refresh the Fixture handler.
                    if (selectedFixture != null)
                    {
                        ((INotifyPropertyChanged)selectedFixture).PropertyChanged += Fixture_PropertyChanged;
                    }
                    OnPropertyChanged("SelectedFixture");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected fixture parameters
        /// </summary>
        public FixtureStampParameters SelectedFixtureParameters
        {
            get
            {
                return selectedFixtureParameters;
            }
            set
            {
                // Proceeds whenever the stored value is null, even if null is assigned again;
                // otherwise only when Equals reports a difference. For example, null to null still
                // reruns OnSelectedFixtureChanges and notifies.
                if (selectedFixtureParameters == null || !selectedFixtureParameters.Equals(value))
                {
                    if (CanChangeHandlerMode)
                    {
                        if (value == null)
                        {
                            // Clearing the parameters clears SelectedFixture first, which removes
                            // its property-change subscription.
                            SelectedFixture = null;
                        }
                        selectedFixtureParameters = value;
                        if (selectedFixtureParameters != null)
                        {
                            // The fixture is taken from the parameters, so SelectedFixture always
                            // follows non-null parameters.
                            SelectedFixture = selectedFixtureParameters.SelectedFixture;
                        }
                        // Switches to or out of the Fixture handler.
                        OnSelectedFixtureChanges();
                    }
                    OnPropertyChanged("SelectedFixtureParameters");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the load for which we draw the relevant smart device
        /// </summary>
        public LoadType SelectedSmartLightLoadType
        {
            get { return selectedSmartLightLoadType; }
            set
            {
                // LoadType.Undefined acts as nothing selected. OnSelectedSmartLightChanged then
                // leaves the SmartLight handler for None if it is active.
                if (selectedSmartLightLoadType != value)
                {
                    if (CanChangeHandlerMode)
                    {
                        selectedSmartLightLoadType = value;
                        OnSelectedSmartLightChanged();
                    }
                    OnPropertyChanged("SelectedSmartLightLoadType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the shade parameters selected on the fast edit control
        /// </summary>
        public ShadeParameters SelectedShadeParameters
        {
            get { return selectedShadeParameters; }
            set
            {
                // Uses the same null-or-Equals test as SelectedFixtureParameters but, unlike it,
                // is not gated by CanChangeHandlerMode.
                if (selectedShadeParameters == null || !selectedShadeParameters.Equals(value))
                {
                    selectedShadeParameters = value;
                    OnPropertyChanged("SelectedShadeParameters");
                    OnSelectedShadeParametersChanged();
                }
            }
        }
        /// <summary>
        /// Gets OnBoardingPopStatus List
        /// </summary>
        public List<OnBoardingMessageData> OnBoardingPopUpStatus
        {
            get
            {
                // Loaded once. A JsonException leaves the field null, so the preference is read
                // and parsed again on the next get, and callers can receive null.
                if (onBoardingPopUpStatus == null)
                {
                    try
                    {
                        // Reads the PC-scoped preference and expects its value to be a JSON array
                        // of OnBoardingMessageData.
                        var onBoardingPopUpPref = Singleton<PreferenceManager>.Instance.GetPreference("ApplicationOnBoardingPopUps", "ShowApplicationOnBoardingPopUps", PreferenceTypes.PC);
                        string value = (string)onBoardingPopUpPref.PreferenceValue;
                        onBoardingPopUpStatus = JsonConvert.DeserializeObject<List<OnBoardingMessageData>>(value);
                    }
                    catch (JsonException)
                    {
                    }
                }
                return onBoardingPopUpStatus;
            }
        }

        public bool IsShadeDrawModeSelected
        {
            get
            {
                // Projects without shade drawing mode support always report false, whatever the
                // stored preference.
                if (Project.Fetch().IsShadeDrawingModeSupported)
                {
                    if (!isShadeDrawModeSelected.HasValue)
                    {
                        // The workstation preference is read only while the cached value is null;
                        // later gets use the cache.
                        var shadeModePreference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.IsShadeDrawingModeActive, PreferenceTypes.Workstation);
                        if (shadeModePreference != null)
                            isShadeDrawModeSelected = (bool)shadeModePreference.PreferenceValue;
                    }

                    return isShadeDrawModeSelected ?? false;
                }

                return false;
            }

            set
            {
                // Compares against the cached nullable, so the first assignment counts as a change
                // when nothing has been loaded yet, e.g. null versus false.
                if (isShadeDrawModeSelected != value)
                {
                    isShadeDrawModeSelected = value;
                    // Persists the choice to the workstation preference before notifying.
                    // OnShadeDrawingModeChanged then swaps between DrawShade and StampShade if a
                    // shade handler is active.
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsShadeDrawingModeActive, PreferenceTypes.Workstation, value);
                    OnPropertyChanged("IsShadeDrawModeSelected");
                    OnShadeDrawingModeChanged();
                }
            }
        }
        public GraphicalSheet SelectedFloor
        {
            get
            {
                // The floor is kept in DrawingCommonData like ZoomLevel; this property only adds
                // change notification.
                return Singleton<DrawingCommonData>.Instance.SelectedFloor;
            }
            set
            {
                if (Singleton<DrawingCommonData>.Instance.SelectedFloor != value)
                {
                    Singleton<DrawingCommonData>.Instance.SelectedFloor = value;
                    OnPropertyChanged("SelectedFloor");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the floorplan image is loading, this is an utility property in the case of switching from one floor to another
        /// where zooming or scaling the canvas causes re-invoking of the image drawing, which might cause lag. Therefore, quickly change
        /// this at appropriate places so that invalidation of loading image returns instantly, without performing any operation when this is true.
        /// </summary>
        public bool IsFloorplanImageLoading
        {
            get { return isFloorplanImageLoading; }
            set
            {
                if (isFloorplanImageLoading != value)
                {
                    isFloorplanImageLoading = value;
                    OnPropertyChanged("IsFloorplanImageLoading");
                }
            }
        }

        /// <summary>
        /// Provides a reference to the canvas being used for drawing. Ideally this should never be set to null except inside Ajnadevice and
        /// fixture pages. After construction, set this property to the canvas being drawn.
        /// </summary>
        public IShape FloorPlanCanvas
        {
            get
            {
                return floorPlanCanvas;
            }
            set
            {
                if (floorPlanCanvas != value)
                {
                    // The old canvas is kept so each step below can detach from it and attach to
                    // the new one.
                    var oldCanvas = floorPlanCanvas;
                    floorPlanCanvas = value;
                    OnPropertyChanged("FloorPlanCanvas");
                    // on floor changed called on whichever is the exiting handler, so that it can stop editing, exit etc.
                    IHandler handler = HandlerFactory.GetGeneratedHandler(selectedHandlerType);
                    if (handler != null)
                    {
                        handler.OnFloorChanged(oldCanvas as DrawingCanvas, value as DrawingCanvas);
                    }

                    // Snapping is cleared on the old canvas and set on the new one for the current
                    // handler type.
                    SetSnappingOnFloorChange(oldCanvas as DrawingCanvas, value as DrawingCanvas);
                    // Validity events move to the new canvas, so only the active canvas reports
                    // area template and riser validity.
                    SetFloorValidationForAreaTemplates(oldCanvas as DrawingCanvas, value as DrawingCanvas);
                    SetFloorValidationForRiser(oldCanvas as DrawingCanvas, value as DrawingCanvas);
                }
            }
        }

        /// <summary>
        /// Gets or sets the fit to container command invoker.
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
        /// Gets or sets the domain object to be extended
        /// </summary>
        public ProjectDomainObjectBase DomainObjectToExtend { get; internal set; }

        /// <summary>
        /// Gets or sets the deviceTemplate to be replaced
        /// </summary>
        public DeviceTemplateReadOnly TemplateToBeReplaced
        {
            // Notifies on every assignment, equal or not, as SelectedGraphicalArea does.
            get { return templateToBeReplaced; }
            set
            {
                templateToBeReplaced = value;
                OnPropertyChanged("TemplateToBeReplaced");
            }
        }

        /// <summary>
        /// Gets or sets the selected graphical area.
        /// </summary>
        public GraphicalArea SelectedGraphicalArea
        {
            get { return selectedGraphicalArea; }
            set
            {
                selectedGraphicalArea = value;
                OnPropertyChanged("SelectedGraphicalArea");
            }
        }

        /// <summary>
        /// Gets or sets the selected RFI.
        /// </summary>
        public RFI SelectedRFI
        {
            get { return selectedRFI; }
            set
            {
                // Selecting switches to the RFI handler. Clearing leaves the RFI handler for None
                // only when it is active.
                if (selectedRFI != value)
                {
                    selectedRFI = value;
                    OnPropertyChanged("SelectedRFI");
                    OnSelectedRFIChanged();
                }
            }
        }
        /// <summary>
        /// Gets or sets the selected Area Function.
        /// </summary>
        public IRemoteAreaControllable SelectedAreaFunctionDevice
        {
            get { return selectedAreaFunctionDevice; }
            set
            {
                if (selectedAreaFunctionDevice != value)
                {
                    selectedAreaFunctionDevice = value;
                    OnPropertyChanged("SelectedAreaFunctionDevice");
                    OnSelectedAreaFunctionDeviceChanged();
                }
            }
        }

        public OnBoardingMessageLocation OnBoardingPopUp
        {
            get { return onBoardingPopUp; }
            set
            {
                if(onBoardingPopUp!=value)
                {
                    onBoardingPopUp = value;
                    OnPropertyChanged("OnBoardingPopUp");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected power supply.
        /// </summary>
        public DomainDeviceBase SelectedPowerSupplyDevice
        {
            get { return selectedPowerSupplyDevice; }
            set
            {
                if (selectedPowerSupplyDevice != value)
                {
                    // Also cleared automatically by OnSelectedHandlerTypeChanged whenever a
                    // handler other than PowerAssignment becomes active.
                    selectedPowerSupplyDevice = value;
                    OnPropertyChanged("SelectedPowerSupplyDevice");
                    OnSelectedPowerSupplyDeviceChanged();
                }
            }
        }

        public ConnectionShape SelectedConnectionShapeToReorder
        {
            get { return selectedConnectionShapeToReorder; }
            set
            {
                if (selectedConnectionShapeToReorder != value)
                {
                    selectedConnectionShapeToReorder = value;
                }
                // Runs on every assignment, so assigning the same shape again restarts its
                // editing. Assigning null does nothing further.
                OnSelectedConnectionShapeToReorderChanged();
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Saves the scale value for CAD background before new scale is set
        /// </summary>
        public void SaveScaleValue()
        {
            // Only the Scale handler edits these values. The SelectedHandlerType setter calls
            // this before the type changes, so leaving Scale stores the pending scale on the
            // floor image.
            if (SelectedHandlerType == HandlerType.Scale)
            {
                // save the scale value
                FloorPlanImage floorPlanImage = SelectedFloor.DrawingData as FloorPlanImage;
                // Each value is written only when it differs from what the floor image already
                // holds.
                if (floorPlanImage.ScaleCanvasValue != SelectedFloorScaleCanvasValue)
                {
                    floorPlanImage.ScaleCanvasValue = SelectedFloorScaleCanvasValue;
                }
                if (floorPlanImage.ScalePhysicalValue != SelectedFloorScalePhysicalValue)
                {
                    floorPlanImage.ScalePhysicalValue = SelectedFloorScalePhysicalValue;
                }
            }
        }

        /// <summary>
        /// Shows Copy paste exceptions
        /// </summary>
        public void ShowCopyPasteExceptions()
        {
            // Reports all collected clipboard errors in one error dialog, then clears them so the
            // same errors are not shown again.
            if (ClipboardContext.Instance.CopyPasteExceptions.Count > 0)
            {
                string message = ClipboardContext.Instance.GetMessageForAllExceptions();
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(message, false);
                ClipboardContext.Instance.CopyPasteExceptions.Clear();
            }
        }

        /// <summary>
        /// Builds the handler for a type from the matching current selection, zoom and opacity.
        /// Annotation, Device, Fixture, SmartLight and AreaTemplate return null when their selection is
        /// missing. The other cases always call the factory, passing whatever selection exists,
        /// possibly null.
        /// </summary>
        public IHandler GenerateHandler(HandlerType handlerType)
        {
            IHandler handler = null;
            switch (handlerType)
            {
                case HandlerType.AreaPolygon:
                case HandlerType.Pointer:
                case HandlerType.AreaRectangle:
                case HandlerType.NONE:
                    // These types need only the canvas, not a selection.
                    handler = HandlerFactory.GenerateHandler(handlerType, floorPlanCanvas as DrawingCanvas, ZoomLevel, CanvasIconOpacity);
                    break;
                case HandlerType.PolyLine:
                case HandlerType.Perimeter:
                case HandlerType.Note:
                case HandlerType.Cloud:
                    // Annotation handlers get the template but no canvas.
                    if (SelectedAnnotationTemplate != null)
                        handler = HandlerFactory.GenerateHandler(handlerType,
                                                                 SelectedAnnotationTemplate,
                                                                 ZoomLevel,
                                                                 CanvasIconOpacity);
                    break;
                case HandlerType.Device:
                    if (SelectedTemplate != null)
                        handler = HandlerFactory.GenerateHandler(handlerType, SelectedTemplate, ZoomLevel, CanvasIconOpacity, floorPlanCanvas as DrawingCanvas);
                    break;
                case HandlerType.Fixture:
                    if (SelectedFixtureParameters != null)
                        handler = HandlerFactory.GenerateHandler(handlerType, SelectedFixtureParameters, ZoomLevel, CanvasIconOpacity, floorPlanCanvas as DrawingCanvas);
                    break;              
                case HandlerType.SmartLight:
                    if (SelectedSmartLightLoadType != LoadType.Undefined)
                        handler = HandlerFactory.GenerateHandler(handlerType, SelectedSmartLightLoadType, ZoomLevel, CanvasIconOpacity, floorPlanCanvas as DrawingCanvas);
                    break;
                case HandlerType.DrawShade:
                case HandlerType.StampShade:
                    // Reads shade parameters through the singleton, which is this same object
                    // while it is the current instance.
                    handler = HandlerFactory.GenerateHandler(handlerType, FloorPlanViewCommonData.GetInstance().SelectedShadeParameters, ZoomLevel, CanvasIconOpacity, floorPlanCanvas as DrawingCanvas);
                    break;
                case HandlerType.AreaTemplate:
                    // Area placement uses the template held by ViewStateManager, not state kept in
                    // this class.
                    if (ViewStateManager.Instance.SelectedAreaTemplate != null)
                        handler = HandlerFactory.GenerateHandler(handlerType, ViewStateManager.Instance.SelectedAreaTemplate, ZoomLevel, CanvasIconOpacity, floorPlanCanvas as DrawingCanvas);
                    break;
                case HandlerType.AreaEllipse:
                    handler = HandlerFactory.GenerateHandler(handlerType, floorPlanCanvas as DrawingCanvas, ZoomLevel, CanvasIconOpacity);
                    break;
                case HandlerType.RFI:
                    // RFI, AreaSelection and PowerAssignment handlers get a null canvas argument.
                    handler = HandlerFactory.GenerateHandler(handlerType, SelectedRFI, ZoomLevel, CanvasIconOpacity, null);
                    break;
                case HandlerType.AreaSelection:
                    handler = HandlerFactory.GenerateHandler(handlerType, SelectedAreaFunctionDevice as ProjectDomainObjectBase, ZoomLevel, CanvasIconOpacity, null);
                    break;
                case HandlerType.PowerAssignment:
                    handler = HandlerFactory.GenerateHandler(handlerType, SelectedPowerSupplyDevice, ZoomLevel, CanvasIconOpacity , null);
                    break;
                case HandlerType.Riser:
                    handler = HandlerFactory.GenerateHandler(handlerType, SelectedRiser, ZoomLevel, CanvasIconOpacity, floorPlanCanvas as DrawingCanvas);
                    break;
                default:
                    // Any other type gets a handler built from zoom and opacity only.
                    handler = HandlerFactory.GenerateHandler(handlerType, ZoomLevel, CanvasIconOpacity);
                    break;
            }
            return handler;
        }

        /// <summary>
        /// Sets Snapping Type
        /// </summary>
        /// <param name="snappingType">Snapping Type</param>
        public void SetSnappingType(SnappingType snappingType)
        {
            // A null canvas, or one that is not a DrawingCanvas, is left untouched.
            if (FloorPlanCanvas is DrawingCanvas)
            {
                ((DrawingCanvas)FloorPlanCanvas).SnappingType = snappingType;
            }
        }

        /// <summary>
        /// Checks if maximum zoom level has been reached on the canvas.
        /// </summary>
        /// <returns>True if new zoom level is allowed</returns>
        public bool CanCanvasZoomIn()
        {
            // Strict comparison, so zoom-in is refused once the maximum level is reached; zoom-out
            // uses the same rule at the minimum.
            return ZoomLevel < FloorPlanUtilities.GetMaximumZoomLevel();
        }

        /// <summary>
        /// Performs a zoom in the canvas based on the predefined zoom levels
        /// </summary>
        public void PerformCanvasZoomIn()
        {
            // Steps to the next predefined level. The ZoomLevel setter then rescales the cursor or
            // updates the handler.
            ZoomLevel = FloorPlanUtilities.GetNextZoomLevel(ZoomLevel);
        }

        /// <summary>
        /// Checks if minimum zoom level has been reached on the canvas.
        /// </summary>
        /// <returns>True if new zoom level is allowed</returns>
        public bool CanCanvasZoomOut()
        {
            return ZoomLevel > FloorPlanUtilities.GetMinimumZoomLevel();
        }

        /// <summary>
        /// Performs a zoom out on the canvas based on the predefined zoom levels
        /// </summary>
        public void PerformCanvasZoomOut()
        {
            // Steps back to the previous predefined level through the same ZoomLevel setter.
            ZoomLevel = FloorPlanUtilities.GetPreviousZoomLevel(ZoomLevel);
        }

        /// <summary>
        /// Trigger to fit the canvas to the container. Toggling we would ensure that the trigger can be invoked whenever the container size changes
        /// and the renderer of the drawing canvas can listen to it.
        /// </summary>
        public void FitCanvasToContainer()
        {
            // Toggling guarantees a change, so the setter always raises notification; assigning
            // the same value again would not.
            FitToContainerCommandInvoker = !FitToContainerCommandInvoker;
        }

        /// <summary>
        ///  Zooms the canvas to full size
        /// </summary>
        public void ZoomCanvasToFullSize()
        {
            // Goes through the ZoomLevel setter, so nothing happens when the canvas is already at
            // full size.
            ZoomLevel = FloorPlanUtilities.FullSizeZoomLevel;
        }

        public bool IsCanvasRestricted
        {
            get
            {
                // A null canvas counts as unrestricted. Otherwise the canvas is cast to
                // IRestrictable and reports its own state. There is no backing field, so
                // EnterRestrictionMode and ExitRestrictionMode raise the notification themselves.
                if (FloorPlanCanvas == null)
                {
                    return false;
                }
                return ((IRestrictable)FloorPlanCanvas).IsRestricted;
            }
        }

        /// <summary>
        /// Exits from circuit reordering
        /// </summary>
        public void ExitCircuitReordering()
        {
            // Exits on the canvas held by ConnectionData, not on FloorPlanCanvas, and does not
            // change SelectedHandlerType.
            var handler = HandlerFactory.GetGeneratedHandler(HandlerType.CircuitReorder);
            if (handler != null)
            {
                handler.Exit(Singleton<ConnectionData>.Instance.Canvas);
            }
        }

        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Performs special operations based on the selected handler type 
        /// </summary>
        private void OnSelectedHandlerTypeChanged()
        {
            // Clearing the power supply here cannot loop. Its change handler switches to None only
            // when PowerAssignment is active, which this test excludes.
            if (SelectedHandlerType != HandlerType.PowerAssignment && SelectedPowerSupplyDevice != null)
            {
                SelectedPowerSupplyDevice = null;
            }
            // A reorder shape is kept only under Connect, the handler that reorders it. Clearing it
            // to null triggers no further action.
            if (selectedHandlerType != HandlerType.Connect && selectedConnectionShapeToReorder != null)
            {
                SelectedConnectionShapeToReorder = null;
            }
        }

        /// <summary>
        /// Perform special operation to remove and add new handler to canvas when canvas is changed.
        /// </summary>
        /// <param name="currentCanvas">Current Canvas</param>
        /// <param name="newCanvas">New Handler Canvas</param>
        private void SetFloorValidationForAreaTemplates(DrawingCanvas currentCanvas, DrawingCanvas newCanvas)
        {
            if (currentCanvas != null)
            {
                // Detaching from the old canvas stops its validity events from reaching this
                // object.
                currentCanvas.ValidityChangedForAreaTemplateOnAnyAreaShape -= new Action<AreaTemplate>(TemplateValidityChanged);
            }
            if (newCanvas != null)
            {
                // Removing before adding means repeated assignment of the same canvas never leaves
                // two subscriptions. A new delegate for the same method and target compares equal,
                // so -= finds the earlier one.
                newCanvas.ValidityChangedForAreaTemplateOnAnyAreaShape -= new Action<AreaTemplate>(TemplateValidityChanged);
                newCanvas.ValidityChangedForAreaTemplateOnAnyAreaShape += new Action<AreaTemplate>(TemplateValidityChanged);
            }
        }

        private void SetFloorValidationForRiser(DrawingCanvas currentCanvas, DrawingCanvas newCanvas)
        {
            if (currentCanvas != null)
            {
                currentCanvas.ValidityChangedForRiserOnAnyAreaShape -= new Action<Riser>(RiserValidityChanged);
            }
            if (newCanvas != null)
            {
                // Same remove-then-add pattern as for area templates, for riser validity.
                newCanvas.ValidityChangedForRiserOnAnyAreaShape -= new Action<Riser>(RiserValidityChanged);
                newCanvas.ValidityChangedForRiserOnAnyAreaShape += new Action<Riser>(RiserValidityChanged);
            }
        }

        /// <summary>
        /// Clear snapping and update new snapping
        /// </summary>
        /// <param name="currentCanvas">Current Canvas</param>
        /// <param name="newCanvas">Selected Canvas</param>
        private void SetSnappingOnFloorChange(DrawingCanvas currentCanvas, DrawingCanvas newCanvas)
        {
            if (currentCanvas != null)
            {
                // Clears snapping left on the old canvas by the previous handler.
                currentCanvas.ClearSnapping();
            }
            // The new canvas gets the snapping type of the handler that stays active.
            if (newCanvas != null)
            {
                //Set Snapping
                newCanvas.SnappingType = SelectedHandlerType.GetSnappingType();
            }
        }

        /// <summary>
        /// Updates the zoom level scaling for canvas cursor.
        /// </summary>
        /// <param name="zoomLevel">New zoom level.</param>
        private void OnZoomLevelChanged(double zoomLevel)
        {
            // zoomLevel is divided by 100, so 150 becomes a factor of 1.5. When the renderer
            // returns false, the current handler's state is updated with that factor instead.
            if (!FloorPlanRenderer.Instance.ScaleFloorPlanCanvasCursor(SelectedFloor, zoomLevel / 100))
            {
                //Handled in case method return false and new generated handler is being used in the further code.
                IHandler handler = GenerateHandler(SelectedHandlerType);
                if (handler != null)
                {
                    // Passes a null canvas, unlike OnCanvasIconOpacityChanged, which passes the
                    // current DrawingCanvas.
                    handler.HandleCanvasStateChange(zoomLevel / 100, CanvasIconOpacity, null);
                }
            }
        }

        /// <summary>
        /// Updates the canvas opacity when changed
        /// </summary>
        private void OnCanvasIconOpacityChanged()
        {
            // Works only when both a handler and a DrawingCanvas exist; otherwise the opacity
            // change reaches no handler.
            IHandler handler = GenerateHandler(SelectedHandlerType);
            if (handler != null)
            {
                DrawingCanvas canvas = this.FloorPlanCanvas as DrawingCanvas;
                if (canvas != null)
                {
                    handler.HandleCanvasStateChange(ZoomLevel / 100, CanvasIconOpacity, canvas);
                    // The cursor is set after the state change, so the canvas shows the cursor the
                    // handler reports with the new opacity.
                    canvas.SetCursor(handler.Cursor);
                }
            }
        }

        /// <summary>
        /// Handle cases when a template is selected from either ajna devices or fixture page to place it.
        /// </summary>
        private void OnSelectedDeviceChanged()
        {
            if (SelectedTemplate != null)
            {
                // The Device handler is cleaned up on the current canvas before the switch. If
                // Device was already active, the switch changes nothing, so no Exit or Enter runs.
                GenerateHandler(HandlerType.Device).CleanUp((DrawingCanvas)floorPlanCanvas);
                SelectedHandlerType = HandlerType.Device;
            }
            else if (SelectedHandlerType == HandlerType.Device)
            {
                // Clearing the template leaves Device for None only when Device is active, so
                // other tools are not interrupted.
                SelectedHandlerType = HandlerType.NONE;
            }
            // Runs CleanUp again when Device is active after the switch; nothing happens for other
            // types.
            switch (SelectedHandlerType)
            {
                case HandlerType.Device:
                    GenerateHandler(SelectedHandlerType).CleanUp((DrawingCanvas)floorPlanCanvas);
                    break;
            }
        }

        /// <summary>
        /// Handle cases when an anno template is selected to place it
        /// </summary>
        /// <param name="annotateTemplate">Selected anno template</param>
        private void OnSelectedAnnotationTemplateChanged(AnnotationTemplate annotateTemplate)
        {
            if (annotateTemplate != null)
            {
                // The template's layer is switched on if it is off, before the handler switch.
                LayerInfo layerInfo = GetLayerInfoForTemplate(annotateTemplate);
                if (layerInfo.LayerState == LayerState.Off)
                {
                    layerInfo.LayerState = LayerState.On;
                }

                // ObjectType picks the handler. An object type not listed here leaves the handler
                // unchanged.
                switch (annotateTemplate.ObjectType)
                {
                    case ObjectType.LineAnnotationTemplate:
                        SelectedHandlerType = HandlerType.PolyLine;
                        break;
                    case ObjectType.PerimeterAnnotationTemplate:
                        SelectedHandlerType = HandlerType.Perimeter;
                        break;
                    case ObjectType.NoteAnnotationTemplate:
                        SelectedHandlerType = HandlerType.Note;
                        break;
                    case ObjectType.CloudAnnotationTemplate:
                        SelectedHandlerType = HandlerType.Cloud;
                        break;
                }
            }
            else if (SelectedHandlerType == HandlerType.PolyLine ||
                SelectedHandlerType == HandlerType.Perimeter ||
                SelectedHandlerType == HandlerType.Note ||
                     SelectedHandlerType == HandlerType.Cloud)
            {
                // Clearing the template drops back to None only from one of the four annotation
                // handlers.
                SelectedHandlerType = HandlerType.NONE;
            }
        }

        /// <summary>
        /// Handle cases when a RISER is selected or deselected to place it.
        /// </summary>
        private void OnSelectedRiserChanged(Riser riser)
        {
            // Same select-or-fall-back pattern as the other selection handlers: a non-null riser
            // enters Riser, and null leaves Riser for None while leaving any other handler alone.
            if (riser != null)
            {
                SelectedHandlerType = HandlerType.Riser;
            }
            else if (SelectedHandlerType == HandlerType.Riser)
            {
                SelectedHandlerType = HandlerType.NONE;
            }
        }

        /// <summary>
        /// Handles all the events of a ViewState Manager.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">PropertyChangedEventArgs</param>
        private void ViewStateManager_PropertyChannged(object sender, PropertyChangedEventArgs e)
        {
            // Only SelectedAreaTemplate changes are acted on; other ViewStateManager properties
            // are ignored.
            if (e.PropertyName == "SelectedAreaTemplate")
            {
                OnSelectedAreaTemplateChanged();
            }
        }

        /// <summary>
        /// Handles on what activities should be performed when area type changes
        /// </summary>
        private void OnSelectedAreaTemplateChanged()
        {
            // Area placement starts only in the SingleView application view. In any other view, a
            // non-null template is treated like null, dropping AreaTemplate to None if it is active.
            if (ViewStateManager.Instance.SelectedAreaTemplate != null
                && ApplicationViewModel.Instance.CurrentApplicationView == DomainObjects.Preferences.PreferenceEnumerations.ApplicationView.SingleView)
            {
                SelectedHandlerType = HandlerType.AreaTemplate;
            }
            else if (SelectedHandlerType == HandlerType.AreaTemplate)
            {
                SelectedHandlerType = HandlerType.NONE;
            }
        }

        /// <summary>
        /// Handle cases when a fixture is selected from fixture page to place it.
        /// </summary>
        private void OnSelectedFixtureChanges()
        {
            if (SelectedFixtureParameters != null)
            {
                SelectedHandlerType = HandlerType.Fixture;
            }
            else if (SelectedHandlerType == HandlerType.Fixture)
            {
                SelectedHandlerType = HandlerType.NONE;
            }
            // Also reached from Fixture_PropertyChanged. There the handler is already Fixture, so
            // only this CleanUp runs for the edited fixture.
            switch (SelectedHandlerType)
            {
                case HandlerType.Fixture:
                    GenerateHandler(SelectedHandlerType).CleanUp((DrawingCanvas)floorPlanCanvas);
                    break;
            }
        }

        /// <summary>
        /// Handle cases when a smart light load type is selected to place it.
        /// </summary>
        private void OnSelectedSmartLightChanged()
        {
            // Any load type other than Undefined enters SmartLight, and CleanUp below runs on that
            // handler.
            if (SelectedSmartLightLoadType != LoadType.Undefined)
            {
                SelectedHandlerType = HandlerType.SmartLight;
            }
            else if (SelectedHandlerType == HandlerType.SmartLight)
            {
                SelectedHandlerType = HandlerType.NONE;
            }
            switch (SelectedHandlerType)
            {
                case HandlerType.SmartLight:
                    GenerateHandler(SelectedHandlerType).CleanUp((DrawingCanvas)floorPlanCanvas);
                    break;
            }
        }

        /// <summary>
        /// Handle cases when shade parameters are selected to place shades.
        /// </summary>
        private void OnSelectedShadeParametersChanged()
        {
            if (SelectedShadeParameters != null)
            {
                // GetShadeHandler picks DrawShade or StampShade from IsShadeDrawModeSelected.
                SelectedHandlerType = GetShadeHandler();
            }
            else if (SelectedHandlerType.IsShadeHandler())
            {
                SelectedHandlerType = HandlerType.NONE;
            }
            // CleanUp runs on whichever shade handler is active after the change.
            if (SelectedHandlerType.IsShadeHandler())
            {
                GenerateHandler(SelectedHandlerType).CleanUp((DrawingCanvas)floorPlanCanvas);
            }
        }
        /// <summary>
        /// Handles what should be done when shade drawing mode changes to straigh or snake mode
        /// </summary>
        private void OnShadeDrawingModeChanged()
        {
            // Only an active shade handler is swapped. With another tool active, the new mode
            // takes effect on the next shade selection.
            if (SelectedHandlerType.IsShadeHandler())
            {
                SelectedHandlerType = GetShadeHandler();
            }
        }

        /// <summary>
        /// Gets the next shade handler type
        /// </summary>
        private HandlerType GetShadeHandler()
        {
            // True selects DrawShade and false selects StampShade. Projects without shade mode
            // support always get StampShade, because the property reports false for them.
            if (IsShadeDrawModeSelected)
            {
                return HandlerType.DrawShade;
            }

            return HandlerType.StampShade;
        }

        /// <summary>
        /// Handles when RFI is selected on the canvas.
        /// </summary>
        private void OnSelectedRFIChanged()
        {
            if (SelectedRFI != null)
            {
                SelectedHandlerType = HandlerType.RFI;
            }
            else if (SelectedHandlerType == HandlerType.RFI)
            {
                SelectedHandlerType = HandlerType.NONE;
            }
        }

        /// <summary>
        /// Handle when Area Function Devices(AF) are selected on the canvas.
        /// </summary>
        private void OnSelectedAreaFunctionDeviceChanged()
        {
            // Reads the field directly, since the setter has already stored the new value.
            if (selectedAreaFunctionDevice != null)
            {
                SelectedHandlerType = HandlerType.AreaSelection;
            }
            else if (SelectedHandlerType == HandlerType.AreaSelection)
            {
                SelectedHandlerType = HandlerType.NONE;
            }
        }

        /// <summary>
        /// Handle when power supply devices are selected on the canvas.
        /// </summary>
        private void OnSelectedPowerSupplyDeviceChanged()
        {
            if (selectedPowerSupplyDevice != null)
            {
                SelectedHandlerType = HandlerType.PowerAssignment;
            }
            else if (SelectedHandlerType == HandlerType.PowerAssignment)
            {
                SelectedHandlerType = HandlerType.NONE;
            }
        }

        private void OnSelectedConnectionShapeToReorderChanged()
        {
            if(selectedConnectionShapeToReorder != null)
            {
                // Order matters here. ConnectionData is updated first; switching to Connect then keeps
                // the shape, because OnSelectedHandlerTypeChanged clears it under any other type;
                // finally editing starts on the Connect handler.
                Singleton<ConnectionData>.Instance.UpdateConnectionShapeState(ConnectionDataState.RequiresReordering, selectedConnectionShapeToReorder);
                SelectedHandlerType = HandlerType.Connect;
                HandlerFactory.GetGeneratedHandler(selectedHandlerType).StartEditing(selectedConnectionShapeToReorder);
            }
        }
        private bool IsSelectionClearRequired()
        {
            // Example: LastSelectedHandlerType AreaCopyPaste with SelectedHandlerType None gives
            // false; every other pair gives true.
            return !((LastSelectedHandlerType == HandlerType.AreaCopyPaste) && (SelectedHandlerType == HandlerType.NONE));
        }

        private void Fixture_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these fixture properties refresh placement; any other property change is
            // ignored.
            if (e.PropertyName == "Name" || e.PropertyName == "BallastInterface" || e.PropertyName == "IsSmartLoadFixture"
                || e.PropertyName == "FixtureGroupType" || e.PropertyName == "Family" || e.PropertyName == "FixtureControllerModelInfo" 
                || e.PropertyName == "FixtureSize" || e.PropertyName == "FixtureProductType")
            {
                OnSelectedFixtureChanges();
            }
        }

        /// <summary>
        /// Saves last selected HandlerType and Object.
        /// </summary>
        private void SaveLastSelectedObject()
        {
            // Runs before the handler field changes, so SelectedHandlerType is the outgoing type.
            // Types without a selection, including None and Stamp, store null, which makes
            // ReselectLastSelectedObject fall back to the handler type.
            switch (SelectedHandlerType)
            {
                case HandlerType.Device:
                    lastSelectedObject = SelectedTemplate;
                    break;

                case HandlerType.Fixture:
                    lastSelectedObject = SelectedFixtureParameters;
                    break;
                case HandlerType.StampShade:
                case HandlerType.DrawShade:
                    lastSelectedObject = SelectedShadeParameters;
                    break;
                case HandlerType.AreaTemplate:
                    lastSelectedObject = ViewStateManager.Instance.SelectedAreaTemplate;
                    break;
                case HandlerType.PolyLine:
                case HandlerType.Perimeter:
                case HandlerType.Note:
                case HandlerType.Cloud:
                    lastSelectedObject = SelectedAnnotationTemplate;
                    break;
                case HandlerType.PowerAssignment:
                    lastSelectedObject = SelectedPowerSupplyDevice;
                    break;
                case HandlerType.RFI:
                    lastSelectedObject = SelectedRFI;
                    break;
                case HandlerType.AreaSelection:
                    // Stored as IRemoteAreaControllable. ReselectLastSelectedObject restores it
                    // only when it is a DomainDeviceBase.
                    lastSelectedObject = SelectedAreaFunctionDevice;
                    break;

                case HandlerType.Riser:
                    lastSelectedObject = SelectedRiser;
                    break;
                default:
                    lastSelectedObject = null;
                    break;
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Escapes from current selected handler and resets selected handler to default if there won't be previous handler.
        /// </summary>
        internal void EscapeSelectedHandler()
        {
            // Clearing these three first drops their handlers to None if one is active. That also
            // updates LastSelectedHandlerType before the checks below run.
            this.SelectedTemplate = null;
            this.SelectedFixtureParameters = null;
            this.SelectedAnnotationTemplate = null;
            // Leaving AreaCopyPaste that was entered from Scale returns to Scale and
            // forgets the previous type.
            if (this.LastSelectedHandlerType == HandlerType.Scale && this.SelectedHandlerType == HandlerType.AreaCopyPaste)
            {
                this.SelectedHandlerType = this.LastSelectedHandlerType;
                this.LastSelectedHandlerType = HandlerType.NONE;
            }
            else if (this.SelectedHandlerType == HandlerType.Stamp)
            {
                // Escaping Stamp (the paste tool) restores the selection and handler used before it.
                this.ReselectLastSelectedObject();
            }
            else if (this.SelectedHandlerType == HandlerType.PowerAssignment || this.SelectedHandlerType == HandlerType.CircuitReorder)
            {
                // PowerAssignment and CircuitReorder return to Connect instead of None.
                this.SelectedHandlerType = HandlerType.Connect;
            }
            else
            {
                this.SelectedHandlerType = HandlerType.NONE;
            }
        }

        /// <summary>
        /// Reselects last selected object and HandlerType.
        /// </summary>
        internal void ReselectLastSelectedObject()
        {
            // Each branch restores through the property setter, whose change handler selects the
            // matching handler type. DomainDeviceBase can be a power supply or an area-function
            // device, so LastSelectedHandlerType decides between them. A setter given the value it
            // already holds does nothing, so for a selection still held while pasting its change
            // handler is called directly.
            if (lastSelectedObject is DeviceTemplateReadOnly)
            {
                this.SelectedTemplate = lastSelectedObject as DeviceTemplateReadOnly;
            }
            else if (lastSelectedObject is ShadeParameters)
            {
                this.SelectedShadeParameters = lastSelectedObject as ShadeParameters;
                OnSelectedShadeParametersChanged();
            }
            else if (lastSelectedObject is FixtureStampParameters)
            {
                this.SelectedFixtureParameters = lastSelectedObject as FixtureStampParameters;
            }
            else if (lastSelectedObject is AnnotationTemplate)
            {
                this.SelectedAnnotationTemplate = lastSelectedObject as AnnotationTemplate;
            }
            else if (lastSelectedObject is AreaTemplate)
            {
                ViewStateManager.Instance.SelectedAreaTemplate = lastSelectedObject as AreaTemplate;
                OnSelectedAreaTemplateChanged();
            }
            else if (lastSelectedObject is DomainDeviceBase && LastSelectedHandlerType == HandlerType.PowerAssignment)
            {
                this.SelectedPowerSupplyDevice = lastSelectedObject as DomainDeviceBase;

            }
            else if (lastSelectedObject is RFI)
            {
                this.SelectedRFI = lastSelectedObject as RFI;
                OnSelectedRFIChanged();
            }
            else if (lastSelectedObject is DomainDeviceBase && LastSelectedHandlerType == HandlerType.AreaSelection)
            {
                this.SelectedAreaFunctionDevice = lastSelectedObject as DomainDeviceBase;
                OnSelectedAreaFunctionDeviceChanged();
            }

            else if (lastSelectedObject is Riser)
            {
                this.SelectedRiser = lastSelectedObject as Riser;
                OnSelectedRiserChanged(selectedRiser);
            }
            else
            {
                // With no stored object, for example when the previous tool was Connect, the previous
                // handler type itself is restored.
                this.SelectedHandlerType = this.lastSelectedHandlerType;
            }
        }

        /// <summary>
        /// Gets paste special options based on paste type.
        /// </summary>
        /// <param name="pasteType">Paste Type</param>
        /// <returns>Paste Special Options</returns>
        internal ReadOnlyCollection<PasteSpecialOption> GetPasteSpecialOptions(PasteTypes pasteType)
        {
            // Delegates to the PasteSpecialFactory created in the constructor.
            return pasteSpecialFactory.GetPasteSpecialOptions(pasteType);
        }

        /// <summary>
        /// Gets Layer Info based on Annotation Template passed.
        /// </summary>
        /// <param name="template">Anno Template</param>
        /// <returns>LayerInfo</returns>
        internal LayerInfo GetLayerInfoForTemplate(AnnotationTemplate template)
        {
            // Line is the layer type for any template type not matched below.
            LayerType layerType = LayerType.Line;
            if (template is NoteAnnotationTemplate)
            {
                layerType = LayerType.Note;
            }
            else if (template is LineAnnotationTemplate)
            {
                layerType = LayerType.Line;
            }
            else if (template is PerimeterAnnotationTemplate)
            {
                layerType = LayerType.AnnotationPerimeter;
            }
            else if (template is CloudAnnotationTemplate)
            {
                layerType = LayerType.Cloud;
            }

            // Passes the template along with the layer type to look up its floor-plan layer.
            return Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, layerType, template);
        }

        /// <summary>
        /// Enters restriction mode if the canvas is not already in restricted mode
        /// </summary>
        /// <param name="geometries">Geometries indicating the restricted regions</param>
        internal void EnterRestrictionMode(IEnumerable<Geometry> geometries)
        {
            // Does nothing when there is no canvas or it is already restricted, so a second call
            // cannot replace the current restricted regions.
            if (FloorPlanCanvas != null && !IsCanvasRestricted)
            {
                ((IRestrictable)FloorPlanCanvas).EnterRestrictedMode(geometries, Cursors.No);
                // IsCanvasRestricted is computed, so its change is announced here.
                OnPropertyChanged("IsCanvasRestricted");
            }
        }

        /// <summary>
        /// Exits from restriction mode if the canvas is in restricted mode.
        /// </summary>
        internal void ExitRestrictionMode()
        {
            // Mirrors EnterRestrictionMode: only a restricted canvas is released.
            if (FloorPlanCanvas != null && IsCanvasRestricted)
            {
                ((IRestrictable)FloorPlanCanvas).ExitRestrictedMode();
                OnPropertyChanged("IsCanvasRestricted");
            }
        }

        #endregion Internal Methods

        #region INotifyPropertyChanged implementation
        /// <summary>
        /// Property changed event handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sends notification when a property changes
        /// </summary>
        /// <param name="propertyName">property name</param>
        private void OnPropertyChanged(string propertyName)
        {
            // PropertyChanged is null when nothing has subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region IDisposable implementation
        public void Dispose()
        {
            // This guard makes repeated Dispose calls do nothing.
            if (!isDisposed)
            {
                if (PropertyChanged != null)
                {
                    // Every subscriber is removed, so bound views no longer receive updates from
                    // this object.
                    foreach (PropertyChangedEventHandler d in PropertyChanged.GetInvocationList())
                    {
                        PropertyChanged -= d;
                    }
                }

                if (selectedFixture is INotifyPropertyChanged fixtureBase)
                {
                    fixtureBase.PropertyChanged -= Fixture_PropertyChanged;
                }

                ViewStateManager.Instance.PropertyChanged -= new PropertyChangedEventHandler(ViewStateManager_PropertyChannged);
                SetFloorValidationForAreaTemplates(floorPlanCanvas as DrawingCanvas, null);
                SetFloorValidationForRiser(floorPlanCanvas as DrawingCanvas, null);
                // Resets the singleton so the next Instance or GetInstance call creates a fresh
                // object with default state.
                instance = null;
                // Shared drawing state and the tooltip generator singleton are cleaned along with
                // this instance.
                DrawingCommonData.CleanUp();               
                Singleton<ShapeToolTipGenerator>.Cleanup();
                GC.SuppressFinalize(this);
                isDisposed = true;
            }
        }
        #endregion

        void TemplateValidityChanged(AreaTemplate areaTemplate)
        {
            // Forwards a canvas area-template validity change as a UI communication event in the
            // FloorPlan context, carrying the template.
            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.FloorPlan, (UICommunicationType)QuantumResiUICommunicationType.AreaTemplateValidityChanged, areaTemplate);
            Singleton<ServiceLocator>.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        void RiserValidityChanged(Riser riser)
        {
            // Riser validity events with a null riser are dropped, whereas area template events
            // are forwarded even for null.
            if(riser != null)
            {
                UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.FloorPlan, (UICommunicationType)QuantumResiUICommunicationType.RiserValidityChanged, riser);
                Singleton<ServiceLocator>.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(args);
            }

        }
    }
}
