/*
 * Picks the drawing control that stands for a control station device and builds the visual parts
 * those controls share. Three Create overloads build controls from different inputs: one from
 * device info, one from an IR sensor remote type, and one from the wireless transmitters a model
 * listens to, which yields one control per transmitter. After creation, callers add button visuals
 * through BuildRemoteButton or BuildIRRemote, and subclasses call DrawOpening and then IRWindow
 * while drawing. DrawAsClicked and DrawAsUnclicked add and remove a single reused focus rectangle.
 * The transmitterInfo stored by the list overload decides which transmitter's buttons
 * BuildRemoteButton draws on each control.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ControlStationDeviceControl
{
    /// <summary>
    /// Control station device control
    /// </summary>
    public abstract class ControlStationDeviceControl : DeviceControlBase
    {
        /// <summary>
        /// Set only by the ModelInfo-based Create, one transmitter per control; BuildRemoteButton
        /// compares each listened-to transmitter against it to choose which buttons to draw.
        /// </summary>
        protected WirelessTransmitterInfo transmitterInfo;
        /// <summary>
        /// One rectangle reused for every focus change, so the control never needs to hold more
        /// than one focus outline.
        /// </summary>
        private Rectangle focusBorder = new Rectangle();
        /// <summary>
        /// Holds the last IR window drawn, so IRWindow can remove it before drawing a replacement.
        /// </summary>
        private Rectangle IRWin;

        /// <summary>
        /// Draw
        /// </summary>
        /// <param name="gangableWidth">Gangable width</param>
        public abstract void Draw(double gangableWidth);

        /// <summary>
        /// Builds a button for each position of the model whose logical type matches
        /// buttonTypeToBuild; only the first ButtonInfo's positions may start drawn as clicked.
        /// The buttons are built once: a later call (the gang is redrawn with a new gangable width)
        /// moves each button's canvas to its left position less the device's gangable width.
        /// </summary>
        public override void BuildButtons(ModelInfo modelInfo, LogicalButtonTypes buttonTypeToBuild, bool drawFirstButtonAsClicked, object tagDevice)
        {
            if (buttonControlList.Count == 0)
            {
                for (int i = 0; i < modelInfo.ButtonInfoList.Count; i++)
                {
                    foreach (ButtonPositionInfo buttonPos in modelInfo.ButtonInfoList[i].ButtonPositionInfoList)
                    {
                        if ((buttonPos.LogicalButtonTypes & buttonTypeToBuild) != 0)
                        {
                            CreateButtonControl(modelInfo.ButtonInfoList[i], buttonPos, null, i == 0 && drawFirstButtonAsClicked);
                        }
                    }
                }
            }
            else
            {
                foreach (ButtonControl.ButtonControl buttonControl in buttonControlList)
                {
                    (buttonControl.Parent as Canvas)?.SetValue(Canvas.LeftProperty, ScreenDpiInfo.CalculateDpiX(buttonControl.buttonPositionInfo.LeftPosition - gangableWidth));
                }
            }
        }

        /// <summary>
        /// Model info
        /// </summary>
        public override ModelInfo ModelInfo
        {
            // Reads through DeviceInfo, so DeviceInfo must be set first; the device-info and
            // ModelInfo Create overloads set it, but the remote-type overload does not.
            get { return DeviceInfo.ModelInfo; }
        }

        /// <summary>
        /// Device info
        /// </summary>
        public ControlStationDeviceInfo DeviceInfo { get; set; }

        /// <summary>
        /// Copied from the shadeGroupCount argument of the device-info Create; this class never
        /// reads it.
        /// </summary>
        public int ShadeGroupCount { get; set; }

        /// <summary>
        /// Control station device control
        /// </summary>
        /// <param name="height">Height</param>
        /// <param name="width">Width</param>
        protected ControlStationDeviceControl(double height, double width) : base(height, width)
        {
            
        }

        /// <summary>
        /// Create
        /// </summary>
        /// <param name="deviceInfo"></param>
        /// <param name="tagDevice"></param>
        /// <returns>Control station device control</returns>
        public static ControlStationDeviceControl Create(ControlStationDeviceInfo deviceInfo, object tagDevice, int shadeGroupCount)
        {
            // Stays null when deviceInfo is null or when the device class has no match, and the
            // caller then gets null back.
            ControlStationDeviceControl controlStationDeviceControl = null;
            if (deviceInfo != null)
            {
                // Dispatches first on DeviceType, then for most types on DeviceClassType, so the
                // same class can map to different controls under different types.
                switch (deviceInfo.DeviceType)
                {
                    case DeviceType.Keypad:
                    case DeviceType.KEYPAD_AND_KEYPADGROUPCONTROLLER:
                        // Example: a KEYPAD with class STNZA_LAMP_DIMMER gets a StanzaLampDimmer;
                        // any other keypad class gets a BasicKeypad built from its OpeningType.
                        // The break inside the if leaves the switch, so the BasicKeypad line never
                        // overwrites the dimmer.
                        if (deviceInfo.DeviceClassType == DeviceClass.StanzaLampModule)
                        {
                            controlStationDeviceControl = new StanzaLampDimmer();
                            break;
                        }
                        controlStationDeviceControl = new BasicKeypad(deviceInfo.OpeningType);
                        break;
                    case DeviceType.GrafikEye:
                    case DeviceType.QSGrafikEye:
                    case DeviceType.KEYPAD_GRAFIKEYE:
                    case DeviceType.MOMENTARY_CONTACT:
                    case DeviceType.PRO_SERIES_FAST_KEYPAD_7_OR_5_BUTTON_W_LCD:
                        // In this group a class with no case gives null, so the whole Create
                        // returns null with nothing assigned.
                        switch (deviceInfo.DeviceClassType)
                        {
                            case DeviceClass.PICOCA_2_1_B:
                            case DeviceClass.PICOCA_2_4_BUT:
                            case DeviceClass.PICOCA_KPPRO:
                            case DeviceClass.PICOCA_4_2_B:
                            case DeviceClass.PICOCA_4_2_B_X2:
                                controlStationDeviceControl = new PICOseeTouchKeypad(deviceInfo.ModelInfo);
                                break;
                            case DeviceClass.NON_SIGNIA_WALLSTATION_8_BUTTON_OPENING_STANDARD:
                            case DeviceClass.NON_SIGNIA_WALLSTATION_8_BUTTON_2_3:
                            case DeviceClass.STNZA_5_BUTTON_DENION:
                            case DeviceClass.STNZA_8_BUTTON_DENION:
                            case DeviceClass.WS_STANZA_6_BUTTON_EURO:
                            case DeviceClass.QSWS_BUTTON:
                                controlStationDeviceControl = new BasicKeypad(deviceInfo.OpeningType);
                                break;
                            case DeviceClass.NON_SIGNIA_MODULAR_4_OR_6_BUTTON_DECORA_WO_BLUE_KD:
                            case DeviceClass.NON_SIGNIA_MODULAR_4_OR_6_BUTTON_DECORA_WBLUE_KD:
                            case DeviceClass.NON_SIGNIA_MODULAR_4_OR_6_BUTTON_OPENING_EURO_WBLUE_KD:
                                controlStationDeviceControl = new EuroKeypad(deviceInfo.OpeningType);
                                break;
                            case DeviceClass.UC_GRAFIKEYE_2SW:
                            case DeviceClass.UC_GRAFIKEYE_10SW:
                            case DeviceClass.TABLET_GRAFIKEYE:
                                controlStationDeviceControl = new GrafikEyeDevice(deviceInfo);
                                break;
                            default:
                                controlStationDeviceControl = null;
                                break;
                        }
                        break;
                    case DeviceType.Sensor:
                        // Unlike the group above, an unmatched sensor class falls back to an
                        // IRKeypad rather than null.
                        switch (deviceInfo.DeviceClassType)
                        {
                            case DeviceClass.PICOCA_2_1_B:
                            case DeviceClass.PICOCA_2_4_BUT:
                            case DeviceClass.PICOCA_KPPRO:
                            case DeviceClass.PICOCA_4_2_B:
                            case DeviceClass.PICOCA_4_2_B_X2:
                                controlStationDeviceControl = new PICOseeTouchKeypad(deviceInfo.ModelInfo);
                                break;
                            case DeviceClass.StanzaLampModule:
                                controlStationDeviceControl = new StanzaLampDimmer();
                                break;
                            case DeviceClass.UC_GRAFIKEYE_2SW:
                                controlStationDeviceControl = new GrafikEyeDevice(deviceInfo);
                                break;
                            case DeviceClass.STNZA_8BTN_BELRIDOR:
                                controlStationDeviceControl = new BasicKeypad(deviceInfo.OpeningType);
                                break;
                            case DeviceClass.MS_START22:
                                controlStationDeviceControl = new RadioRA2VCRX();
                                break;
                            case DeviceClass.RadioRA2VCRX:
                                // Chooses the RF control from the first sensor's mounting type,
                                // and any mounting type other than ceiling or wall leaves the
                                // result null.
                                switch (deviceInfo.ModelInfo.FirstSensorInfo.SensorMountingType)
                                {
                                    case SensorMountingType.Ceiling:
                                        controlStationDeviceControl = new RFCeilingMountOccupancySensor();
                                        break;
                                    case SensorMountingType.Wall:
                                        controlStationDeviceControl = new RFWallMountOccupancySensor();
                                        break;
                                }
                                break;
                            default:
                                controlStationDeviceControl = new IRKeypad(deviceInfo);
                                break;
                        }
                        break;
                    // IR_PILED shares GrafikEyeDevice with the UC and tablet GrafikEye classes,
                    // and every type not listed falls to IRKeypad, so only the two nested switches
                    // can yield null.
                    case DeviceType.IR_PILED:
                        controlStationDeviceControl = new GrafikEyeDevice(deviceInfo);
                        break;

                    case DeviceType.IR_SEETOUCH_LED_KEYPAD:
                        controlStationDeviceControl = new IRKeypad(deviceInfo);
                        break;

                    default:
                        controlStationDeviceControl = new IRKeypad(deviceInfo);
                        break;
                }
            }

            // Shared properties are assigned only after construction, so subclass constructors
            // cannot see DeviceInfo, Tag or ShadeGroupCount.
            if (controlStationDeviceControl != null)
            {
                controlStationDeviceControl.DeviceInfo = deviceInfo;
                controlStationDeviceControl.Tag = tagDevice;
                controlStationDeviceControl.ShadeGroupCount = shadeGroupCount;
            }

            return controlStationDeviceControl;
        }

        /// <summary>
        /// Always builds a RegularRemoteDevice and only sets its localized Name by remote type;
        /// DeviceInfo stays unset, so ModelInfo cannot be read on this result.
        /// </summary>
        public static ControlStationDeviceControl Create(object tagDevice, Enum sensorRemoteType)
        {
            ControlStationDeviceControl controlStationDeviceControl = new RegularRemoteDevice();
            var localization = BelridorI18NReader.GetReader().GetInstance();

            // Remote types with no case here keep the control's default Name.
            switch ((IRSensorRemoteType)sensorRemoteType)
            {
                case IRSensorRemoteType.CFLRC:
                    controlStationDeviceControl.Name = localization.GetString(I18NStringKey.IR_SENSOR_REMOTE_TYPE_CFLRC_REMOTE);
                    break;
                case IRSensorRemoteType.MIRITFS:
                    controlStationDeviceControl.Name = localization.GetString(I18NStringKey.IR_SENSOR_REMOTE_TYPE_MIRITFS_REMOTE);
                    break;
                case IRSensorRemoteType.GRX4IT:
                    controlStationDeviceControl.Name = localization.GetString(I18NStringKey.IR_SENSOR_REMOTE_TYPE_GRX4IT_REMOTE);
                    break;
                case IRSensorRemoteType.GRX8IT:
                    controlStationDeviceControl.Name = localization.GetString(I18NStringKey.IR_SENSOR_REMOTE_TYPE_GRX8IT_REMOTE);
                    break;
                case IRSensorRemoteType.SVIT_GRX_MIR:
                    controlStationDeviceControl.Name = localization.GetString(I18NStringKey.IR_SENSOR_REMOTE_TYPE_SVGM_REMOTE);
                    break;
                case IRSensorRemoteType.SVIT:
                    controlStationDeviceControl.Name = localization.GetString(I18NStringKey.IR_SENSOR_REMOTE_TYPE_SVIT_REMOTE);
                    break;
                case IRSensorRemoteType.SVIT_SH_DR:
                    controlStationDeviceControl.Name = localization.GetString(I18NStringKey.IR_SENSOR_REMOTE_TYPE_SVSD_REMOTE);
                    break;
                case IRSensorRemoteType.SVQ:
                    controlStationDeviceControl.Name = localization.GetString(I18NStringKey.IR_SENSOR_REMOTE_TYPE_SVQ_REMOTE);
                    break;
                case IRSensorRemoteType.SVIT_GROUPS_DISTINGUISH:
                    controlStationDeviceControl.Name = localization.GetString(I18NStringKey.IR_SENSOR_REMOTE_TYPE_SVIT_GROUPS_DISTINGUISH);
                    break;
            }

            controlStationDeviceControl.Tag = tagDevice;
            return controlStationDeviceControl;
        }

        /// <summary>
        /// Builds one control per transmitter that the model listens to, in list order. Id 1 gets a
        /// GRX8ITDevice and ids 2, 3 and 4 get RegularRemoteDevice controls with their own names.
        /// Every control gets the same DeviceInfo and tag, plus its own transmitter.
        /// </summary>
        public static List<ControlStationDeviceControl> Create(ModelInfo modelInfo, object tagDevice)
        {
            ControlStationDeviceControl controlStationDeviceControl = null;
            List<ControlStationDeviceControl> remotes = new List<ControlStationDeviceControl>();
            var localization = BelridorI18NReader.GetReader().GetInstance();

            // Example: a model that listens to transmitters with ids 2 then 1 returns
            // [RegularRemoteDevice named for CFLRC, GRX8ITDevice], each holding its own wti for
            // BuildRemoteButton.
            foreach (WirelessTransmitterInfo wti in modelInfo.WirelessTransmitterInfosListenedToList)
            {
                switch (wti.Id)
                {
                    case 1:
                        controlStationDeviceControl = new GRX8ITDevice();
                        controlStationDeviceControl.Name = localization.GetString(I18NStringKey.IR_SENSOR_REMOTE_TYPE_GRX8IT_REMOTE);
                        break;
                    case 2:
                        controlStationDeviceControl = new RegularRemoteDevice();
                        controlStationDeviceControl.Name = localization.GetString(I18NStringKey.IR_SENSOR_REMOTE_TYPE_CFLRC_REMOTE);
                        break;
                    case 3:
                        controlStationDeviceControl = new RegularRemoteDevice();
                        controlStationDeviceControl.Name = localization.GetString(I18NStringKey.IR_SENSOR_REMOTE_TYPE_MIRITFS_REMOTE);
                        break;
                    case 4:
                        controlStationDeviceControl = new RegularRemoteDevice();
                        controlStationDeviceControl.Name = localization.GetString(I18NStringKey.IR_SENSOR_REMOTE_TYPE_CSNRPTIT_REMOTE);
                        break;
                    default:
                        continue;
                }

                // The control is added to the list before its fields are set; since the list holds
                // the same object, the later assignments show up in the returned list.
                remotes.Add(controlStationDeviceControl);
                controlStationDeviceControl.DeviceInfo = modelInfo.ControlStationDeviceInfo;
                controlStationDeviceControl.Tag = tagDevice;
                controlStationDeviceControl.transmitterInfo = wti;
            }

            return remotes;
        }

        /// <summary>
        /// Adds button visuals to this remote. A model with no buttons gets one static IR button
        /// canvas when the loop reaches the transmitter with id 2. Otherwise only the transmitter
        /// that equals this control's transmitterInfo adds buttons, one CreateButtonControl call
        /// per button and position pair.
        /// </summary>
        public void BuildRemoteButton(ModelInfo modelInfo)
        {
            foreach (WirelessTransmitterInfo wti in modelInfo.WirelessTransmitterInfosListenedToList)
            {
                // The return ends the loop at once, so one call adds at most one static canvas and
                // skips every later transmitter.
                if (modelInfo.ButtonInfoList.Count == 0 && wti.Id == 2)
                {
                    Canvas canvasRemoteButton = new Canvas();
                    canvasRemoteButton.Background = this.TryFindResource("StaticIRButtons") as Brush;
                    // Fixed size and offset values are scaled through CalculateDpiX and
                    // CalculateDpiY; z-index 2 lifts the canvas above sibling children with a
                    // lower z-index.
                    canvasRemoteButton.Width = ScreenDpiInfo.CalculateDpiX(0.9583);
                    canvasRemoteButton.Height = ScreenDpiInfo.CalculateDpiY(1.6254);
                    canvasRemoteButton.SetValue(Canvas.LeftProperty, ScreenDpiInfo.CalculateDpiX(0.2600));
                    canvasRemoteButton.SetValue(Canvas.TopProperty, ScreenDpiInfo.CalculateDpiY(0.6250));
                    Panel.SetZIndex(canvasRemoteButton, 2);
                    this.Children.Add(canvasRemoteButton);
                    return;
                }
                else
                {
                    // Controls made by the list Create each hold one transmitter, so each remote
                    // draws only its own transmitter's buttons.
                    if (wti == this.transmitterInfo)
                    {
                        foreach (var wtbi in wti.GetWirelessTransmitterButtonInfosForModelInfo(modelInfo))
                        {
                            CreateButtonControl(wtbi.ButtonInfo, wtbi.ButtonPositionInfo, null, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the canvas for this remote type and level or scene mode, pins it at the top-left
        /// corner with z-index 2, and adds it; nothing is added when no canvas comes back.
        /// </summary>
        public void BuildIRRemote(Enum sensorRemoteType, Enum levelOrScene)
        {
            Canvas canvasRemoteButton = null;
            
            canvasRemoteButton = GetStaticIRRemote(sensorRemoteType, levelOrScene) as Canvas;

            if (canvasRemoteButton != null)
            {
                Canvas.SetLeft(canvasRemoteButton, 0); Canvas.SetTop(canvasRemoteButton, 0);
                Panel.SetZIndex(canvasRemoteButton, 2);
                this.Children.Add(canvasRemoteButton);
            }
        }

        /// <summary>
        /// Starts from the StaticIRButtons resource and replaces it by remote type. The first five
        /// types choose a level or scene resource, and the shade types each have one resource. The
        /// irRemote flag is set for CFLRC, MIRITFS, SVIT and SVIT_SH_DR, and for those the canvas's
        /// first child, which must be a Rectangle, is set to the control's Height minus
        /// CalculateDpiY(0.7). All other types get the full Height.
        /// </summary>
        private Canvas GetStaticIRRemote(Enum sensorRemoteType, Enum levelOrScene)
        {
            bool irRemote = false;
            Canvas irRemoteButtons = this.TryFindResource("StaticIRButtons") as Canvas;

            switch ((IRSensorRemoteType)sensorRemoteType)
            {
                case IRSensorRemoteType.CFLRC:

                    // Any levelOrScene value other than DIMMED_LIGHTING selects the scene canvas;
                    // the same rule holds for the next four remote types.
                    if ((InfraredSensorConnectionLightingControlType)levelOrScene == InfraredSensorConnectionLightingControlType.DIMMED_LIGHTING)
                    {
                        irRemoteButtons = this.TryFindResource("IRREMOTE_CFLRC_LEVEL") as Canvas;
                    }
                    else
                    {
                        irRemoteButtons = this.TryFindResource("IRREMOTE_CFLRC_SCENE") as Canvas;
                    }
                    irRemote = true;
                    break;
                case IRSensorRemoteType.MIRITFS:
                    if ((InfraredSensorConnectionLightingControlType)levelOrScene == InfraredSensorConnectionLightingControlType.DIMMED_LIGHTING)
                    {
                        irRemoteButtons = this.TryFindResource("IRREMOTE_MIRITFS_LEVEL") as Canvas;
                    }
                    else
                    {
                        irRemoteButtons = this.TryFindResource("IRREMOTE_MIRITFS_SCENE") as Canvas;
                    }
                    irRemote = true;
                    break;
                // GRX8IT, GRX4IT and SVIT_GRX_MIR leave irRemote false, so their first rectangle
                // keeps the control's full Height.
                case IRSensorRemoteType.GRX8IT:
                    if ((InfraredSensorConnectionLightingControlType)levelOrScene == InfraredSensorConnectionLightingControlType.DIMMED_LIGHTING)
                    {
                        irRemoteButtons = this.TryFindResource("IRREMOTE_GRX8IT_LEVEL") as Canvas;
                    }
                    else
                    {
                        irRemoteButtons = this.TryFindResource("IRREMOTE_GRX8IT_SCENE") as Canvas;
                    }
                    break;
                case IRSensorRemoteType.GRX4IT:
                    if ((InfraredSensorConnectionLightingControlType)levelOrScene == InfraredSensorConnectionLightingControlType.DIMMED_LIGHTING)
                    {
                        irRemoteButtons = this.TryFindResource("IRREMOTE_GRX4IT_LEVEL") as Canvas;
                    }
                    else
                    {
                        irRemoteButtons = this.TryFindResource("IRREMOTE_GRX4IT_SCENE") as Canvas;
                    }
                    break;
                case IRSensorRemoteType.SVIT_GRX_MIR:
                    if ((InfraredSensorConnectionLightingControlType)levelOrScene == InfraredSensorConnectionLightingControlType.DIMMED_LIGHTING)
                    {
                        irRemoteButtons = this.TryFindResource("IRREMOTE_SVITGRXMIR_LEVEL") as Canvas;
                    }
                    else
                    {
                        irRemoteButtons = this.TryFindResource("IRREMOTE_SVITGRXMIR_SCENE") as Canvas;
                    }
                    break;
                case IRSensorRemoteType.SVIT:
                    irRemoteButtons = this.TryFindResource("IRREMOTE_SVIT_SHADE") as Canvas;
                    irRemote = true;
                    break;
                case IRSensorRemoteType.SVIT_SH_DR:
                    irRemoteButtons = this.TryFindResource("IRREMOTE_SVITSHDR_SHADE") as Canvas;
                    irRemote = true;
                    break;
                // SVQ and SVIT_GROUPS_DISTINGUISH also leave irRemote false, unlike the other two
                // shade remotes.
                case IRSensorRemoteType.SVQ:
                    irRemoteButtons = this.TryFindResource("IRREMOTE_SVQ_SHADE") as Canvas;
                    break;
                case IRSensorRemoteType.SVIT_GROUPS_DISTINGUISH:
                    irRemoteButtons = this.TryFindResource("IRREMOTE_SVITGROUPS_SHADE") as Canvas;
                    break;
            }

            ((Rectangle)irRemoteButtons.Children[0]).Height = irRemote ? Height - ScreenDpiInfo.CalculateDpiY(0.7) : Height;

            return irRemoteButtons;
        }

        /// <summary>
        /// Draw as clicked
        /// </summary>
        public override void DrawAsClicked()
        {
            // Removing before adding keeps the outline in Children at most once, and re-adding it
            // at the end draws it above earlier children with the same z-index.
            Children.Remove(focusBorder);

            // Only gangable devices get a size and position here; otherwise the outline is added
            // with whatever size it last had. Example: Height 300, Width 150 and
            // CalculateDpiX(gangableWidth) of 24 give an outline 290 high and (150 + 24) - 20 =
            // 154 wide, placed at left 10 - 24 = -14 and top 10.
            if (DeviceInfo != null && DeviceInfo.IsGangable)
            {
                focusBorder.Height = Height - 10;
                focusBorder.Width = (Width + ScreenDpiInfo.CalculateDpiX(gangableWidth)) - 20;
                focusBorder.Stroke = Brushes.LightGray;
                Canvas.SetLeft(focusBorder, 10 - ScreenDpiInfo.CalculateDpiX(gangableWidth));
                Canvas.SetTop(focusBorder, 10);
            }

            this.Children.Add(focusBorder);
        }

        /// <summary>
        /// Draw as unclicked
        /// </summary>
        public override void DrawAsUnclicked()
        {
            // Reverses DrawAsClicked and resets buttons, LEDs and sensors through the base class
            // before restoring the colors.
            Children.Remove(focusBorder);
            base.DrawAllButtonsAsUnclicked();
            base.DrawAllLedsOff();
            base.DrawAllSensorsAsUnclicked();

            if (insert != null)
            {
                // Restores the same opaque white that DrawOpening gives the insert.
                insert.Fill = (Brush)(new BrushConverter().ConvertFromString("#FFFFFFFF"));
            }
            Background = defaultBackground;
        }

        /// <summary>
        /// Builds a panel canvas holding a bevelled background rectangle and a white insert on top
        /// of it, sized and placed by OpeningType and device class. Most offsets are shifted left
        /// by gangableWidth. NONE adds both rectangles without setting a size, and any opening type
        /// other than NONE or STANDARD adds the panel canvas empty. The method also replaces the
        /// insert used by DrawAsUnclicked.
        /// </summary>
        protected void DrawOpening()
        {
            Rectangle background = new Rectangle();
            insert = new Rectangle();
            Canvas panelCanvas = new Canvas();

            // The panel is built only on an empty control, so DrawOpening has to run before
            // IRWindow or any button adds children, or no opening is drawn.
            if (Children.Count == 0)
            {
                Children.Add(panelCanvas);

                switch (DeviceInfo.OpeningType)
                {
                    case OpeningType.NoOpening:
                        panelCanvas.Children.Add(background);
                        panelCanvas.Children.Add(insert);
                        break;
                    case OpeningType.STANDARD:
                        background.Name = "InsertBack";

                        // Example for the default class: the background is 1.25 by 2.5625 at
                        // (0.6875 - gangableWidth, 0.9375), and the insert is 1.1875 by 2.5 at
                        // (0.725 - gangableWidth, 0.975). That leaves a border of 0.0375 on the
                        // left and top and 0.025 on the right and bottom. The CCI class ignores
                        // gangableWidth and starts at 0.
                        switch (DeviceInfo.DeviceClassType)
                        {
                            case DeviceClass.NON_SIGNIA_CCI_8_BUT:
                                background.Width = ScreenDpiInfo.CalculateDpiX(4);
                                background.Height = ScreenDpiInfo.CalculateDpiY(3);
                                Canvas.SetLeft(background, ScreenDpiInfo.CalculateDpiX(0));
                                Canvas.SetTop(background, ScreenDpiInfo.CalculateDpiY(0));
                                break;
                            case DeviceClass.NON_SIGNIA_MODULAR_4_OR_6_BUTTON_DECORA_WO_BLUE_KD:
                            case DeviceClass.NON_SIGNIA_MODULAR_4_OR_6_BUTTON_DECORA_WBLUE_KD:
                            case DeviceClass.NON_SIGNIA_MODULAR_4_OR_6_BUTTON_OPENING_EURO_WBLUE_KD:
                                background.Width = ScreenDpiInfo.CalculateDpiX(2.75);
                                background.Height = ScreenDpiInfo.CalculateDpiY(2.75);
                                Canvas.SetLeft(background, ScreenDpiInfo.CalculateDpiX(0.3125 - gangableWidth));
                                Canvas.SetTop(background, ScreenDpiInfo.CalculateDpiY(0.3125));
                                break;
                            default:
                                background.Width = ScreenDpiInfo.CalculateDpiX(1.25);
                                background.Height = ScreenDpiInfo.CalculateDpiY(2.5625);
                                Canvas.SetLeft(background, ScreenDpiInfo.CalculateDpiX(0.6875 - gangableWidth));
                                Canvas.SetTop(background, ScreenDpiInfo.CalculateDpiY(0.9375));
                                break;
                        }

                        background.Stretch = Stretch.Fill;
                        background.StrokeLineJoin = PenLineJoin.Round;
                        background.Stroke = (Brush)(new BrushConverter().ConvertFromString("#FF000000"));
                        background.Fill = (Brush)(new BrushConverter().ConvertFromString("#FFC0C0C1"));
                        background.RadiusX = ScreenDpiInfo.CalculateDpiX(0.05);
                        background.RadiusY = ScreenDpiInfo.CalculateDpiY(0.05);

                        panelCanvas.Children.Add(background);

                        // Bevel settings with the light angle at 135 degrees; only the background
                        // rectangle gets this effect.
                        BevelBitmapEffect backgroundBevelEffect = new BevelBitmapEffect();
                        backgroundBevelEffect.BevelWidth = 3.02362;
                        backgroundBevelEffect.Relief = 0.1;
                        backgroundBevelEffect.Smoothness = 0.2;
                        backgroundBevelEffect.EdgeProfile = EdgeProfile.Linear;
                        backgroundBevelEffect.LightAngle = 135;
                        background.BitmapEffect = backgroundBevelEffect;


                        // Each insert case below must stay inside the matching background case
                        // above, or the white insert overlaps the bevelled border.
                        insert.Name = "Insert";
                        switch (DeviceInfo.DeviceClassType)
                        {
                            case DeviceClass.NON_SIGNIA_CCI_8_BUT:
                                insert.Width = ScreenDpiInfo.CalculateDpiX(3.9);
                                insert.Height = ScreenDpiInfo.CalculateDpiY(2.9);
                                Canvas.SetLeft(insert, ScreenDpiInfo.CalculateDpiX(0.04));
                                Canvas.SetTop(insert, ScreenDpiInfo.CalculateDpiY(0.04));
                                break;
                            case DeviceClass.NON_SIGNIA_MODULAR_4_OR_6_BUTTON_DECORA_WO_BLUE_KD:
                            case DeviceClass.NON_SIGNIA_MODULAR_4_OR_6_BUTTON_DECORA_WBLUE_KD:
                            case DeviceClass.NON_SIGNIA_MODULAR_4_OR_6_BUTTON_OPENING_EURO_WBLUE_KD:
                                insert.Width = ScreenDpiInfo.CalculateDpiX(2.6875);
                                insert.Height = ScreenDpiInfo.CalculateDpiY(2.6875);
                                Canvas.SetLeft(insert, ScreenDpiInfo.CalculateDpiX(0.35 - gangableWidth));
                                Canvas.SetTop(insert, ScreenDpiInfo.CalculateDpiY(0.35));
                                break;
                            default:
                                insert.Width = ScreenDpiInfo.CalculateDpiX(1.1875);
                                insert.Height = ScreenDpiInfo.CalculateDpiY(2.5);
                                Canvas.SetLeft(insert, ScreenDpiInfo.CalculateDpiX(0.725 - gangableWidth));
                                Canvas.SetTop(insert, ScreenDpiInfo.CalculateDpiY(0.975));
                                break;
                        }

                        insert.Stretch = Stretch.Fill;
                        insert.Fill = (Brush)(new BrushConverter().ConvertFromString("#FFFFFFFF"));
                        insert.RadiusX = ScreenDpiInfo.CalculateDpiX(0.05);
                        insert.RadiusY = ScreenDpiInfo.CalculateDpiY(0.05);
                        panelCanvas.Children.Add(insert);
                        break;
                }
            }
            else
            {
                // When the control already has children, no panel is added; only the left offsets
                // of the new rectangles are set, using the default-class values.
                Canvas.SetLeft(background, ScreenDpiInfo.CalculateDpiX(0.6875 - gangableWidth));
                Canvas.SetLeft(insert, ScreenDpiInfo.CalculateDpiX(0.725 - gangableWidth));
            }
        }

        /// <summary>
        /// Draws the IR window straight onto the control rather than onto the opening panel, after
        /// removing any earlier window so repeated draws leave one. Example: distanceLeft 1.0 with
        /// gangableWidth 0.25 places it at CalculateDpiX(0.75).
        /// </summary>
        protected void IRWindow(double distanceTop, double distanceLeft)
        {
            //remove existing IR window if there
            if (IRWin != null && Children.Contains(IRWin)) Children.Remove(IRWin);

            IRWin = new Rectangle();
            IRWin.Name = "Rectangle";
            // Only the Decora class without blue gets the larger 0.875 by 0.125 window; the other
            // Decora classes and all remaining classes use 0.625 by 0.09375.
            if (DeviceInfo.DeviceClassType == DeviceClass.NON_SIGNIA_MODULAR_4_OR_6_BUTTON_DECORA_WO_BLUE_KD)
            {
                IRWin.Width = ScreenDpiInfo.CalculateDpiX(0.875);
                IRWin.Height = ScreenDpiInfo.CalculateDpiY(0.125);
            }
            else
            {
                IRWin.Width = ScreenDpiInfo.CalculateDpiX(0.625);
                IRWin.Height = ScreenDpiInfo.CalculateDpiY(0.09375);
            }
            IRWin.Stretch = Stretch.Fill;
            IRWin.Fill = (Brush)(new BrushConverter().ConvertFromString("#FF2E0303"));
            IRWin.SetValue(Canvas.LeftProperty, ScreenDpiInfo.CalculateDpiX(distanceLeft - gangableWidth));
            IRWin.SetValue(Canvas.TopProperty, ScreenDpiInfo.CalculateDpiY(distanceTop));
            this.Children.Add(IRWin);
        }
    }
}
