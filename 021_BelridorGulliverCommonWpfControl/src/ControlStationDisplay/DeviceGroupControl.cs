/*
 * Draws one control-station or enclosure device, or a gang of them side by side, and turns clicks
 * on its parts into routed events of its own. A Draw method creates device controls through their
 * factories and keeps them in deviceControlList. It then builds buttons and sensor connections on
 * every entry and finishes with DrawBorder, which sizes the canvas from the list and adds the
 * faceplate rectangles. Click handlers wired to each device control first re-raise the click from
 * this control. They then reset and redraw the highlight state across the whole list, so only the
 * chosen device, button or sensor stays shown as selected. Clipboard flags are forwarded to the
 * device control drawn most recently.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ButtonControl;
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ControlStationDeviceControl;
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.SensorConnectionControl;
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.EnclosureDeviceControl;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay
{
    /// <summary>
    /// Canvas that owns the device controls of one group. The list grows while gangable devices or
    /// phantom controls are added, and non-gangable station devices, IR remotes and
    /// sensor-connection views empty it first.
    /// </summary>
    public class DeviceGroupControl : Canvas
    {
        /// <summary>
        /// DeviceClick, ButtonClick and SensorConnectionClick bubble so ancestors can handle them.
        /// ContextMenuClick and PhantomButtonSelectionChanged use Direct routing and reach only
        /// handlers attached to this control.
        /// </summary>
        public static readonly RoutedEvent DeviceClickEvent = EventManager.RegisterRoutedEvent("DeviceClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DeviceGroupControl));
        public static readonly RoutedEvent ButtonClickEvent = EventManager.RegisterRoutedEvent("ButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DeviceGroupControl));
        public static readonly RoutedEvent SensorConnectionClickEvent = EventManager.RegisterRoutedEvent("SensorConnectionClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DeviceGroupControl));
        public static readonly RoutedEvent ContextMenuClickEvent = EventManager.RegisterRoutedEvent("ContextMenuClick", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(DeviceGroupControl));
        public static readonly RoutedEvent PhantomButtonSelectionChangedEvent = EventManager.RegisterRoutedEvent("PhantomButtonSelectionChanged", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(DeviceGroupControl));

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

        /// <summary>
        /// Device control created by the latest draw call. Clipboard setters and phantom-button
        /// building act on this one alone, not on the rest of deviceControlList.
        /// </summary>
        private DeviceControlBase deviceControl;
        /// <summary>
        /// Device controls in left-to-right gang order. DrawBorder reads element 0 for the height,
        /// so the list must not be empty when DrawBorder runs.
        /// </summary>
        private List<DeviceControlBase> deviceControlList;
        /// <summary>
        /// Filled only by DrawSensorConnection and null before that. DrawAllSensorsAsUnclicked
        /// checks for null but SetSensorFocus does not.
        /// </summary>
        private List<SensorConnectionControl.SensorConnectionControl> sensorConnectionControlList;
        /// <summary>
        /// When true and the list holds two or more devices, every device after the first is drawn
        /// with gangableWidth instead of 0, as traced in DrawDevice.
        /// </summary>
        private bool noFins;
        /// <summary>
        /// Passed to BuildButtons for every device. When it is LogicalButtonTypes.Led, a button
        /// click also highlights all matching buttons across the gang. It stays at the enum's
        /// default when the parameterless constructor is used.
        /// </summary>
        private LogicalButtonTypes buttonTypeToBuild;
        /// <summary>
        /// Value passed to Draw for ganged devices after the first. It is also given to
        /// ScreenDpiInfo.CalculateDpiX as the left offset of the default screw terminal.
        /// </summary>
        private const double gangableWidth = 0.75;

        // Track the number of shades in a device 
        private int shadeGroupCount = 0;


        public List<DeviceControlBase> DeviceControlList
        {
            get { return deviceControlList; }
        }

        public List<SensorConnectionControl.SensorConnectionControl> SensorConnectionControlList
        {
            get { return sensorConnectionControlList; }
        }

        /// <summary>
        /// Read by DrawDevice when it adds the programming context menu, so it has to be set before
        /// drawing. The device click handler reads it again at click time.
        /// </summary>
        public bool ShowProgrammingContextMenu { get; set; }

        #region Clipboard Properties

        /// <summary>
        /// Write-only. The flag goes to the current device control only and is dropped when nothing
        /// has been drawn yet; the other clipboard setters below follow the same rule.
        /// </summary>
        public bool IsClipboardDeviceCut
        {
            set
            {
                if (this.deviceControl != null)
                {
                    this.deviceControl.IsClipboardDeviceCut = value;
                }
            }
        }

        public bool IsClipboardButtonCut
        {
            set
            {
                if (this.deviceControl != null)
                {
                    this.deviceControl.IsClipboardButtonCut = value;
                }
            }
        }

        public bool IsClipboardDeviceCopy
        {
            set
            {
                if (this.deviceControl != null)
                {
                    this.deviceControl.IsClipboardDeviceCopy = value;
                }
            }
        }

        public bool IsClipboardButtonCopy
        {
            set
            {
                if (this.deviceControl != null)
                {
                    this.deviceControl.IsClipboardButtonCopy = value;
                }
            }
        }

        public bool IsPasteEnabled
        {
            set
            {
                if (this.deviceControl != null)
                {
                    this.deviceControl.IsPasteEnabled = value;
                }
            }
        }

        #endregion Clipboard Properties

        /// <summary>
        /// Creates the device list so every draw method can add to it; the sensor connection list
        /// stays null here.
        /// </summary>
        public DeviceGroupControl()
        {
            this.noFins = false;
            if (this.deviceControlList == null)
            {
                this.deviceControlList = new List<DeviceControlBase>();
            }
        }

        /// <summary>
        /// The chosen type is used by every later DrawButtons call and by the LED-matching rule in
        /// ButtonClickInDevice.
        /// </summary>
        public DeviceGroupControl(LogicalButtonTypes buttonTypeToBuild)
            : this()
        {
            this.buttonTypeToBuild = buttonTypeToBuild;
        }

        /// <summary>
        /// Create a DeviceGroup to display for a Sensor Connection
        /// </summary>
        public DeviceGroupControl(ModelInfo modelInfo, Object tag)
            : this()
        {
            // The whole sensor-connection view is built before the constructor returns. Click
            // handlers go only to the sensor connection controls, not to the device control
            // itself.
            this.DrawSensorConnection(modelInfo, tag);
        }

        /// <summary>
        /// Creates a device control from whichever of ControlStationDeviceInfo or
        /// EnclosureDeviceInfo is set, wires its click events and appends it to the gang. It then
        /// redraws buttons, sensor connections and border for every device in the list and returns
        /// the new control. Repeated calls with gangable devices build up a gang, while a
        /// non-gangable control-station device starts over with just itself.
        /// </summary>
        public DeviceControlBase DrawDevice(ModelInfo modelInfo, bool noFins, Object tagDevice, bool drawFirstButtonAsClicked, int shadeGroupCount)
        {
            this.noFins = noFins;
            //the shadeGroupCount is only used for shades
            this.shadeGroupCount = shadeGroupCount;
            if (modelInfo.ControlStationDeviceInfo != null)
            {
                this.deviceControl = ControlStationDeviceControl.ControlStationDeviceControl.Create(modelInfo.ControlStationDeviceInfo, tagDevice, shadeGroupCount);
            }
            else if (modelInfo.EnclosureDeviceInfo != null)
            {
                this.deviceControl = EnclosureDeviceControl.EnclosureDeviceControl.Create(modelInfo.EnclosureDeviceInfo, tagDevice);
            }
            // The context menu is chosen from ShowProgrammingContextMenu at this moment, so
            // changing the property later does not alter menus already added.
            deviceControl.AddProgrammingContextMenu(ShowProgrammingContextMenu);
            // Handlers are attached only to the newly created control; controls already in the
            // list keep the handlers from their own DrawDevice call.
            this.deviceControl.DeviceClick += new RoutedEventHandler(this.DeviceMouseDownHandler);
            this.deviceControl.ButtonClick += new RoutedEventHandler(this.DeviceButtonClickHandler);
            this.deviceControl.SensorConnectionClick += new RoutedEventHandler(this.DeviceSensorConnectionClickHandler);
            // Only a control-station device that is not gangable empties the list. Enclosure
            // devices and gangable station devices are appended to what is already there.
            if (null != (modelInfo.ControlStationDeviceInfo) && !modelInfo.ControlStationDeviceInfo.IsGangable)
            {
                this.deviceControlList.Clear();
            }
            this.deviceControlList.Add(this.deviceControl);
            // Example: after three gangable DrawDevice calls with noFins set, the list holds A, B
            // and C. A is drawn with Draw(0), B inside the loop and C after it with
            // Draw(gangableWidth). Each call redraws every earlier entry, not just the new one.
            // With a single entry this branch is skipped and the new control is drawn with 0.
            if (this.noFins == true && this.deviceControlList.Count >= 2)
            {
                (this.deviceControlList[0] as ControlStationDeviceControl.ControlStationDeviceControl)!.Draw(0);
                for (int i = 1; i < this.deviceControlList.Count - 1; i++)
                {
                    (this.deviceControlList[i] as ControlStationDeviceControl.ControlStationDeviceControl)!.Draw(gangableWidth);
                }
                (this.deviceControlList[this.deviceControlList.Count - 1] as ControlStationDeviceControl.ControlStationDeviceControl)!.Draw(gangableWidth); 
            }
            else if (this.deviceControl is ControlStationDeviceControl.ControlStationDeviceControl)
            {
                (this.deviceControl as ControlStationDeviceControl.ControlStationDeviceControl)!.Draw(0);
            }
            else if (this.deviceControl is EnclosureDeviceControl.EnclosureDeviceControl)
            {
                (this.deviceControl as EnclosureDeviceControl.EnclosureDeviceControl)!.Draw();
            }

            // Order matters here. DrawSensorConnections asks HasButtons, which needs the buttons
            // built by DrawButtons, and DrawBorder clears the canvas children and sizes the canvas
            // from the widths set by Draw.
            DrawButtons(drawFirstButtonAsClicked, tagDevice);
            DrawSensorConnections(drawFirstButtonAsClicked);
            DrawBorder(modelInfo);

            // Workaround for SNAPRAISE/SNAPLOWER devices. This device is displayed as a SHADE by default. Hence, since only one shade is to be displayed,
            // we need to resize the size and position of the control to fit in the designer
            if(deviceControl is ControlStationDeviceControl.ControlStationDeviceControl controlStationDevice)
            {
                // This resize runs after DrawBorder, so the canvas width, height and faceplate
                // rectangles still follow the size the control had before.
                if(controlStationDevice.DeviceInfo.DeviceClassType == DeviceClassTypes.DEVICE_CLASS_TT_WCI_SN)
                {
                    deviceControl.Height = ScreenDpiInfo.CalculateDpiY(3);
                    deviceControl.Width = ScreenDpiInfo.CalculateDpiX(4);
                    Canvas.SetTop(this.deviceControl, ScreenDpiInfo.CalculateDpiY(1));
                }
            }
            return deviceControl;
        }

        /// <summary>
        /// Builds a single IR remote layout for the given remote type and level-or-scene value,
        /// replacing any gang in the list. Unlike DrawDevice, it calls neither Draw nor DrawBorder
        /// and attaches no click handlers.
        /// </summary>
        public DeviceControlBase DrawIRRemote(Object tagDevice, Enum sensorRemoteType, Enum levelOrScene)
        {
            this.deviceControlList.Clear();

            ControlStationDeviceControl.ControlStationDeviceControl? deviceControl =
                ControlStationDeviceControl.ControlStationDeviceControl.Create(tagDevice, sensorRemoteType);
            deviceControl.BuildIRRemote(sensorRemoteType, levelOrScene);

            this.deviceControl = deviceControl;
            this.deviceControlList.Add(this.deviceControl);

            return this.deviceControl;
        }

        /// <summary>
        /// The factory builds one control per remote layout from modelInfo. Each is drawn at offset
        /// 0 and gets its remote buttons and a ButtonClick handler, so a button click is re-raised
        /// and the highlight is reset across all of them. DeviceClick and sensor clicks are not
        /// wired here, and no border is drawn.
        /// </summary>
        public List<DeviceControlBase> DrawIRRemote(ModelInfo modelInfo, Object tagDevice)
        {
            this.deviceControlList.Clear();

            List<ControlStationDeviceControl.ControlStationDeviceControl>? controlStationList =
                ControlStationDeviceControl.ControlStationDeviceControl.Create(modelInfo, tagDevice);

            foreach (ControlStationDeviceControl.ControlStationDeviceControl deviceControl in controlStationList)
            {
                deviceControl.Draw(0);
                deviceControl.BuildRemoteButton(modelInfo);
                deviceControl.ButtonClick += new RoutedEventHandler(this.DeviceButtonClickHandler);
                this.deviceControlList.Add(deviceControl);
            }

            return this.deviceControlList;

        }

        /// <summary>
        /// Shows the back of a device with its sensor terminals. DrawBorder runs before anything
        /// else is added because it clears the canvas children, so everything added after it
        /// survives.
        /// </summary>
        public void DrawSensorConnection(ModelInfo modelInfo, Object tag)
        {
            this.deviceControlList.Clear();
            this.deviceControl = ControlStationDeviceControl.ControlStationDeviceControl.Create(modelInfo.ControlStationDeviceInfo, tag, 0);
            this.deviceControlList.Add(this.deviceControl);
            DrawBorder(modelInfo);

            this.sensorConnectionControlList = SensorConnectionControl.SensorConnectionControl.Create(modelInfo.SensorConnectionInfo);

            // When the model has no sensor connections, the canvas keeps only the faceplate from
            // DrawBorder, with no back image or screw terminal.
            if (this.sensorConnectionControlList.Count > 0)
            {
                // Sensors, and SeeTouch or TouchTune modules of the listed wall-station, keypad,
                // HWI keypad or main-repeater classes, get the narrow back image. International
                // keypads and the 4-scene SeeTouch get the wider square one, and any other device
                // gets no back image.
                if (modelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.Sensor || ((modelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.SeeTouch || modelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.TouchTuneModule) &&
                    (modelInfo.ControlStationDeviceInfo.DeviceClassType == DeviceClassTypes.DEVICE_CLASS_TT_WCI_GWALLSTATION || modelInfo.ControlStationDeviceInfo.DeviceClassType == DeviceClassTypes.DEVICE_CLASS_TT_WCI_STS_KEYPAD || modelInfo.ControlStationDeviceInfo.DeviceClassType.IsDeviceClassForHWIKeypad() || modelInfo.ControlStationDeviceInfo.DeviceClassType == DeviceClassTypes.DEVICE_CLASS_TT_WCI_SN_MAINREPEATER)))
                {
                    // Added before the sensor controls so that, at equal z-index, the terminals
                    // are drawn over it.
                    Canvas backOfDevice = new Canvas();
                    // Resources are looked up through the first sensor control's resource scope. A
                    // missing key gives null through the as cast and leaves the background unset.
                    backOfDevice.Background = this.sensorConnectionControlList[0].TryFindResource("BackOfKeypad") as Brush;
                    backOfDevice.Width = ScreenDpiInfo.CalculateDpiX(1.6875);
                    backOfDevice.Height = ScreenDpiInfo.CalculateDpiY(2.6875);
                    backOfDevice.SetValue(System.Windows.Controls.Canvas.LeftProperty, ScreenDpiInfo.CalculateDpiX(0.48));
                    backOfDevice.SetValue(System.Windows.Controls.Canvas.TopProperty, ScreenDpiInfo.CalculateDpiY(0.875));
                    this.Children.Add(backOfDevice);
                }
                else if (modelInfo.ControlStationDeviceInfo.DeviceClassType.IsInternationalKeypad() || modelInfo.ControlStationDeviceInfo.DeviceClassType == DeviceClassTypes.DEVICE_CLASS_TT_WCI_SEETOUCH_4SCENE)
                {
                    Canvas backDevice = new Canvas();
                    backDevice.Background = this.sensorConnectionControlList[0].TryFindResource("BackOfInternationalSeeTouchKeypad") as Brush;
                    backDevice.Width = ScreenDpiInfo.CalculateDpiX(2.6875);
                    backDevice.Height = ScreenDpiInfo.CalculateDpiY(2.6875);
                    backDevice.SetValue(System.Windows.Controls.Canvas.LeftProperty, ScreenDpiInfo.CalculateDpiX(0.40));
                    backDevice.SetValue(System.Windows.Controls.Canvas.TopProperty, ScreenDpiInfo.CalculateDpiY(0.40));
                    this.Children.Add(backDevice);
                }

                foreach (SensorConnectionControl.SensorConnectionControl sensorConnectionControl in this.sensorConnectionControlList)
                {
                    sensorConnectionControl.Click += new RoutedEventHandler(this.DeviceSensorConnectionClickHandler);
                    this.Children.Add(sensorConnectionControl);
                }

                // A disabled toggle button drawn as the screw terminal, so it takes no clicks and
                // raises no events. Its size copies the first sensor control, and its style and
                // position follow the same international-keypad test as the back image.
                ToggleButton screwTerminal = new ToggleButton();
                screwTerminal.IsEnabled = false;
                if (modelInfo.ControlStationDeviceInfo.DeviceClassType.IsInternationalKeypad() || modelInfo.ControlStationDeviceInfo.DeviceClassType == DeviceClassTypes.DEVICE_CLASS_TT_WCI_SEETOUCH_4SCENE)
                {
                    screwTerminal.Style = this.sensorConnectionControlList[0].TryFindResource("InternationalSeeTouchScrewTerminal") as Style;
                    screwTerminal.SetValue(System.Windows.Controls.Canvas.LeftProperty, ScreenDpiInfo.CalculateDpiX(1.975));
                    screwTerminal.SetValue(System.Windows.Controls.Canvas.TopProperty, ScreenDpiInfo.CalculateDpiY(0.985));
                }
                else
                {
                    screwTerminal.Style = this.sensorConnectionControlList[0].TryFindResource("SeeTouchScrewTerminal") as Style;
                    screwTerminal.SetValue(System.Windows.Controls.Canvas.LeftProperty, ScreenDpiInfo.CalculateDpiX(gangableWidth));
                    screwTerminal.SetValue(System.Windows.Controls.Canvas.TopProperty, ScreenDpiInfo.CalculateDpiY(2.72));
                }

                screwTerminal.Width = this.sensorConnectionControlList[0].Width;
                screwTerminal.Height = this.sensorConnectionControlList[0].Height;
                this.Children.Add(screwTerminal);
            }
        }

        /// <summary>
        /// sensorNum is an index into the list filled by DrawSensorConnection. Calling this before
        /// that, or with an index outside the list, throws.
        /// </summary>
        public void SetSensorFocus(int sensorNum)
        {
            this.sensorConnectionControlList[sensorNum].Focus();
        }

        /// <summary>
        /// Serves the sensor-connection view, where sensor controls sit directly on this canvas
        /// instead of inside a device control.
        /// </summary>
        public void DrawAllSensorsAsUnclicked()
        {
            if (this.sensorConnectionControlList != null)
            {
                foreach (SensorConnectionControl.SensorConnectionControl sensorControl in this.sensorConnectionControlList)
                {
                    sensorControl.DrawAsUnclicked();
                }
            }
        }

        /// <summary>
        /// Draws a single device for phantom buttons, always in no-fin mode. Unlike DrawDevice, it
        /// does not clear the list, so repeated calls append, and it wires no device, button or
        /// sensor click handlers. Phantom buttons are built only when drawPhantomButtonControl is
        /// true.
        /// </summary>
        public DeviceControlBase DrawPhantomControl(ModelInfo modelInfo, object tagDevice, bool drawPhantomButtonControl)
        {
            this.noFins = true;
            if (modelInfo.ControlStationDeviceInfo != null)
            {
                this.deviceControl = ControlStationDeviceControl.ControlStationDeviceControl.Create(modelInfo.ControlStationDeviceInfo, tagDevice, 0);
            }
            else if (modelInfo.EnclosureDeviceInfo != null)
            {
                this.deviceControl = EnclosureDeviceControl.EnclosureDeviceControl.Create(modelInfo.EnclosureDeviceInfo, tagDevice);
            }
            if (this.deviceControl is ControlStationDeviceControl.ControlStationDeviceControl)
            {
                (this.deviceControl as ControlStationDeviceControl.ControlStationDeviceControl)!.Draw(0);
            }
            else if (this.deviceControl is EnclosureDeviceControl.EnclosureDeviceControl)
            {
                (this.deviceControl as EnclosureDeviceControl.EnclosureDeviceControl)!.Draw();
            }
            if (drawPhantomButtonControl)
            {
                this.deviceControl.PhantomButtonSelectionChanged += new RoutedEventHandler(this.PhantomButtonSelectionChangedHandler);

                DrawPhantomButton(tagDevice);
            }
            // Appended after Draw and phantom building. DrawBorder then sizes the canvas from the
            // whole list, earlier entries included.
            this.deviceControlList.Add(this.deviceControl);
            DrawBorder(modelInfo);

            return this.deviceControl;
        }

        #region Private methods

        /// <summary>
        /// Rebuilds the buttons of every device in the list, each from its own ModelInfo, so a gang
        /// shows its buttons again after each added device. The same tagDevice and first-button
        /// flag go to all of them.
        /// </summary>
        private void DrawButtons(bool drawFirstButtonAsClicked, Object tagDevice)
        {
            for (int i = 0; i < this.deviceControlList.Count; i++)
            {
                this.deviceControlList[i].BuildButtons(this.deviceControlList[i].ModelInfo,
                    this.buttonTypeToBuild,
                    drawFirstButtonAsClicked, tagDevice);

            }

        }

        /// <summary>
        /// Phantom buttons are built on the current device control only, which is also passed as
        /// the owner argument.
        /// </summary>
        private void DrawPhantomButton(Object tagDevice)
        {
            deviceControl.BuildPhantomButtons(tagDevice, deviceControl, LogicalButtonTypes.Phantom);
        }

        /// <summary>
        /// The flag is forced off when any device already has buttons, so a first sensor is never
        /// drawn clicked alongside buttons. This needs DrawButtons to have run first.
        /// </summary>
        private void DrawSensorConnections(bool drawFirstButtonAsClicked)
        {
            if (HasButtons())
            // if True, don't draw first Sensor as clicked
            {
                drawFirstButtonAsClicked = false;
            }

            for (int i = 0; i < this.deviceControlList.Count; i++)
            {
                this.deviceControlList[i].BuildSensorConnections(this.deviceControlList[i].ModelInfo,
                    drawFirstButtonAsClicked);
            }
        }

        /// <summary>
        /// Clears every child of this canvas, then sets the canvas height to the first device's
        /// height and its width to the sum of all device widths. For example, three devices 100
        /// wide and 150 high give a 300 by 150 canvas. Faceplate rectangles are added only for
        /// gangable, wall-station, international, 4-scene SeeTouch or STS keypad station devices.
        /// </summary>
        private void DrawBorder(ModelInfo modelInfo)
        {
            this.Children.Clear();
            this.Height = this.deviceControlList[0].Height;
            this.Width = 0;
            for (int i = 0; i < this.deviceControlList.Count; i++)
                this.Width += this.deviceControlList[i].Width;

            if (modelInfo.ControlStationDeviceInfo != null)
            {
                if (modelInfo.ControlStationDeviceInfo.IsGangable ||
                    modelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.WallStation ||
                    modelInfo.ControlStationDeviceInfo.DeviceClassType.IsInternationalKeypad() ||
                    modelInfo.ControlStationDeviceInfo.DeviceClassType == DeviceClassTypes.DEVICE_CLASS_TT_WCI_SEETOUCH_4SCENE ||
                    modelInfo.ControlStationDeviceInfo.DeviceClassType == DeviceClassTypes.DEVICE_CLASS_TT_WCI_STS_KEYPAD)
                {
                    // The shadow rectangle spans the canvas width and reaches 8 below its height.
                    // Z-index -2 keeps it behind the front plate and behind every child at the
                    // default z-index.
                    Rectangle backShadow = new Rectangle();
                    backShadow.Name = "BackShadow";
                    backShadow.Width = this.Width;
                    backShadow.Height = this.Height + 8;
                    Canvas.SetLeft(backShadow, 0.5);
                    Canvas.SetTop(backShadow, -0.5);
                    backShadow.Stretch = Stretch.Fill;
                    backShadow.Fill = (Brush)new BrushConverter().ConvertFromString("#FFC0C0C1");
                    Panel.SetZIndex(backShadow, -2);
                    this.Children.Add(backShadow);

                    BevelBitmapEffect bevelBitmapEffect = new BevelBitmapEffect();
                    bevelBitmapEffect.BevelWidth = 3.77953;
                    bevelBitmapEffect.Relief = 0.1;
                    bevelBitmapEffect.Smoothness = 0.2;
                    bevelBitmapEffect.EdgeProfile = EdgeProfile.Linear;
                    bevelBitmapEffect.LightAngle = 94;
                    backShadow.BitmapEffect = bevelBitmapEffect;

                    // The front plate is reduced in size by ScreenDpiInfo.CalculateDpiX(0.0625)
                    // and offset by .03646 through CalculateDpiX and CalculateDpiY, so the shadow
                    // shows around it. Z-index -1 puts it above the shadow and below other
                    // children.
                    Rectangle frontPlate = new Rectangle();
                    frontPlate.Name = "FrontPlate";
                    frontPlate.Width = this.Width - ScreenDpiInfo.CalculateDpiX(0.0625);
                    frontPlate.Height = this.Height - ScreenDpiInfo.CalculateDpiX(0.0625) + 8;
                    Canvas.SetLeft(frontPlate, ScreenDpiInfo.CalculateDpiX(.03646));
                    Canvas.SetTop(frontPlate, ScreenDpiInfo.CalculateDpiY(.03646));
                    frontPlate.Stretch = Stretch.Fill;
                    frontPlate.Fill = (Brush)new BrushConverter().ConvertFromString("#FFFFFFFF");
                    Panel.SetZIndex(frontPlate, -1);
                    this.Children.Add(frontPlate);
                }
            }
        }

        #endregion Private methods

        #region Event Handlers
        /// <summary>
        /// Raises DeviceClick with the device control as source before changing any highlight. For
        /// a gangable station device, the other gang members are then drawn unclicked. When the
        /// programming context menu is shown, every button, LED and sensor of the clicked device is
        /// drawn on. The clicked device is drawn clicked last in every case.
        /// </summary>
        private void DeviceMouseDownHandler(Object sender, RoutedEventArgs e)
        {
            RoutedEventArgs localEvent = new RoutedEventArgs();
            localEvent.RoutedEvent = DeviceClickEvent;
            localEvent.Source = sender;
            this.RaiseEvent(localEvent);

            DeviceControlBase? deviceControl = sender as DeviceControlBase;
            if (deviceControl is ControlStationDeviceControl.ControlStationDeviceControl && ((ControlStationDeviceControl.ControlStationDeviceControl)deviceControl).DeviceInfo.IsGangable)
            {
                foreach (DeviceControlBase dc in deviceControlList)
                {
                    if (dc != deviceControl)
                    {
                        dc.DrawAsUnclicked();
                    }
                }
            }
            if (this.ShowProgrammingContextMenu)
            {
                deviceControl!.DrawAllButtonsAsClicked();
                deviceControl.DrawAllLedsOn();
                deviceControl.DrawAllSensorsAsClicked();
            }
            deviceControl!.DrawAsClicked();
        }

        /// <summary>
        /// Re-raises the click with e.OriginalSource, the button control itself, as source, so
        /// listeners get the button rather than the device. The highlight is updated only
        /// afterwards.
        /// </summary>
        private void DeviceButtonClickHandler(Object sender, RoutedEventArgs e)
        {
            RoutedEventArgs localEvent = new RoutedEventArgs();
            localEvent.RoutedEvent = ButtonClickEvent;
            localEvent.Source = e.OriginalSource; ;
            this.RaiseEvent(localEvent);

            ButtonClickInDevice(e);
        }

        /// <summary>
        /// Same pattern as the button handler: the routed event carries the sensor connection
        /// control as source, then SensorConnectionClickInDevice moves the highlight to it.
        /// </summary>
        private void DeviceSensorConnectionClickHandler(Object sender, RoutedEventArgs e)
        {
            RoutedEventArgs localEvent = new RoutedEventArgs();
            localEvent.RoutedEvent = SensorConnectionClickEvent;
            localEvent.Source = e.OriginalSource; ;
            this.RaiseEvent(localEvent);

            SensorConnectionClickInDevice(e);
        }

        /// <summary>
        /// Raises PhantomButtonSelectionChangedEvent from this control, using the incoming event's
        /// original source.
        /// </summary>
        private void PhantomButtonSelectionChangedHandler(Object sender, RoutedEventArgs e)
        {
            RoutedEventArgs localEvent = new RoutedEventArgs();
            localEvent.RoutedEvent = PhantomButtonSelectionChangedEvent;
            localEvent.Source = e.OriginalSource; ;
            this.RaiseEvent(localEvent);
        }


        private void ContextMenuClickHandler(Object sender, RoutedEventArgs e)
        {
            RoutedEventArgs localEvent = new RoutedEventArgs();
            localEvent.RoutedEvent = ContextMenuClickEvent;
            localEvent.Source = sender;
            this.RaiseEvent(localEvent);
        }


        #endregion Event Handlers

        #region Click helpers

        /// <summary>
        /// Expects e.OriginalSource to be a ButtonControl; the cast throws InvalidCastException
        /// otherwise. Every device in the gang first has its buttons drawn unclicked and its LEDs
        /// off. In Led mode, buttons matching the clicked button's ButtonInfo are then drawn
        /// clicked in each device. Finally the clicked button is drawn clicked with its LED on.
        /// </summary>
        private void ButtonClickInDevice(RoutedEventArgs e)
        {
            ButtonControl.ButtonControl buttonControl = (ButtonControl.ButtonControl)e.OriginalSource;

            foreach (DeviceControlBase dc in this.deviceControlList)
            {
                dc.DrawAllButtonsAsUnclicked();
                dc.DrawAllLedsOff();

                if (buttonTypeToBuild == LogicalButtonTypes.Led)
                {
                    dc.DrawAllMatchingButtonsAsClicked(buttonControl.ButtonInfo);
                }

            }

            buttonControl.DrawAsClicked();
            buttonControl.DrawLedOn();
        }

        /// <summary>
        /// Performs the same reset as for buttons, and also clears every sensor inside the device
        /// controls and in this canvas's own sensor list. Only then is the clicked sensor
        /// connection drawn clicked. The cast throws if the original source is not a
        /// SensorConnectionControl.
        /// </summary>
        private void SensorConnectionClickInDevice(RoutedEventArgs e)
        {
            SensorConnectionControl.SensorConnectionControl sensorConnectionControl = (SensorConnectionControl.SensorConnectionControl)e.OriginalSource;

            foreach (DeviceControlBase dc in this.deviceControlList)
            {
                dc.DrawAllButtonsAsUnclicked();
                dc.DrawAllLedsOff();
                dc.DrawAllSensorsAsUnclicked();
            }
            DrawAllSensorsAsUnclicked();

            sensorConnectionControl.DrawAsClicked();
        }

        #endregion Click helpers

        /// <summary>
        /// Returns true as soon as any device in the list has a button control, and false for an
        /// empty list.
        /// </summary>
        private bool HasButtons()
        {
            foreach (DeviceControlBase currentDevice in this.deviceControlList)
            {
                if (currentDevice.ButtonControlList.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }


    }
}
