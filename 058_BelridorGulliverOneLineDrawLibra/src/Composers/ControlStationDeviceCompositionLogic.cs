/*
 * Chooses which drawing blocks stand for a control station device on the one-line diagram and
 * which sub-blocks go on top of it. GetBaseComponentName returns either a frame block (SeeTouch or
 * EuroSeeTouch insert, pedestal Pico, cord-mount Pico) or, for every other device, the model block
 * from GetUnderlyingComponentName. For insert and pedestal frames, GetSubComponents places that
 * same model block inside the frame at a fixed offset, after any grayed overlays. Both methods
 * must therefore agree on the IsSeeTouchInsert, IsPedestalPico and IsCordMountPico checks. Every
 * decision reads the device afresh from the shared oneLineItem. Inactive devices, and wireless
 * sensors already assigned, get grayed variants of the names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    /// <summary>
    /// Block names here are plain strings that must equal block names in the drawing library;
    /// within this class only the keypad filter path checks a built name against a list of known
    /// names.
    /// </summary>
    class ControlStationDeviceCompositionLogic : CompositionLogic
    {
        #region Keypad Seetouch 2 through 6button block names
        /// <summary>
        /// Names the keypad filter path may build. GetUnderlyingComponentName keeps a built name
        /// only if it equals one of these, their Grayed forms or the Intl names, so a new keypad
        /// block also has to be added to that comparison.
        /// </summary>
        private const string Keypad1B = "Keypad1B";
        private const string Keypad2B = "Keypad2B";
        private const string Keypad2BRL = "Keypad2BRL";
        private const string Keypad4BRL = "Keypad4BRL";
        private const string Keypad6BRL = "Keypad6BRL";
        /// <summary>
        /// The field name lacks the B, but its value Keypad1BRLD is what GetSeetouchModelBlock
        /// builds for one button with RL and D, and the value is what gets compared.
        /// </summary>
        private const string Keypad1RLD = "Keypad1BRLD";
        private const string Keypad2BRLD = "Keypad2BRLD";
        private const string Keypad3BRLD = "Keypad3BRLD";
        private const string Keypad4BRLD = "Keypad4BRLD";
        private const string Keypad3BD = "Keypad3BD";
        private const string Keypad6BD = "Keypad6BD";
        private const string Keypad3B = "Keypad3B";
        private const string Keypad3BRL = "Keypad3BRL";
        private const string Keypad5B = "Keypad5B";
        private const string Keypad5BRL = "Keypad5BRL";
        private const string Keypad2BRLIR = "Keypad2BRLIR";
        private const string Keypad3BRLIR = "Keypad3BRLIR";
        private const string Keypad5BRLIR = "Keypad5BRLIR";
        private const string Keypad7B = "Keypad7B";
        private const string Keypad6B = "Keypad6B";
        private const string Keypad4B = "Keypad4B";
        private const string Keypad1BRL = "Keypad1BRL";
        /// <summary>
        /// Chosen by the CC-4BRL model number prefix in the fallback branch of
        /// GetUnderlyingComponentName, not by the keypad filter path.
        /// </summary>
        private const string KeypadCC4BRL = "KeypadCC4BRL";
        #endregion

        #region Keyswitch
        /// <summary>
        /// Returned by GetKeyswitchModelBlock for active keyswitches; KeySwitchGrayed below is used
        /// for inactive ones.
        /// </summary>
        private const string KeySwitch = "KeySwitch";
        #endregion

        #region PICO Model Visio Block Names
        //visible,if we change this shapes we need to change block names also
        private const string PicoFinale = "PICOFinale";
        private const string PicoFinaleConnected = "PICOFinaleConnected";
        private const string Pico = "PICO";
        private const string PicoConnected = "PICOConnected";
        /// <summary>
        /// PicoPrivacy and PicoCorridor, with their G variants, are picked in the fallback branch
        /// from the QSWP-DM and QSWP-CP model number prefixes.
        /// </summary>
        private const string PicoPrivacy = "PICOPrivacy";
        private const string PicoCorridor = "PICOCorridor";
        private const string PicoPrivacyG = "PICOPrivacyG";
        private const string PicoCorridorG = "PICOCorridorG";

        #endregion

        #region Grayed parts
        /// <summary>
        /// Each grayed name is the active name with Grayed appended, the same shape the builder
        /// methods produce by appending the Grayed suffix.
        /// </summary>
        private const string Keypad1BGrayed = "Keypad1BGrayed";
        private const string Keypad2BGrayed = "Keypad2BGrayed";
        private const string Keypad2BRLGrayed = "Keypad2BRLGrayed";
        private const string Keypad4BRLGrayed = "Keypad4BRLGrayed";
        private const string Keypad6BRLGrayed = "Keypad6BRLGrayed";
        private const string Keypad1RLDGrayed = "Keypad1BRLDGrayed";
        private const string Keypad2BRLDGrayed = "Keypad2BRLDGrayed";
        private const string Keypad3BRLDGrayed = "Keypad3BRLDGrayed";
        private const string Keypad4BRLDGrayed = "Keypad4BRLDGrayed";
        private const string Keypad3BDGrayed = "Keypad3BDGrayed";
        private const string Keypad6BDGrayed = "Keypad6BDGrayed";
        private const string Keypad3BGrayed = "Keypad3BGrayed";
        private const string Keypad3BRLGrayed = "Keypad3BRLGrayed";
        private const string Keypad5BGrayed = "Keypad5BGrayed";
        private const string Keypad5BRLGrayed = "Keypad5BRLGrayed";
        private const string Keypad2BRLIRGrayed = "Keypad2BRLIRGrayed";
        private const string Keypad3BRLIRGrayed = "Keypad3BRLIRGrayed";
        private const string Keypad5BRLIRGrayed = "Keypad5BRLIRGrayed";
        private const string Keypad7BGrayed = "Keypad7BGrayed";
        private const string Keypad6BGrayed = "Keypad6BGrayed";
        private const string Keypad4BGrayed = "Keypad4BGrayed";
        private const string Keypad1BRLGrayed = "Keypad1BRLGrayed";
        private const string KeypadCC4BRLGrayed = "KeypadCC4BRLGrayed";

        private const string KeySwitchGrayed = "KeySwitchGrayed";

        /// <summary>
        /// Returned for BlankDesigner devices whatever their IsActive state.
        /// </summary>
        private const string BlankDesignerGrayed = "BlankDesignerGrayed";

        #region Pico Grayed block names
        //visible,if we change these shapes we need to change block names also

        private const string PicoWithoutPedestalMultiganged = "PicoWithoutPedestal1";
        private const string PicoWithoutPedestalMultigangedConnected = "PICOPedestalConnected";

        private const string PicoFinaleWithoutPedestalMultiganged = "PicoFinaleWithoutPedestal1";
        private const string PicoFinaleWithoutPedestalMultigangedConnected = "PICOFinalePedestalConnected";

        private const string PicoPedestal4Button = "PicoPedestal4Button";
        private const string PicoPedestal4ButtonConnected = "Pico4BPedestalConnected";
        private const string PicoWallMount4Button = "PicoWallMount4Button";
        private const string PicoWallMount4ButtonConnected = "Pico4BConnected";
        private const string Connected = "Connected";
        #endregion

        #region QuantumSliderController
        /// <summary>
        /// The take-switch block is only ever the base block; GetSubComponents repeats
        /// QSSliderControl for the remaining sliders.
        /// </summary>
        private const string QSSliderTakeSwitch = "QS Slider Take Switch";
        private const string QSSliderControl = "QS Slider Control";
        /// <summary>
        /// Starts with a space, so appending it gives names like QS Slider Control Grayed, unlike
        /// the Grayed suffix used elsewhere, which is appended with no space.
        /// </summary>
        private const string QSSliderGrayed = " Grayed";
        #endregion

        #region International SeeTouch
        /// <summary>
        /// Names GetEuroSeetouchModelBlock can build that the list in GetUnderlyingComponentName
        /// accepts.
        /// </summary>
        private const string Intl2ButtonBlock = "Intl2Button";
        private const string Intl3ButtonBlock = "Intl3Button";
        private const string Intl4ButtonBlock = "Intl4Button";
        private const string Intl5ButtonRLBlock = "Intl5ButtonRL";
        private const string Intl5ButtonIRBlock = "Intl5ButtonRLIR";
        private const string Intl6ButtonRLBlock = "Intl6ButtonRL";
        private const string Intl7ButtonRLBlock = "Intl7ButtonRL";
        private const string Intl8ButtonRLBlock = "Intl8ButtonRL";
        private const string Intl8ButtonRLIRBlock = "Intl8ButtonRLIR";
        private const string Intl10ButtonRLBlock = "Intl10ButtonRL";
        #endregion

        #region INSERT BLOCK NAMES

        /// <summary>
        /// Frame blocks returned by GetBaseComponentName; the device's own model block is then
        /// drawn inside them as a sub-component.
        /// </summary>
        private const string SeeTouchInsert = "SeeTouchInsert";
        private const string EuroSeeTouchInsert = "EuroSeeTouchInsert";
        private const string Pico1Pedestal = "Pico1Pedestal";
        private const string PicoCordMountBase = "PicoCordMountBase";

        /// <summary>
        /// Offset of the model block inside a SeeTouch insert or pedestal frame: 0.02 right and
        /// 0.02 down from the frame origin.
        /// </summary>
        private readonly Point InsertionPoint = new Point(2 / 100.0, -2 / 100.0);
        /// <summary>
        /// Offset used instead of InsertionPoint when IsEuroSeetouch is set: 0.05 right and 0.065
        /// down.
        /// </summary>
        private readonly Point EuroSeetouchInsertionPoint = new Point(5 / 100.0, -6.5 / 100.0);
        #endregion

        #region GenericKeypad Block Names
        /// <summary>
        /// Used for custom QS keypads in place of a built name; Grayed is appended to reach the
        /// grayed forms, so those constants must keep exactly that shape.
        /// </summary>
        private const string GenericKeypad = "GenericKeypad";
        private const string GenericKeypadInternational = "GenericKeypadInternational";
        private const string GenericKeypadGrayed = "GenericKeypadGrayed";
        private const string GenericKeypadInternationalGrayed = "GenericKeypadInternationalGrayed";
        #endregion

        #region Block Names for the Inserts
        /// <summary>
        /// Overlays that GetSubComponents places over grayed devices; which one is used depends on
        /// insert style and device type.
        /// </summary>
        private const string SeeTouchInsertGrayed = "SeeTouchInsertGrayed";
        private const string PalladiomInsertGrayed = "PalladiomInsertGrayed";
        private const string SeeTouchNonInsertGrayed = "SeeTouchNonInsertGrayed";
        private const string SliderNonInsertGrayed = "SliderNonInsertGrayed";
        private const string EuroSeeTouchInsertGrayed = "EuroSeeTouchInsertGrayed";
        /// <summary>
        /// Laid over a grayed pedestal Pico before its model block is added inside the frame.
        /// </summary>
        private const string PedestalOverlay = "PedestalOverlay";
        #endregion
        #endregion

        #region StandaloneMaestroDimmerSwitch
        /// <summary>
        /// Chosen by IsActive for the Maestro dimmer and switch types grouped in
        /// GetUnderlyingComponentName.
        /// </summary>
        private const string StandaloneMaestroDimmer = "StandaloneMaestroDimmer";
        private const string StandaloneMaestroSwitch = "StandaloneMaestroSwitch";
        private const string StandaloneMaestroDimmerGrayed = "StandaloneMaestroDimmerGrayed";
        private const string StandaloneMaestroSwitchGrayed = "StandaloneMaestroSwitchGrayed";
        #endregion

        #region Maestro 2 Button Switch
        private const string TwoBSwitchGrayed = "TwoBSwitchGrayed";
        private const string TwoBSwitch = "TwoBSwitch";
        #endregion

        #region GrafikTSlider
        private const string GrafikTSlider = "GrafikTSlider";
        /// <summary>
        /// Shared suffix appended throughout this class to turn an active block name into its
        /// grayed form.
        /// </summary>
        private const string Grayed = "Grayed";
        #endregion

        #region Wall Box Style II Dimmer Switch
        //Wall Box Nova TStar Dimming Blocks
        private const string WallBoxNovaTStarDimmerSwitch = "WallBoxNovaTStarDimmerSwitch";     //Format : WallBoxNovaTStarDimmerSwitch

        //Wall Box Diva Dimmer Blocks
        private const string WallBoxDivaDimmer = "WallBoxDivaDimmer";     //Format : WallBoxDivaDimmer
        /// <summary>
        /// Used for an active DIVA1V10DIMMER that has zones; one with no zones gets
        /// WallBoxDivaDimmer.
        /// </summary>
        private const string WallBoxDivaDimmerWithoutVoltage = "WallBoxDivaDimmerWithoutVoltage";     //Format : WallBoxDivaDimmerWithoutVoltage
        private const string WallBoxDivaSwitch = "WallBoxDivaSwitch";
        private const string WallBoxNovaTStarDimmerSwitchGrayed = "WallBoxNovaTStarDimmerSwitchGrayed";
        private const string WallBoxDivaDimmerGrayed = "WallBoxDivaDimmerGrayed";
        private const string WallBoxDivaSwitchGrayed = "WallBoxDivaSwitchGrayed";
        #endregion

        #region MomentarySwitchNonInsert
        private const string MomentarySwitchNonInsert = "MomentarySwitchNonInsert";
        private const string MomentarySwitchNonInsertGrayed = "MomentarySwitchNonInsertGrayed";
        #endregion

        #region Capacitive Receptacle
        /// <summary>
        /// Used for RealTouchRadioPowr devices, with no grayed variant.
        /// </summary>
        private const string ReceptacleBlockInGangs = "ReceptacleBlockInGangs";
        #endregion

        #region ScarletMacawKeypad
        /// <summary>
        /// Used for every TouchscreenKeypad device, active or not.
        /// </summary>
        private const string ScarletMacawTouchScreenKeypad = "TouchscreenKeypadWhite";
        #endregion

        #region Merge with the Palladiom Keypad

        /// <summary>
        /// Appended with an underscore to Pico names of line-voltage powered devices, and only when
        /// no Grayed suffix was added.
        /// </summary>
        private const string LineVoltagePoweredSuffix = "LVP";
        private const string PalladiomKeypad = "PalladiomKeypad";
        /// <summary>
        /// Btn and RL build Palladiom names such as PalladiomKeypad4BtnRL; RL is also the suffix in
        /// SeeTouch and Intl names.
        /// </summary>
        private const string Button = "Btn";
        private const string RaiseLower = "RL";

        #endregion

        /// <summary>
        /// The item given here is the one every check in this class reads back as an
        /// IOneLineControlStationDevice.
        /// </summary>
        public ControlStationDeviceCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem) { }

        /// <summary>
        /// Decides whether the device is drawn as a frame with its model block inset. Tests run in
        /// a fixed order and the first match wins: keyswitches, then sliders, then sensors, then a
        /// list of types with full blocks of their own, then the keypad filter rule. Example: a
        /// keypad with keypad filter info and ButtonKitStyle Insert reaches the last test and is an
        /// insert; with any other style it is not.
        /// </summary>
        private bool IsSeeTouchInsert
        {
            get
            {
                var device = oneLineItem.GetObjectOfType<IOneLineControlStationDevice>();
                var isSeetouchInsert = false;

                // A keyswitch without keyswitch filter info counts as an insert; with filter info
                // it is one only when ButtonKitStyle is Designer.
                if (device.ControlStationDeviceType == ControlStationDeviceType.SeeTouchKeyswitch)
                {
                    if (!device.HasKeyswitchFilterInfo ||
                        (device.HasKeyswitchFilterInfo && device.ButtonKitStyle == OpeningType.Designer))
                        isSeetouchInsert = true;
                    else
                        isSeetouchInsert = false;
                }
                else if (device.ControlStationDeviceType == ControlStationDeviceType.SignalLinkSlider || device.ControlStationDeviceType == ControlStationDeviceType.GrafikTSlider)
                {
                    // Slider types are never drawn in an insert frame.
                    isSeetouchInsert = false;
                }
                else if (device.OneLineSensor!= null  && !device.OneLineSensor.IsPicoWallMount && !device.OneLineSensor.IsEcoWallControlIRSensor)
                {
                    // A sensor that is neither a Pico wall mount nor an eco wall control IR sensor
                    // is never an insert; those two sensor kinds fall through to the later tests.
                    isSeetouchInsert = false;
                }
                else if (device.ControlStationDeviceType == ControlStationDeviceType.Vive || device.ControlStationDeviceType == ControlStationDeviceType.D2KeypadStationType1 || device.ControlStationDeviceType == ControlStationDeviceType.Vivi || device.ControlStationDeviceType == ControlStationDeviceType.RealTouchRadioPowr ||
                    device.ControlStationDeviceType == ControlStationDeviceType.StandAloneMaestroDimmer ||
                    device.ControlStationDeviceType == ControlStationDeviceType.StandAloneMaestroSwitch ||
                    device.ControlStationDeviceType == ControlStationDeviceType.SafeLight ||
                    device.ControlStationDeviceType == ControlStationDeviceType.Athena ||
                     device.ControlStationDeviceType == ControlStationDeviceType.PowerModuleNHKYS ||
                     device.ControlStationDeviceType == ControlStationDeviceType.TouchscreenKeypad ||
                     device.ControlStationDeviceType == ControlStationDeviceType.EasyConnect ||
                     device.ControlStationDeviceType.IsDartDeviceType() ||
                    device.IsDimmerOrSwitch() || device.ControlStationDeviceType.IsViertiKeypad())
                {
                    // These types, including every dimmer or switch and every Dart or Vierti type,
                    // draw a complete block of their own and get no frame.
                    isSeetouchInsert = false;
                }
                else if (!device.HasKeyPadFilterInfo ||
                    (device.HasKeyPadFilterInfo && device.ButtonKitStyle == OpeningType.Designer))
                {
                    // Any remaining device without keypad filter info is treated as an insert, as
                    // is one whose filter info selects the Designer style.
                    isSeetouchInsert = true;
                }
                else
                {
                    isSeetouchInsert = false;
                }

                return isSeetouchInsert;
            }
        }

        /// <summary>
        /// True when the device has a sensor flagged as a pedestal Pico. GetBaseComponentName tests
        /// it after IsSeeTouchInsert, so an insert wins there when both hold.
        /// </summary>
        private bool IsPedestalPico
        {
            get
            {
                var device = oneLineItem.GetObjectOfType<IOneLineControlStationDevice>();
                return (device.OneLineSensor != null && device.OneLineSensor.IsPedestalPico);
            }
        }
        /// <summary>
        /// True when the device's parent asks for a Pico cord mount; a null parent gives false.
        /// </summary>
        private bool IsCordMountPico
        {
            get
            {
                var device = oneLineItem.GetObjectOfType<IOneLineControlStationDevice>();
                return (device.Parent != null && device.Parent.UsePicoCordMount);
            }
        }

        /// <summary>
        /// Returns the block drawn as the device body. Insert and pedestal devices get a frame
        /// here, and GetSubComponents places their model block later. A cord-mount Pico gets only
        /// its base block, since GetSubComponents returns nothing for it, and every other device
        /// uses its model block directly.
        /// </summary>
        protected override string GetBaseComponentName()
        {
            if (IsSeeTouchInsert)
            {
                // GetSubComponents returns nothing for a cord-mount Pico, so it takes its base block.
                if (IsCordMountPico)
                {
                    return PicoCordMountBase;
                }
                var device = oneLineItem.GetObjectOfType<IOneLineControlStationDevice>();
                // A Euro insert takes the Euro frame, matching the Euro offset GetSubComponents
                // uses for the inset block.
                if (device.IsEuroSeetouch)
                {
                    return EuroSeeTouchInsert;
                }
                return SeeTouchInsert;
            }

            else if (IsPedestalPico)
            {
                return  Pico1Pedestal;
            }
            else if (IsCordMountPico)
            {
                return PicoCordMountBase;
            }

            return GetUnderlyingComponentName();
        }

        /// <summary>
        /// Builds the blocks drawn over the base block in order: grayed overlays first, then the
        /// inset model block, slider controls or a voltage symbol, and otherwise whatever the base
        /// class supplies. Several branches return early, so the branch reached first decides which
        /// blocks appear.
        /// </summary>
        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            var device = oneLineItem.GetObjectOfType<IOneLineControlStationDevice>();
            var list = new List<ComponentLocation>();

            // A cord-mount Pico is drawn by its base block alone, so it gets no sub-components
            // even when grayed.
            if (IsCordMountPico)
            {
                return list.AsReadOnly();
            }

            // Grayed overlays apply when the device is inactive or its sensor is wireless and
            // already assigned. Some branches return at once; the others fall through so that the
            // model block is still added below.
            if (!device.IsActive || (device.OneLineSensor != null && device.OneLineSensor.IsAlreadyAssigned && device.OneLineSensor.IsWireLess))
            {
                if (device.IsEuroSeetouch)
                {
                    // A Euro insert gets the Euro grayed overlay and continues to the inset step;
                    // a Euro non-insert gets only the SeeTouch non-insert overlay and returns.
                    if (IsSeeTouchInsert)
                    {
                        var insertLocation = AddComponent(model, EuroSeeTouchInsertGrayed, new Point(0, 0));
                        list.Add(insertLocation);
                    }
                    else
                    {
                        var insertLocation = AddComponent(model, SeeTouchNonInsertGrayed, new Point(0, 0));
                        list.Add(insertLocation);
                        return list.AsReadOnly();
                    }
                }
                else
                {
                    if (!IsPedestalPico)
                    {
                        if (IsSeeTouchInsert)
                        {
                            var insertLocation = AddComponent(model, SeeTouchInsertGrayed, new Point(0, 0));
                            list.Add(insertLocation);
                        }
                        else
                        {
                            // For these types the grayed branch returns an empty list, with no
                            // overlay and no inset, leaving the base block alone to show the
                            // state.
                            if (ContainsHatchInBlock(device))
                            {
                                return list.AsReadOnly();
                            }

                            // SignalLinkSlider skips the overlay and continues to the slider loop
                            // below, which draws grayed slider blocks for it.
                            if (device.ControlStationDeviceType != ControlStationDeviceType.SignalLinkSlider)
                            {
                                // GrafikTSlider gets the slider overlay, Vive and Vivi get the
                                // Palladiom overlay, and any other type gets the SeeTouch
                                // non-insert overlay; nothing else is added in any of these cases.
                                if (device.ControlStationDeviceType == ControlStationDeviceType.GrafikTSlider)
                                {
                                    var insertLocation = AddComponent(model, SliderNonInsertGrayed, new Point(0, 0));
                                    list.Add(insertLocation);
                                }
                                else if (device.ControlStationDeviceType == ControlStationDeviceType.Vive || device.ControlStationDeviceType == ControlStationDeviceType.Vivi)
                                {
                                    var insertLocation = AddComponent(model, PalladiomInsertGrayed, new Point(0, 0));
                                    list.Add(insertLocation);
                                }
                                else
                                {
                                    var insertLocation = AddComponent(model, SeeTouchNonInsertGrayed, new Point(0, 0));
                                    list.Add(insertLocation);
                                }
                                return list.AsReadOnly();
                            }
                        }
                    }
                    else
                    {
                        // A grayed pedestal Pico gets the pedestal overlay and then falls through,
                        // so its model block is still inset.
                        var insertLocation = AddComponent(model, PedestalOverlay, new Point(0, 0));
                        list.Add(insertLocation);
                    }
                }
            }


            // Inserts and pedestal Picos have a frame as base block, so the model block from
            // GetUnderlyingComponentName is placed inside it. That name is built from the same
            // IsActive state, so it can be a grayed variant. Euro devices use the Euro offset and
            // all others the standard one.
            if (IsSeeTouchInsert || IsPedestalPico)
            {
                var sensorBlockName = GetUnderlyingComponentName();
                if (device.IsEuroSeetouch)
                {
                    var blockInsertName = AddComponent(model, sensorBlockName, new Point(EuroSeetouchInsertionPoint.X, EuroSeetouchInsertionPoint.Y));
                    list.Add(blockInsertName);
                }
                else
                {
                    var blockInsertName = AddComponent(model, sensorBlockName, new Point(InsertionPoint.X, InsertionPoint.Y));
                    list.Add(blockInsertName);
                }
                return list.AsReadOnly();
            }

            if (device.ControlStationDeviceType == ControlStationDeviceType.SignalLinkSlider)
            {
                // The cast throws InvalidCastException if a SignalLinkSlider device does not
                // implement IOneLineSliderControlStationDevice.
                var controlStation = (IOneLineSliderControlStationDevice)device;
                var pivotPoint = new Point(0, 0);
                var blockName = QSSliderControl;
                // Appends the leading-space suffix, giving QS Slider Control Grayed for inactive
                // devices.
                if (!device.IsActive)
                {
                    blockName += QSSliderGrayed;
                }
                // Without a take switch, one slider is already drawn as the base block, so
                // Convert.ToInt16 turns true into 1 and one fewer block is added. Example: 3
                // sliders without a take switch give 3 - 1 = 2 blocks at X 0.1 and 0.2; with a
                // take switch all 3 are drawn, at 0.1, 0.2 and 0.3.
                for (var counter = 0; counter < controlStation.NumberOfSliders - Convert.ToInt16(!controlStation.IsTakeSwitchPresent); ++counter)
                {
                    // Each block moves 0.1 further right before it is added, so the first lands at
                    // 0.1 and not on the base block at 0.
                    pivotPoint.X += .1;
                    var blockInsertName = AddComponent(model, blockName, new Point(pivotPoint.X, pivotPoint.Y));
                    list.Add(blockInsertName);
                }
                return list.AsReadOnly();
            }

            // A Dart dimmer or switch with no companions gets a voltage symbol at the shared Dart
            // reference point and nothing from the base class.
            if (device.ControlStationDeviceType.IsDartDimmerOrSwitch() && !device.Companions.Any())
            {
                var blockInsertName = AddComponent(model, "VoltageSymbol", OneLineDrawingConstants.VoltageReferenceForDartDevice);
                list.Add(blockInsertName);
                return list.AsReadOnly();
            }

            // All other devices take the sub-components the base class supplies.
            return base.GetSubComponents(model);
        }

        /// <summary>
        /// Lists the types whose grayed non-insert drawing adds no overlay at all, because
        /// GetSubComponents returns an empty list for them. Adding a type here removes its grayed
        /// overlay.
        /// </summary>
        private static bool ContainsHatchInBlock(IOneLineControlStationDevice controlStationDevice)
        {
            return controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.NonInsertMomentarySwitch
                || controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.NOVATSTARSWITCH
                    || controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.NOVATSTARDIMMER
                    || controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.StandAloneMaestroDimmer
                    || controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.StandAloneMaestroSwitch
                    || controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.SafeLight
                    || controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.MirraKeypad
                    || controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.MirraInsertKeypad || controlStationDevice.IsDimmerOrSwitch()
                    || controlStationDevice.ControlStationDeviceType.IsViertiKeypad();
        }

        /// <summary>
        /// Works out the model block name. With keypad filter info, the name comes from three steps
        /// in which later steps overwrite earlier ones. Otherwise the first matching device type
        /// chooses the name, and unmatched devices fall to model number checks with Keypad2BRL as
        /// the default.
        /// </summary>
        private string GetUnderlyingComponentName()
        {
            var controlStationDevice = oneLineItem.GetObjectOfType<IOneLineControlStationDevice>();
            var blockName = (string)null;

            if (controlStationDevice.HasKeyPadFilterInfo)
            {
                if (controlStationDevice.IsEuroSeetouch)
                {
                    blockName = GetEuroSeetouchModelBlock(controlStationDevice);
                }
                else
                {
                    blockName = GetSeetouchModelBlock(controlStationDevice);
                }
                // A built name with no matching block falls back to Keypad2BRL, grayed when
                // inactive. Example: an active 8-button keypad builds Keypad8B, which is not
                // listed, so Keypad2BRL is used; a 4-button RL keypad builds Keypad4BRL, which is
                // kept.
                if (blockName != Keypad1B && blockName != Keypad2B && blockName != Keypad2BRL && blockName != Keypad4BRL && blockName != Keypad6BRL
                    && blockName != Keypad1RLD && blockName != Keypad2BRLD && blockName != Keypad3BRLD && blockName != Keypad4BRLD  && blockName != Keypad3BD
                    && blockName != Keypad6BD && blockName != Keypad3B && blockName != Keypad4B && blockName != Keypad3BRL && blockName!=Keypad5B  && blockName != Keypad5BRL
                    && blockName != Keypad2BRLIR && blockName != Keypad3BRLIR && blockName != Keypad5BRLIR && blockName != Keypad7B
                    && blockName != Keypad6B && blockName != Keypad1BRL
                    && blockName != Intl2ButtonBlock && blockName != Intl3ButtonBlock && blockName != Intl4ButtonBlock && blockName != Intl5ButtonRLBlock
                    && blockName != Intl5ButtonIRBlock && blockName != Intl6ButtonRLBlock && blockName != Intl7ButtonRLBlock && blockName != Intl8ButtonRLBlock
                    && blockName != Intl8ButtonRLIRBlock && blockName != Intl10ButtonRLBlock
                    && blockName != Keypad1BGrayed && blockName != Keypad2BGrayed && blockName != Keypad2BRLGrayed && blockName != Keypad4BRLGrayed && blockName != Keypad6BRLGrayed
                    && blockName != Keypad1RLDGrayed && blockName != Keypad2BRLDGrayed && blockName != Keypad3BRLDGrayed && blockName != Keypad4BRLDGrayed && blockName != Keypad3BDGrayed
                    && blockName != Keypad6BDGrayed && blockName != Keypad3BGrayed && blockName != Keypad4BGrayed && blockName != Keypad3BRLGrayed && blockName != Keypad5BGrayed
                    && blockName != Keypad5BRLGrayed && blockName != Keypad2BRLIRGrayed
                    && blockName != Keypad3BRLIRGrayed && blockName != Keypad5BRLIRGrayed && blockName != Keypad7BGrayed
                    && blockName != Keypad6BGrayed && blockName != Keypad1BRLGrayed)
                {
                    if (controlStationDevice.IsActive)
                    {
                        blockName = Keypad2BRL;
                    }
                    else
                    {
                        blockName = Keypad2BRLGrayed;
                    }
                }
                // Custom QS keypads replace whatever was built with the generic block, using the
                // international one for Euro devices.
                if (controlStationDevice.IsCustomQSKeypad)
                {
                    if (controlStationDevice.IsEuroSeetouch)
                    {
                        blockName = GenericKeypadInternational;
                    }
                    else
                        blockName = GenericKeypad;

                    if (!controlStationDevice.IsActive)
                        blockName += Grayed;
                }
                // These types take their name from ModelAppearanceValue, overriding both the built
                // name and the generic keypad, with Grayed added when inactive.
                if (controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.D2KeypadStationType1 ||
                    controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.MirraKeypad ||
                    controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.MirraInsertKeypad ||
                    controlStationDevice.ControlStationDeviceType.IsViertiKeypad())
                {
                    blockName = ((IOneLineItem)controlStationDevice).ModelAppearanceValue;

                    if (!controlStationDevice.IsActive)
                        blockName += Grayed;
                }

            }
            else if (controlStationDevice.HasKeyswitchFilterInfo)
            {
                blockName = GetKeyswitchModelBlock(controlStationDevice);
            }
            else if(controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.BlankDesigner)
            {
                // BlankDesigner always gets the grayed name, whatever its IsActive state.
                blockName = BlankDesignerGrayed;
            }
            else if (controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.PalladiomMaestro ||
                    controlStationDevice.ControlStationDeviceType==ControlStationDeviceType.StandAloneMaestroDimmer || 
                    controlStationDevice.ControlStationDeviceType==ControlStationDeviceType.EcoWallControlMaestroWirelessDimmerSwitchSensor ||
                    controlStationDevice.ControlStationDeviceType==ControlStationDeviceType.EcoMaestroWirelessDimmerSwitchSensor)
            {
                // These four types share the standalone Maestro dimmer block.
                blockName = (controlStationDevice.IsActive) ? StandaloneMaestroDimmer : StandaloneMaestroDimmerGrayed;
            }
            else if (controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.NOVATSTARDIMMER
                    || controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.NOVATSTARSWITCH)
            {
                blockName = (controlStationDevice.IsActive) ? WallBoxNovaTStarDimmerSwitch : WallBoxNovaTStarDimmerSwitchGrayed;
            }
            else if (controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.DIVADIMMER1 ||
                     controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.DIVADIMMER2)
            {
                blockName = (controlStationDevice.IsActive) ? WallBoxDivaDimmer : WallBoxDivaDimmerGrayed;
            }
            else if (controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.DIVA1V10DIMMER)
            {
                // An active device with zones uses WallBoxDivaDimmerWithoutVoltage and one without
                // zones uses WallBoxDivaDimmer; an inactive device uses the grayed dimmer whatever
                // its zones.
                blockName = (controlStationDevice.IsActive) ? (controlStationDevice.Zones.Any() ? WallBoxDivaDimmerWithoutVoltage : WallBoxDivaDimmer) : WallBoxDivaDimmerGrayed;
            }
            else if (controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.DIVASWITCH)
            {
                blockName = (controlStationDevice.IsActive) ? WallBoxDivaSwitch : WallBoxDivaSwitchGrayed;
            }
            else if (controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.PalladiomMaestroSwitch ||
                controlStationDevice.ControlStationDeviceType == (ControlStationDeviceType.StandAloneMaestroSwitch) ||
                controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.EcoMaestroWirelessSwitchSensor)
            {
                blockName = (controlStationDevice.IsActive) ? StandaloneMaestroSwitch : StandaloneMaestroSwitchGrayed;
            }
            else if (controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.TwoButtonMaestroSwitch)
            {
                blockName = (controlStationDevice.IsActive) ? TwoBSwitch : TwoBSwitchGrayed;

            }
            else if (controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.SignalLinkSlider)
            {
                // A take switch chooses the take-switch body; GetSubComponents then adds the
                // control blocks for the sliders.
                if (((IOneLineSliderControlStationDevice)controlStationDevice).IsTakeSwitchPresent)
                {
                    blockName = QSSliderTakeSwitch;
                }
                else
                {
                    blockName = QSSliderControl;
                }
                if (!controlStationDevice.IsActive)
                {
                    blockName += QSSliderGrayed;
                }
            }
            else if (controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.GrafikTSlider)
            {
                blockName = GrafikTSlider;
                if (!controlStationDevice.IsActive)
                {
                    blockName += Grayed;
                }
            }
            else if (controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.Vive)
            {
                // Vive names come from the Palladiom builder; Vivi below uses ModelAppearanceValue
                // with no grayed suffix.
                blockName = GetPalladiomKepadModelBlock(controlStationDevice);
            }
            else if (controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.Vivi)
            {
                blockName = ((IOneLineItem)controlStationDevice).ModelAppearanceValue;
            }
            else if (controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.SafeLight ||
                    controlStationDevice.ControlStationDeviceType.IsMaestroWirelessDimmerSwitchSensor() ||
                    controlStationDevice.IsInWallSensor() ||
                    controlStationDevice.ControlStationDeviceType.IsDartDimmerOrSwitch() ||
                    controlStationDevice.ControlStationDeviceType.IsRemoteDarter() ||
                    controlStationDevice.ControlStationDeviceType.IsGrafikTDimmerAndSwitch() ||
                    controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.GiveAndGoNooK ||
                    controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.EcoGiveAndGoNooK ||
                    controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.IconPC_SSD_1ch_1ch ||
                     controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.VivePlus ||
                    controlStationDevice.ControlStationDeviceType.IsViertiKeypad())
            {
                // These types name their block after ModelAppearanceValue, with Grayed appended
                // when inactive. Vierti keypads reach this point only when they have no keypad
                // filter info.
                blockName = ((IOneLineItem)controlStationDevice).ModelAppearanceValue;

                if (!controlStationDevice.IsActive)
                    blockName += Grayed;
            }
            else if (controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.NonInsertMomentarySwitch)
            {
                blockName = (controlStationDevice.IsActive) ? MomentarySwitchNonInsert : MomentarySwitchNonInsertGrayed;
            }
            else if (controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.RealTouchRadioPowr)
            {
                // The receptacle block is used whatever the active state.
                blockName = ReceptacleBlockInGangs;
            }
            else if (controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.TouchscreenKeypad)
            {
                blockName = ScarletMacawTouchScreenKeypad;
            }
            else
            {
                // Default for unmatched types, kept when none of the model number checks below
                // match.
                blockName = Keypad2BRL;

                // These two prefixes are compared case-insensitively.
                if (((IOneLineItem)controlStationDevice).ModelNumber.StartsWith("CC-4BRL", StringComparison.OrdinalIgnoreCase))
                {
                    if (controlStationDevice.IsActive)
                    {
                        blockName = KeypadCC4BRL;
                    }
                    else
                    {
                        blockName = KeypadCC4BRLGrayed;
                    }
                }
                else if (((IOneLineItem)controlStationDevice).ModelNumber.StartsWith("CC-1BRL", StringComparison.OrdinalIgnoreCase))
                {
                    if (controlStationDevice.IsActive)
                    {
                        blockName = Keypad1BRL;
                    }
                    else
                    {
                        blockName = Keypad1BRLGrayed;
                    }

                }
                else  //Pico Keypad check
                {
                    // Devices with a pedestal or wall-mount Pico sensor, other than
                    // PowerModuleNHKYS, get a name built from their model appearance.
                    if (controlStationDevice.ControlStationDeviceType != ControlStationDeviceType.PowerModuleNHKYS &&
                        controlStationDevice.OneLineSensor != null && (controlStationDevice.OneLineSensor.IsPedestalPico || controlStationDevice.OneLineSensor.IsPicoWallMount))
                    {
                        blockName = GenerateBlockNameForPico(controlStationDevice);
                    }
                    else
                    {
                        // These two prefix checks use the StartsWith overload without a comparison
                        // type, which compares case-sensitively under the current culture.
                        if (((IOneLineItem)controlStationDevice).ModelNumber.StartsWith("QSWP-DM"))
                        {
                            blockName = controlStationDevice.IsActive ? PicoPrivacy : PicoPrivacyG;
                        }
                        else if (((IOneLineItem)controlStationDevice).ModelNumber.StartsWith("QSWP-CP"))
                        {
                            blockName = controlStationDevice.IsActive ? PicoCorridor : PicoCorridorG;
                        }
                    }
                }
            }

            return blockName;
        }

        /// <summary>
        /// Builds the Pico name from ModelAppearanceValue: a wireless Pico adds _Pedestal when it
        /// is a pedestal Pico, and a wired one always adds _Wired. Then either Grayed is appended
        /// (inactive, or wireless and already assigned) or, failing that, _LVP for line-voltage
        /// powered devices, never both. Example: appearance P, wireless pedestal, active,
        /// line-voltage powered gives P_Pedestal_LVP; the same device once assigned gives
        /// P_PedestalGrayed.
        /// </summary>
        private static string GenerateBlockNameForPico(IOneLineControlStationDevice controlStationDevice)
        {
            string blockName = controlStationDevice.OneLineSensor.IsWireLess ? $"{((IOneLineItem)controlStationDevice).ModelAppearanceValue}{(controlStationDevice.OneLineSensor.IsPedestalPico ? "_Pedestal" : string.Empty)}" : $"{((IOneLineItem)controlStationDevice).ModelAppearanceValue}_{"Wired"}";

            if (!controlStationDevice.IsActive || (controlStationDevice.OneLineSensor.IsAlreadyAssigned && controlStationDevice.OneLineSensor.IsWireLess))
            {
                blockName = $"{blockName}{Grayed}";
            }
            else if (controlStationDevice.FamilyGroupType == FamilyGroupType.LineVoltagePowered)
            {
                blockName = $"{blockName}_{LineVoltagePoweredSuffix}";
            }

            return blockName;
        }

        /// <summary>
        ///  Get the Model block for Seetouch and PICOModels
        /// </summary>
        ///<param name="controlStationDevice"> </param>
        ///<returns></returns>
        private static string GetSeetouchModelBlock(IOneLineControlStationDevice controlStationDevice)
        {
            // Suffixes are appended in the fixed order RL, IR, D, then Grayed, which must match
            // the constant names. Example: 3 buttons with RL and D, inactive, gives
            // Keypad3BRLDGrayed. The HasKeyPadFilterInfo test is already met when
            // GetUnderlyingComponentName calls this.
            var blockName = "Keypad";
            blockName += controlStationDevice.NumberOfButtons + "B";

            if (controlStationDevice.HasKeyPadFilterInfo)
            {
                if (controlStationDevice.HasRaiseLower)
                    blockName += RaiseLower;
                if (controlStationDevice.HasIR)
                    blockName += "IR";
                if (controlStationDevice.IsDual)
                    blockName += "D";
            }

            if (!controlStationDevice.IsActive)
                blockName += Grayed;

            return blockName;
        }

        /// <summary>
        ///  Get the Euro Model block for Seetouch and PICOModels
        /// </summary>
        /// <param name="controlStationDevice"></param>
        /// <returns></returns>
        private static string GetEuroSeetouchModelBlock(IOneLineControlStationDevice controlStationDevice)
        {
            // Follows the SeeTouch pattern with Intl and Button and no D suffix. Example: 8
            // buttons with RL and IR gives Intl8ButtonRLIR.
            var blockName = "Intl";
            blockName += controlStationDevice.NumberOfButtons + "Button";

            if (controlStationDevice.HasKeyPadFilterInfo)
            {
                if (controlStationDevice.HasRaiseLower)
                {
                    blockName += RaiseLower;
                }

                if (controlStationDevice.HasIR)
                {
                    blockName += "IR";
                }
            }

            if (!controlStationDevice.IsActive)
            {
                blockName += Grayed;
            }

            return blockName;
        }

        /// <summary>
        /// Picks KeySwitch or KeySwitchGrayed by active state alone.
        /// </summary>
        private static string GetKeyswitchModelBlock(IOneLineControlStationDevice controlStationDevice)
        {
            var blockName = KeySwitch;

            if (!controlStationDevice.IsActive)
                blockName = KeySwitchGrayed;

            return blockName;
        }

        #region Merge with Palladiom Kepad

        /// <summary>
        /// Gets the Palladiom keypad model block name from its button count, raise/lower column and active state.
        /// </summary>
        /// <param name="controlStationDevice">The control station device.</param>
        /// <returns></returns>
        private static string GetPalladiomKepadModelBlock(IOneLineControlStationDevice controlStationDevice)
        {
            string blockName = PalladiomKeypad;

            // Palladiom data is read from the concrete OneLineControlStationDevice, because the
            // button count and the first-column flag come from its PalladiomFilterInfo.
            OneLineControlStationDevice palladiomControlStation = controlStationDevice as OneLineControlStationDevice;
            if (palladiomControlStation.IsDualColumnPalladiomKeyPad)
            {
                // Dual-column keypads use ModelAppearanceValue as it stands; no Grayed suffix is
                // added on this path.
                blockName = ((OneLineItem)palladiomControlStation).ModelAppearanceValue;
            }
            else
            {
                int numberOfButtons = palladiomControlStation.PalladiomFilterInfo.NumberOfButtons;
                // Example: 4 buttons with a first-column RL, inactive, gives
                // PalladiomKeypad4BtnRLGrayed.
                blockName = $"{blockName}{numberOfButtons}{Button}";

                if (palladiomControlStation.PalladiomFilterInfo.HasFirstColumnRaiseLower)
                {
                    blockName = blockName + RaiseLower;
                }

                if (!controlStationDevice.IsActive)
                {
                    blockName = blockName + Grayed;
                }
            }

            return blockName;
        }

        #endregion
    }
}
