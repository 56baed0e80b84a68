/*
 * Hosts one DeviceGroupControl and the canvases it draws, inside a Viewbox of fixed height 200
 * within a horizontally scrolling viewer, and picks the panel from the logical button type. A
 * caller first runs CreateControlStation or CreateSensorConnection. Both clear all three panels
 * and set the group control that every AddDevice and Set method then reads. AddDevice draws
 * devices through the group control, wraps each one in a canvas, subscribes to its events and
 * widens the Viewbox so the row keeps its aspect ratio. Clicks from drawn controls are raised
 * again as this control's own routed events, after the chosen button or sensor is stored in public
 * properties, and clipboard and paste property changes are copied down to the group control.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ButtonControl;
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ControlStationDeviceControl;
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.EnclosureDeviceControl;
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.SensorConnectionControl;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay;

/// <summary>
/// Interaction logic for MyControlStation.xaml
/// </summary>
public partial class MyControlStation : UserControl
{
    /// <summary>
    /// Cut and copy flags default to false; new values reach the drawn devices only through
    /// OnPropertyChanged, which pushes them to the group control.
    /// </summary>
    public static readonly DependencyProperty IsClipboardDeviceCutProperty =
        DependencyProperty.Register("IsClipboardDeviceCut", typeof (bool), typeof (MyControlStation), new UIPropertyMetadata(false));

    public static readonly DependencyProperty IsClipboardButtonCutProperty =
        DependencyProperty.Register("IsClipboardButtonCut", typeof (bool), typeof (MyControlStation), new UIPropertyMetadata(false));

    public static readonly DependencyProperty IsClipboardDeviceCopyProperty =
        DependencyProperty.Register("IsClipboardDeviceCopy", typeof (bool), typeof (MyControlStation), new UIPropertyMetadata(false));

    public static readonly DependencyProperty IsClipboardButtonCopyProperty =
        DependencyProperty.Register("IsClipboardButtonCopy", typeof (bool), typeof (MyControlStation), new UIPropertyMetadata(false));

    /// <summary>
    /// Paste starts enabled (default true), unlike the four clipboard flags.
    /// </summary>
    public static readonly DependencyProperty IsPasteEnabledProperty = DependencyProperty.Register("IsPasteEnabled", typeof (bool), typeof (MyControlStation), new UIPropertyMetadata(true));

    #region Routed Events

    /// <summary>
    /// Bubble routing lets ancestors of this control handle device, button and sensor clicks; the
    /// handlers below set Source to the drawn control that was clicked.
    /// </summary>
    public static readonly RoutedEvent DeviceClickEvent = EventManager.RegisterRoutedEvent("DeviceClick", RoutingStrategy.Bubble, typeof (RoutedEventHandler), typeof (MyControlStation));

    public static readonly RoutedEvent ButtonClickEvent = EventManager.RegisterRoutedEvent("ButtonClick", RoutingStrategy.Bubble, typeof (RoutedEventHandler), typeof (MyControlStation));

    public static readonly RoutedEvent SensorConnectionClickEvent =
        EventManager.RegisterRoutedEvent("SensorConnectionClick", RoutingStrategy.Bubble, typeof (RoutedEventHandler), typeof (MyControlStation));

    /// <summary>
    /// Context-menu clicks and phantom selection changes use Direct routing, so only handlers
    /// attached to this control itself receive them.
    /// </summary>
    public static readonly RoutedEvent ContextMenuClickEvent = EventManager.RegisterRoutedEvent("ContextMenuClick", RoutingStrategy.Direct, typeof (RoutedEventHandler), typeof (MyControlStation));

    public static readonly RoutedEvent PhantomButtonSelectionChangedEvent =
        EventManager.RegisterRoutedEvent("PhantomButtonSelectionChanged", RoutingStrategy.Direct, typeof (RoutedEventHandler), typeof (MyControlStation));

    #endregion

    /// <summary>
    /// Replaced by each CreateControlStation or CreateSensorConnection call; every AddDevice and
    /// selection method dereferences it, so one of those must run first.
    /// </summary>
    private DeviceGroupControl deviceGroupControl;
    /// <summary>
    /// Holds only the canvas made by the latest AddDevice call; earlier canvases stay reachable
    /// through the panels they were added to.
    /// </summary>
    private Canvas deviceCanvas;
    /// <summary>
    /// Set by CreateControlStation and used by AddDevice(ModelInfo, ...) to choose the dimmer, IR
    /// remote or phantom drawing path.
    /// </summary>
    private LogicalButtonTypes logicalButtonTypes;
    /// <summary>
    /// Ratio of Viewbox height to group height, assigned in CreateSensorConnection and used by
    /// SetSelectedDevice to turn device widths into scroll positions.
    /// </summary>
    private double scalePercent;
    /// <summary>
    /// Passed to DrawDevice for dimmer devices; initialised true and not changed in this class.
    /// </summary>
    private bool areFinsBroken = true;

    public MyControlStation()
    {
        InitializeComponent();
    }

    #region Public Properties

    public DeviceGroupControl DeviceGroupControl => deviceGroupControl;

    public LogicalButtonTypes LogicalButtonTypes => logicalButtonTypes;

    /// <summary>
    /// Written by ButtonClickHandler and PhantomButtonSelectionChangedHandler before they raise
    /// their events, so listeners can read the id of the button just chosen.
    /// </summary>
    public uint SelectedButtonInfoId { get; set; }

    /// <summary>
    /// Written by SensorConnectionClickHandler before SensorConnectionClick is raised.
    /// </summary>
    public SensorConnectionDetailInfo SelectedSensorConnectionDetailInfo { get; set; }

    /// <summary>
    /// Read on each dimmer AddDevice call and handed to DrawDevice, so it must be set before
    /// devices are added.
    /// </summary>
    public bool DrawFirstButtonAsClicked { get; set; }

    /// <summary>
    /// Passed to DrawPhantomControl when a phantom-control device is added.
    /// </summary>
    public bool DrawPhantomButtonControl { get; set; }

    /// <summary>
    /// Copied onto the group control just before each dimmer device is drawn.
    /// </summary>
    public bool ShowProgrammingContextMenu { get; set; }

    public bool IsClipboardDeviceCut
    {
        get { return (bool) GetValue(IsClipboardDeviceCutProperty); }
        set { SetValue(IsClipboardDeviceCutProperty, value); }
    }

    public bool IsClipboardButtonCut
    {
        get { return (bool) GetValue(IsClipboardButtonCutProperty); }
        set { SetValue(IsClipboardButtonCutProperty, value); }
    }

    public bool IsClipboardDeviceCopy
    {
        get { return (bool) GetValue(IsClipboardDeviceCopyProperty); }
        set { SetValue(IsClipboardDeviceCopyProperty, value); }
    }

    public bool IsClipboardButtonCopy
    {
        get { return (bool) GetValue(IsClipboardButtonCopyProperty); }
        set { SetValue(IsClipboardButtonCopyProperty, value); }
    }

    public bool IsPasteEnabled
    {
        get { return (bool) GetValue(IsPasteEnabledProperty); }
        set { SetValue(IsPasteEnabledProperty, value); }
    }

    #endregion

    #region OnPropertyChanged

    /// <summary>
    /// Forwards clipboard and paste changes by matching the property name. Changes that arrive
    /// while no group control exists are not forwarded, and base handling runs in every case.
    /// </summary>
    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        if (deviceGroupControl != null)
        {
            if (e.Property.Name == "IsClipboardDeviceCut")
            {
                deviceGroupControl.IsClipboardDeviceCut = (bool) e.NewValue;
            }
            else if (e.Property.Name == "IsClipboardButtonCut")
            {
                deviceGroupControl.IsClipboardButtonCut = (bool) e.NewValue;
            }
            else if (e.Property.Name == "IsClipboardDeviceCopy")
            {
                deviceGroupControl.IsClipboardDeviceCopy = (bool) e.NewValue;
            }
            else if (e.Property.Name == "IsClipboardButtonCopy")
            {
                deviceGroupControl.IsClipboardButtonCopy = (bool) e.NewValue;
            }
            else if (e.Property.Name == "IsPasteEnabled")
            {
                deviceGroupControl.IsPasteEnabled = (bool) e.NewValue;
            }
        }

        base.OnPropertyChanged(e);
    }

    #endregion

    #region Event Wire-ups

    // Wire up the custom events
    public event RoutedEventHandler DeviceClick
    {
        add { AddHandler(DeviceClickEvent, value); }
        remove { RemoveHandler(DeviceClickEvent, value); }
    }

    public event RoutedEventHandler ButtonClick
    {
        add { AddHandler(ButtonClickEvent, value); }
        remove { RemoveHandler(ButtonClickEvent, value); }
    }

    public event RoutedEventHandler SensorConnectionClick
    {
        add { AddHandler(SensorConnectionClickEvent, value); }
        remove { RemoveHandler(SensorConnectionClickEvent, value); }
    }

    public event RoutedEventHandler ContextMenuClick
    {
        add { AddHandler(ContextMenuClickEvent, value); }
        remove { RemoveHandler(ContextMenuClickEvent, value); }
    }

    public event RoutedEventHandler PhantomButtonSelectionChanged
    {
        add { AddHandler(PhantomButtonSelectionChangedEvent, value); }
        remove { RemoveHandler(PhantomButtonSelectionChangedEvent, value); }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Removes the group control from DeviceBorder where it was placed there (dimmer and phantom
    /// types); Devices and NotCSD are left untouched.
    /// </summary>
    public void ClearBorder()
    {
        DeviceBorder.Children.Clear();
    }

    // Used for IR Remote Controls passing in the Logical Type
    public void CreateControlStation(LogicalButtonTypes logicalButtonTypes)
    {
        // All three panels are cleared first so a previous group control or device canvas never
        // stays visible next to the new one.
        Devices.Children.Clear();
        NotCSD.Children.Clear();
        DeviceBorder.Children.Clear();

        this.logicalButtonTypes = logicalButtonTypes;

        // Dimmer and phantom groups go into the DeviceBorder canvas behind the device row, while
        // IR remotes go into NotCSD; any other type leaves the panels empty and keeps the previous
        // group control.
        if (logicalButtonTypes == LogicalButtonTypes.DIMMER)
        {
            deviceGroupControl = new DeviceGroupControl(LogicalButtonTypes.DIMMER);
            DeviceBorder.Children.Add(deviceGroupControl);
        }
        else if (logicalButtonTypes == LogicalButtonTypes.IR)
        {
            deviceGroupControl = new DeviceGroupControl(LogicalButtonTypes.IR);
            NotCSD.Children.Add(deviceGroupControl);
        }
        else if (logicalButtonTypes == LogicalButtonTypes.Phantom)
        {
            deviceGroupControl = new DeviceGroupControl(LogicalButtonTypes.Phantom);
            DeviceBorder.Children.Add(deviceGroupControl);
        }
    }

    // Used for Sensor Connections
    public void CreateSensorConnection(ModelInfo modelInfo, object deviceTag)
    {
        Devices.Children.Clear();
        NotCSD.Children.Clear();
        DeviceBorder.Children.Clear();

        // The group is built directly from the model and tag, and its SensorConnectionClick is
        // wired here so sensor clicks update SelectedSensorConnectionDetailInfo.
        deviceGroupControl = new DeviceGroupControl(modelInfo, deviceTag);
        deviceGroupControl.SensorConnectionClick += SensorConnectionClickHandler;
        NotCSD.Children.Add(deviceGroupControl);

        // The expression reduces to Scalable.Height divided by the group height: with the 200-unit
        // Viewbox and a group 400 high, scalePercent is 0.5 and the Viewbox width becomes half the
        // group width.
        scalePercent = (deviceGroupControl.Height - (deviceGroupControl.Height - Scalable.Height))/deviceGroupControl.Height;
        Scalable.Width = deviceGroupControl.Width*scalePercent;
    }

    /// <summary>
    /// Empties the panels but keeps the group control and logical type, so later selection calls
    /// still search the old group's device list.
    /// </summary>
    public void ClearControlStation()
    {
        Devices.Children.Clear();
        NotCSD.Children.Clear();
        DeviceBorder.Children.Clear();
    }

    // Used for IR Remote Controls and is called when adding a device
    public void AddDevice(object tagDevice, System.Enum sensorRemoteType, System.Enum levelOrScene)
    {
        // Add devices
        DeviceControlBase deviceControl = deviceGroupControl.DrawIRRemote(tagDevice, sensorRemoteType, levelOrScene);

        // Each device gets its own canvas sized to the control, with 5-unit side margins that
        // space devices in the horizontal NotCSD panel; no click events are subscribed for devices
        // drawn this way.
        deviceCanvas = new Canvas();
        deviceCanvas.Children.Add(deviceControl);
        deviceCanvas.Width = deviceControl.Width;
        deviceCanvas.Height = deviceControl.Height;
        deviceCanvas.Margin = new Thickness(5, 0, 5, 0);
        NotCSD.Children.Add(deviceCanvas);

        // Change the viewbox size to the NotCSD option
        Scalable.Width = 350;
    }

    // Used for Sensor Connections and Dimmers
    public void AddDevice(ModelInfo modelInfo, object tagDevice, int shadeGroupCount)
    {
        // The branch follows the type stored by CreateControlStation; shadeGroupCount is used only
        // for dimmers, and a type with no branch adds nothing.
        if (logicalButtonTypes == LogicalButtonTypes.DIMMER)
        {
            deviceCanvas = new Canvas();

            // Copied before DrawDevice is called, so the group holds the current setting when it
            // draws this device.
            deviceGroupControl.ShowProgrammingContextMenu = ShowProgrammingContextMenu;

            // Add devices
            DeviceControlBase deviceControl = deviceGroupControl.DrawDevice(modelInfo, areFinsBroken, tagDevice, DrawFirstButtonAsClicked, shadeGroupCount);
            // These subscriptions route the device's clicks through the private handlers, which
            // raise them again as this control's events.
            deviceControl.DeviceClick += DeviceMouseDownHandler;
            deviceControl.ButtonClick += ButtonClickHandler;
            deviceControl.SensorConnectionClick += SensorConnectionClickHandler;
            deviceControl.ContextMenuClick += ContextMenuClickHandler;

            // The canvas takes the control's size because a Canvas does not size itself to its
            // children, and the StackPanel lays out the canvases by that size.
            deviceCanvas.Children.Add(deviceControl);
            deviceCanvas.Width = deviceControl.Width;
            deviceCanvas.Height = deviceControl.Height;
            // After adding, the Viewbox width follows the group's aspect ratio at the fixed
            // height: a group 1200 wide and 300 high gives 1200 * 200 / 300 = 800.
            Devices.Children.Add(deviceCanvas);

            // Change the size of the Viewbox so all the devices show
            Scalable.Width = deviceGroupControl.Width*Scalable.Height/deviceGroupControl.Height;
        }
        else if (logicalButtonTypes == LogicalButtonTypes.IR)
        {
            // DrawIRRemote can yield several controls for one model; each gets button and device
            // click handlers and its own spaced canvas, and afterwards the Viewbox width is fixed
            // at 350.
            foreach (var deviceControlBase in deviceGroupControl.DrawIRRemote(modelInfo, tagDevice))
            {
                deviceControlBase.ButtonClick += ButtonClickHandler;
                deviceControlBase.DeviceClick += DeviceMouseDownHandler;

                deviceCanvas = new Canvas();
                deviceCanvas.Children.Add(deviceControlBase);
                deviceCanvas.Width = deviceControlBase.Width;
                deviceCanvas.Height = deviceControlBase.Height;
                deviceCanvas.Margin = new Thickness(5, 0, 5, 0);
                NotCSD.Children.Add(deviceCanvas);
            }

            // Change the viewbox size to the NotCSD option
            Scalable.Width = 350;
        }
        else if (logicalButtonTypes == LogicalButtonTypes.Phantom)
        {
            deviceCanvas = new Canvas();

            DeviceControlBase deviceControl = deviceGroupControl.DrawPhantomControl(modelInfo, tagDevice, DrawPhantomButtonControl);
            // Phantom controls report only selection changes, so that is the one event subscribed;
            // the Viewbox is then resized by the same aspect rule as dimmers.
            deviceControl.PhantomButtonSelectionChanged += PhantomButtonSelectionChangedHandler;

            deviceCanvas.Children.Add(deviceControl);
            deviceCanvas.Width = deviceControl.Width;
            deviceCanvas.Height = deviceControl.Height;
            Devices.Children.Add(deviceCanvas);

            Scalable.Width = deviceGroupControl.Width*Scalable.Height/deviceGroupControl.Height;
            // Change the size of the Viewbox so all the devices show
        }
    }

    // Scrolls the stack panel to bring the selected device to the center
    public void SetSelectedDevice(object tag)
    {
        // Running sum of the scaled widths of the devices before the current one.
        double devicePosition = 0;

        foreach (var control in deviceGroupControl.DeviceControlList)
        {
            // Tags are compared as object references, so the caller must pass the same tag
            // instance the device was drawn with; every device that does not match is drawn
            // unclicked.
            if (control.Tag == tag)
            {
                control.DrawAsClicked();

                // The first device, with nothing before it, scrolls the view to the left edge.
                if (devicePosition == 0)
                {
                    Scroller.ScrollToHorizontalOffset(0);
                }
                else
                {
                    // The offset places the centre of the device in the middle of the viewport:
                    // with viewport 400, devicePosition 300, width 200 and scalePercent 0.5, it is
                    // (300 + 50) - 200 = 150.
                    var scrollOffset = devicePosition + (control.Width * scalePercent / 2) - (Scroller.ViewportWidth / 2);
                    Scroller.ScrollToHorizontalOffset(scrollOffset);
                }
            }
            else
            {
                control.DrawAsUnclicked();
            }

            // Added after the check, so the position used for each device excludes that device's
            // own width.
            devicePosition += control.Width*scalePercent;
        }
    }

    public void SetFirstDeviceSelected()
    {
        // An empty device list leaves everything unchanged.
        if (deviceGroupControl.DeviceControlList.Count > 0)
        {
            var control = deviceGroupControl.DeviceControlList[0];

            // Set the first device to clicked
            control.DrawAsClicked();

            // Set the first button of the device to clicked and LED turned on
            foreach (ButtonControl.ButtonControl buttonControl in control.ButtonControlList)
            {
                // Only the first button in the list is drawn clicked with its LED on.
                if (buttonControl == control.ButtonControlList[0])
                {
                    buttonControl.DrawAsClicked();
                    buttonControl.DrawLedOn();
                }
                else
                {
                    buttonControl.DrawAsUnclicked();
                    buttonControl.DrawLedOff();
                }
            }

            // The first device's sensor inputs are drawn clicked as well.
            foreach (SensorConnectionControl.SensorConnectionControl sensorControl in control.SensorConnectionControlList)
            {
                sensorControl.DrawAsClicked();
            }
        }
    }

    /// <summary>
    /// In the matching device, the buttons whose ButtonInfo.Number equals buttonNumber get focus,
    /// the clicked look and LED on; all others are drawn unclicked with LED off. Other devices are
    /// left as they are.
    /// </summary>
    public void SetSelectedButton(object tagDevice, uint buttonNumber)
    {
        foreach (var control in deviceGroupControl.DeviceControlList)
        {
            if (control.Tag == tagDevice)
            {
                foreach (ButtonControl.ButtonControl buttonControl in control.ButtonControlList)
                {
                    if (buttonControl.ButtonInfo.Number == buttonNumber)
                    {
                        buttonControl.Focus();
                        buttonControl.DrawAsClicked();
                        buttonControl.DrawLedOn();
                    }
                    else
                    {
                        buttonControl.DrawAsUnclicked();
                        buttonControl.DrawLedOff();
                    }
                }
            }
        }
    }

    public void SetSelectedSensorButton(uint sensorNum)
    {
        // Every sensor on the group is cleared first, so if no SensorConnectionNumber matches,
        // none stays clicked; the first match is marked and the search stops.
        deviceGroupControl.DrawAllSensorsAsUnclicked();

        foreach (var sensor in deviceGroupControl.SensorConnectionControlList)
        {
            if (sensor.SensorConnectionDetailInfo.SensorConnectionNumber == sensorNum)
            {
                sensor.DrawAsClicked();
                return;
            }
        }
    }

    /// <summary>
    /// Only devices whose Tag is the same reference as tagDevice are changed.
    /// </summary>
    public void DisableEnableButtons(object tagDevice, bool isEnable)
    {
        if (isEnable == false)
        {
            foreach (var control in deviceGroupControl.DeviceControlList)
            {
                if (control.Tag == tagDevice)
                {
                    // Disabling focuses the device, then turns every button's LED off, draws it
                    // unclicked and disables it.
                    control.Focus();

                    foreach (ButtonControl.ButtonControl buttonControl in control.ButtonControlList)
                    {
                        buttonControl.IsEnabled = false;
                        buttonControl.DrawLedOff();
                        buttonControl.DrawAsUnclicked();
                    }
                }
            }
        }
        else if (isEnable == true)
        {
            foreach (var control in deviceGroupControl.DeviceControlList)
            {
                if (control.Tag == tagDevice)
                {
                    foreach (ButtonControl.ButtonControl buttonControl in control.ButtonControlList)
                    {
                        buttonControl.IsEnabled = true;
                    }

                    // Re-enabling marks the first button clicked with LED on, so a matching device
                    // must have at least one button or the index throws.
                    control.ButtonControlList[0].DrawAsClicked();
                    control.ButtonControlList[0].DrawLedOn();
                }
            }
        }
    }
    #endregion

    #region Private Methods

    #region Handles routed events from the device control

    /// <summary>
    /// Each handler builds new args for this control's own routed event and copies OriginalSource
    /// into Source, so listeners see the drawn control that was clicked rather than this control.
    /// </summary>
    private void DeviceMouseDownHandler(object sender, RoutedEventArgs e)
    {
        RoutedEventArgs deviceClickArgs = new RoutedEventArgs();
        deviceClickArgs.RoutedEvent = DeviceClickEvent;
        deviceClickArgs.Source = e.OriginalSource;
        RaiseEvent(deviceClickArgs);
    }

    private void ButtonClickHandler(object sender, RoutedEventArgs e)
    {
        RoutedEventArgs buttonClickArgs = new RoutedEventArgs();
        buttonClickArgs.RoutedEvent = ButtonClickEvent;
        buttonClickArgs.Source = e.OriginalSource;

        // The cast assumes the original source is a ButtonControl and throws otherwise; a button
        // without ButtonInfo keeps the previous SelectedButtonInfoId.
        var buttonControl = (ButtonControl.ButtonControl) e.OriginalSource;

        if (buttonControl.ButtonInfo != null)
        {
            SelectedButtonInfoId = buttonControl.ButtonInfo.Id;
        }

        RaiseEvent(buttonClickArgs);
    }

    private void SensorConnectionClickHandler(object sender, RoutedEventArgs e)
    {
        RoutedEventArgs sensorClickArgs = new RoutedEventArgs();
        sensorClickArgs.RoutedEvent = SensorConnectionClickEvent;
        sensorClickArgs.Source = e.OriginalSource;

        // The sensor's detail info is stored before the event is raised so listeners can read it
        // from SelectedSensorConnectionDetailInfo.
        var sensorControl = (SensorConnectionControl.SensorConnectionControl) e.OriginalSource;
        SelectedSensorConnectionDetailInfo = sensorControl.SensorConnectionDetailInfo;
        RaiseEvent(sensorClickArgs);
    }

    /// <summary>
    /// No selection state is recorded for context-menu clicks; only the source is passed on.
    /// </summary>
    private void ContextMenuClickHandler(object sender, RoutedEventArgs e)
    {
        RoutedEventArgs sensorClickArgs = new RoutedEventArgs();
        sensorClickArgs.RoutedEvent = ContextMenuClickEvent;

        sensorClickArgs.Source = e.OriginalSource;

        RaiseEvent(sensorClickArgs);
    }

    private void PhantomButtonSelectionChangedHandler(object sender, RoutedEventArgs e)
    {
        // The source is cast to RadioRA2MainRepeaterControl to reach its PhantomButtonControl;
        // nothing is raised unless a KeypadButton is selected and its ButtonInfoId has a value.
        var phantomButtonControl = ((RadioRA2MainRepeaterControl) e.OriginalSource).PhantomButtonControl;
        if (phantomButtonControl.SelectedItem != null)
        {
            if (((KeypadButton) phantomButtonControl.SelectedItem).ButtonInfoId != null)
            {
                SelectedButtonInfoId = ((KeypadButton) phantomButtonControl.SelectedItem).ButtonInfoId.Value;

                RoutedEventArgs phantomButtonSelectionChangedArgs = new RoutedEventArgs();
                phantomButtonSelectionChangedArgs.RoutedEvent = PhantomButtonSelectionChangedEvent;

                phantomButtonSelectionChangedArgs.Source = e.OriginalSource;

                RaiseEvent(phantomButtonSelectionChangedArgs);
            }
        }
    }
    #endregion

    #endregion
}
