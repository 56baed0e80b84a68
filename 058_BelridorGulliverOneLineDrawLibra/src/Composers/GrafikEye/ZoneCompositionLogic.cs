/*
 * Chooses which drawing component stands for one lighting zone and which extra sub-components are
 * drawn beside it. GetBaseComponentName reads the zone from the wrapped one-line item. It turns
 * the zone's remote placement, device-zone flag, load type, triac receptacles and ballast
 * interfaces into one component name, and falls back to the IncHal component. GetSubComponents
 * places an output number and a PP_DV marker for switch legs on DVTV that have no ELCD. For mixed
 * emergency loads it also places a second copy of the zone component, with its own output number,
 * lower on the page. AddOutputNumberIfValid serves both placements and returns a fresh list on
 * each call.
 */
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers.GrafikEye
{
    /// <summary>
    /// Composition logic for a single zone. All of its state comes from the one-line item passed to
    /// the base constructor, and each method fetches the zone from that item again instead of
    /// keeping it in a field.
    /// </summary>
    internal class ZoneCompositionLogic : CompositionLogic
    {
        /// <summary>
        /// These are component names: GetBaseComponentName returns one of them, and
        /// GetSubComponents passes them to AddComponent. Several load types share one name. For
        /// example, EcoSysRetrofit, BPEcoSys10, Ecosystem10v and Eco10 all map to Ecosystem, while
        /// EcoSys10 maps to Eco10.
        /// </summary>
        private const string DefaultLoadType = "LoadType";
        private const string TuWireFluorescent = "LoadType_TuWireFluorescent";
        private const string Eco10 = "LoadType_Eco10";
        private const string Ecosystem = "LoadType_EcoSys";
        private const string DaliFloursent = "LoadType_FldDali";
        private const string ElectronicLowVoltage = "LoadType_ELV";
        private const string FluorescentDimmingBallast = "LoadType_FLD";
        private const string Flu010 = "LoadType_Flu010";
        private const string HiLume = "LoadType_HiLume";
        private const string IncHal = "LoadType_IncHal";
        private const string Fan = "LoadType_Fan";
        private const string MHNHPS = "LoadType_MHNHPS";
        private const string MagneticLowVoltage = "LoadType_MLV";
        private const string NeonColdCathode = "LoadType_NCC";
        private const string CCOLoadType = "LoadType_CCO";
        private const string ThermostatCCOLoadType = "LoadType_Thermostat_CCO";
        private const string NonDimmedIncHal = "LoadType_IncHal_ND";
        private const string Fluorescent010 = "LoadType_FLD_010";
        private const string NonDimmedFluorescent = "LoadType_FND";
        private const string NonDimmedNeonColdCathode = "LoadType_NCC_ND";
        private const string NonDimmedElectronicLowVoltage = "LoadType_ELV_ND";
        private const string NonDimmedMagneticLowVoltage = "LoadType_MLV_ND";
        private const string NonDimmed = "LoadType_ND";
        private const string Dali = "LoadType_Dali";
        private const string LedDali = "LoadType_LedDali";
        private const string TSeries = "LoadType_TSeries";
        private const string Motor = "LoadType_Motor";
        private const string LED010v = "LoadType_LED010v";
        private const string LED010vE = "LoadType_LED010vE";
        private const string LED010 = "LoadType_LED010";
        /// <summary>
        /// Sub-component placed at the origin when any switch leg is assigned on DVTV and has no
        /// ELCD. The same test picks LED010 in the FifteenVdc and FLDDIR cases.
        /// </summary>
        private const string PPDV = "PP_DV";
        private const string LED010vWT = "LoadType_LED010vWT";
        private const string LED3wire = "LoadType_LED3wire";
        private const string LEDConstantVoltage = "LoadType_LEDConstantVoltage";
        private const string LEDEcoSys = "LoadType_LEDEcoSys";
        private const string LEDForwardPhase = "LoadType_LEDForwardPhase";
        private const string LEDND = "LoadType_LEDND";
        private const string LEDReversePhase = "LoadType_LEDReversePhase";
        private const string FLD10percent = "LoadType_FLD10percent";
        private const string FLD1percent = "LoadType_FLD1percent";
        private const string FLD2W = "LoadType_FLD2W";
        private const string FLD5percent = "LoadType_FLD5percent";
        private const string FLDDALI = "LoadType_FLDDALI";
        private const string FLDEcoSys = "LoadType_FLDEcoSys";
        private const string FLDPWM = "LoadType_FLDPWM";
        private const string FLD100V = "LoadType_FLD100V";
        private const string MHNHPS_ND = "LoadType_MHNHPS_ND";
        private const string BallastBMF = "Load BMF";
        private const string BallastLMF = "Load LMF";
        /// <summary>
        /// Returned for zones placed as remote zones; this check comes before every load-type rule.
        /// </summary>
        private const string RemotelyAssignedZone = "RemotelyAssignedZoneOnQSG";
        private const string ReceptacleString = "LoadType_Receptacle20A";
        /// <summary>
        /// Used for a triac zone whose switch leg has a fixture with at least one receptacle device
        /// that is not a receptacle controller. ReceptacleString is used when no such fixture
        /// exists.
        /// </summary>
        private const string GenericDownstreamReceptacleString = "NTR_20_IG_OR";

        public ZoneCompositionLogic(IOneLineItem oneLineItem)
            : base(oneLineItem)
        {

        }

        /// <summary>
        /// Decides in a fixed order, and each later step may overwrite an earlier one: remote
        /// placement, then device zone (which returns at once), then the load-type switch, then the
        /// triac receptacle check, then the ballast-interface override. An empty result finally
        /// becomes IncHal. Example: a ballast zone whose own load type is zero and whose first
        /// switch leg is FLD maps to FluorescentDimmingBallast, but if its BallastInterfaces is ND
        /// the ballast step replaces that with NonDimmed.
        /// </summary>
        protected override string GetBaseComponentName()
        {
            string loadType = string.Empty;
            IOneLineZone oneLineZone = this.oneLineItem.GetObjectOfType<IOneLineZone>();
            LoadType compLoadType = oneLineZone.LoadType;
            // A ballast zone whose load type is the enum's zero value takes its load type from its
            // first child switch leg instead.
            if (oneLineZone.LoadType == 0 && oneLineZone is IOneLineBallastZone)
            {
                compLoadType = oneLineZone.ChildSwitchLegs[0].LoadType;
            }

            if (oneLineZone.PlaceAsRemoteZone)
            {
                loadType = RemotelyAssignedZone;
            }
            else
            {
                // Device zones return here, so neither the ballast override nor the IncHal
                // fallback applies to them.
                if (oneLineZone.IsDeviceZone)
                    return ThermostatCCOLoadType;

                // A load type with no case here leaves loadType empty. It ends up as IncHal unless
                // the triac or ballast step sets a name.
                switch (compLoadType)
                {
                    // incandescent zone
                    case LoadType.IH:
                        loadType = IncHal;
                        break;

                    case LoadType.IH05:
                    case LoadType.IH05LV:
                        loadType = Fan;
                        break;

                    // FLD zone
                    case LoadType.FLD:
                        loadType = FluorescentDimmingBallast;
                        break;

                    // Neon or Cold Cathode zone
                    case LoadType.NCC:
                        loadType = NeonColdCathode;
                        break;

                    // Non dimmed zone
                    case LoadType.ND:
                        loadType = NonDimmed;
                        break;

                    // ELV zone
                    case LoadType.ELV:
                        loadType = ElectronicLowVoltage;
                        break;

                    // MLV zone
                    case LoadType.MLV:
                        loadType = MagneticLowVoltage;
                        break;

                    // TuWire Fluorescent zone
                    case LoadType.TuWireFluorescent:
                        loadType = TuWireFluorescent;
                        break;

                    // 0-10V zone
                    case LoadType.FLD010:
                        loadType = Fluorescent010;
                        break;

                    // PWM zone
                    case LoadType.FLDPWM:
                        loadType = FLDPWM;
                        break;

                    // Fluorescent DALI zone
                    case LoadType.FLDLTSDigital:
                        loadType = DaliFloursent;
                        break;

                    // IHND and Tungsten Non Dim zone
                    case LoadType.IHND:
                    case LoadType.TUNGSTNDNOI:
                        loadType = NonDimmedIncHal;
                        break;

                    // NCCND zone
                    case LoadType.NCCND:
                        loadType = NonDimmedNeonColdCathode;
                        break;

                    // ELVND zone
                    case LoadType.ELVND:
                        loadType = NonDimmedElectronicLowVoltage;
                        break;

                    // MLVND zone
                    case LoadType.MLVND:
                        loadType = NonDimmedMagneticLowVoltage;
                        break;

                    // FLDND zone
                    case LoadType.FNDND:
                        loadType = NonDimmedFluorescent;
                        break;

                    // EcoSysRetrofit zones
                    case LoadType.EcoSysRetrofit:
                        loadType = Ecosystem;
                        break;

                    // BPEcoSys10 zones
                    case LoadType.BPEcoSys10:
                        loadType = Ecosystem;
                        break;

                    // Fldf100v zones
                    case LoadType.FLD100V:
                        loadType = FLD100V;
                        break;

                    // EcoSys10 zones
                    case LoadType.EcoSys10:
                        loadType = Eco10;
                        break;

                    // Ecosystem10v zones
                    case LoadType.Ecosystem10v:
                        loadType = Ecosystem;
                        break;

                    // Eco10 zones
                    case LoadType.Eco10:
                        loadType = Ecosystem;
                        break;

                    case LoadType.MHNHPSND:
                        loadType = MHNHPS_ND;
                        break;

                    // DALI zones
                    case LoadType.dALI:
                    case LoadType.DaliND:
                    case LoadType.DALIBIND:
                    case LoadType.DALIBIDIM:
                    case LoadType.DALIEM:
                        loadType = Dali;
                        break;

                    case LoadType.LEDDALI:
                    case LoadType.XFLedDali:
                    case LoadType.XFLedDaliND:
                    case LoadType.DALIADR:
                        loadType = LedDali;
                        break;

                    // T-series zones
                    case LoadType.TSeriesRETROFIT:
                    case LoadType.TSeries:
                        loadType = TSeries;
                        break;

                    case LoadType.FifteenVdc:
                        // If any leg is on DVTV without an ELCD, the zone is drawn as LED010,
                        // otherwise as LED010v. GetSubComponents adds the PP_DV marker on the same
                        // condition.
                        loadType = oneLineZone.ChildSwitchLegs.Any(swl => swl.IsAssignedOnDVTV && swl.OneLineELCD == null) ? LED010 : LED010v;
                        break;

                    case LoadType.FifteenVdcEmergency:
                        loadType = LED010vE;
                        break;

                    case LoadType.LED10vWallstation:
                        loadType = LED010vWT;
                        break;

                    case LoadType.Leddimecosys:
                    case LoadType.IWEcoSys1:
                        loadType = LEDEcoSys;
                        break;

                    case LoadType.LED3Wire:
                        loadType = LED3wire;
                        break;

                    case LoadType.LEDcv:
                    case LoadType.XFLedcv:
                        loadType = LEDConstantVoltage;
                        break;

                    case LoadType.LEDFP:
                        loadType = LEDForwardPhase;
                        break;

                    case LoadType.LEDND:
                        loadType = LEDND;
                        break;

                    case LoadType.LEDRP:
                        loadType = LEDReversePhase;
                        break;

                    case LoadType.FLDDIR:
                        loadType = oneLineZone.ChildSwitchLegs.Any(swl => swl.IsAssignedOnDVTV && swl.OneLineELCD == null) ? LED010 : Fluorescent010;
                        break;

                    case LoadType.FND2W:
                        loadType = FLD2W;
                        break;

                    // Motor Control zones
                    case LoadType.EMOTOR:
                        loadType = Motor;
                        break;

                    case LoadType.INCENERGYSAVINGHALOGEN:
                        loadType = NonDimmedIncHal;
                        break;

                    case LoadType.HISWITCH:
                    case LoadType.HVWALLSWITCH:
                    case LoadType.HIMOMDO:
                        loadType = CCOLoadType;
                        break;

                    case LoadType.Receptacle:
                        // Only a receptacle zone whose parent is a wireless thermostat gets the
                        // default component. Any other receptacle zone stays empty here and falls
                        // back to IncHal.
                        if ((oneLineZone.Parent as IOneLineControlStationDevice).ControlStationDeviceType == ControlStationDeviceType.WirelessThermostat)
                        {
                            loadType = DefaultLoadType;
                        }

                        break;
                }

                // The Receptacle component is created dynamically
                // When there are downstream stations, place the Generic Receptacle component
                // Otherwise, place the Receptacle component
                if (compLoadType == LoadType.TriacZone)
                {
                    // This runs after the switch and overrides it for triac zones. It finds the
                    // first fixture assignment on the switch leg that has a receptacle device
                    // which is not a controller. Such a match means at least one associated device
                    // exists, so GenericDownstreamReceptacleString is chosen; with no match,
                    // ReceptacleString is chosen.
                    var receptacle = (oneLineZone as IOneLineTriacZone)
                        .AssignedSwitchLeg.GetFixtureAssignments()
                        .FirstOrDefault(fa => fa.GetAssociatedReceptacleDevices().Any(rcsd => rcsd.ModelInfo.ReceptacleInfo.IsReceptacleController == false));

                    if (receptacle != null) // At least one downstream receptacles exists!
                    {
                        var receptacleController = receptacle.GetAssociatedReceptacleDevices().FirstOrDefault();
                        if (receptacleController != null)
                        {
                            loadType = GenericDownstreamReceptacleString;
                        }
                    }
                    else
                    {
                        loadType = ReceptacleString;
                    }
                }


                // Handling the common LoadType for multiple Ballast
                if (oneLineZone is IOneLineBallastZone)
                {
                    var ballastZone = (IOneLineBallastZone)oneLineZone;
                    // None and Any keep the earlier choice. DIM, ND and BMF replace it, and any
                    // other interface value also leaves it unchanged.
                    if (ballastZone.BallastInterfaces != BallastInterfaces.None && ballastZone.BallastInterfaces != BallastInterfaces.Any)
                    {
                        switch (ballastZone.BallastInterfaces)
                        {
                            case BallastInterfaces.DIM:
                                loadType = FluorescentDimmingBallast;
                                break;
                            case BallastInterfaces.ND:
                                loadType = NonDimmed;
                                break;

                            case BallastInterfaces.BMF:
                                loadType = BallastBMF;
                                break;
                        }
                    }
                }
            } // end else

            // Anything still empty, such as an unmatched load type or a receptacle zone not under
            // a wireless thermostat, is drawn as IncHal.
            if (string.IsNullOrEmpty(loadType))
            {
                loadType = IncHal;
            }

            return loadType;
        }

        /// <summary>
        /// Gets a list of <see cref="ComponentLocation"/>  of available sub-components for the specified <see cref="IDxfPageModel"/>
        /// </summary>
        /// <returns>
        /// List of <see cref="ComponentLocation"/> items
        /// </returns>
        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            // Builds the list in drawing order. The output number comes first, then the PP_DV
            // marker. For a mixed emergency load, a second zone component and output number
            // follow, shifted down by VerticalOffsetForMixedEmergencyLoadsWithELCD.
            IOneLineZone zone = this.oneLineItem.GetObjectOfType<IOneLineZone>();
            List<ComponentLocation> components = AddOutputNumberIfValid(model, zone);

            if (zone.ChildSwitchLegs.Any(swl => swl.IsAssignedOnDVTV && swl.OneLineELCD == null))
            {
                var locationDv = AddComponent(model, PPDV, new Point(0, 0));
                components.Add(locationDv);
            }

            // Only the first switch leg decides whether the mixed emergency layout is drawn. Any()
            // is checked first, so index 0 is read only when a leg exists.
            if (zone.ChildSwitchLegs.Any() && zone.ChildSwitchLegs[0].IsMixedEmergencyLoadWithELCD)
            {
                // When the item is a ZoneDecorator, its text replacement context is filled with
                // false before the second component is added, and with isEmergency true after it.
                // A plain item skips both calls.
                ZoneDecorator zoneDecorator = this.oneLineItem as ZoneDecorator;
                if (zoneDecorator != null)
                    zoneDecorator.FillTextReplacementContext(false);

                // The lower copy uses LED010 when the first leg is on DVTV. Otherwise it uses the
                // same name GetBaseComponentName gives the top component.
                var baseZone = zone.ChildSwitchLegs[0].IsAssignedOnDVTV ? LED010 : GetBaseComponentName();                
                var locationLoadType = AddComponent(model, baseZone, new Point(0, OneLineDrawingConstants.VerticalOffsetForMixedEmergencyLoadsWithELCD));
                components.Add(locationLoadType);
                // Runs the same output-number test again at the lowered offset, so the number
                // lines up with the second component.
                components.AddRange(AddOutputNumberIfValid(model, zone, OneLineDrawingConstants.VerticalOffsetForMixedEmergencyLoadsWithELCD));
                if (zoneDecorator != null)
                    zoneDecorator.FillTextReplacementContext(isEmergency: true);
            }

            return components.AsReadOnly();
        }

        /// <summary>
        /// Adds the output number to the components collection if this is valid for the specified zone
        /// </summary>
        /// <param name="model">Page model to add the component to</param>
        /// <param name="zone">Zone to validate with </param>
        /// <param name="verticalOffset">Vertical offset for the component location</param>
        internal List<ComponentLocation> AddOutputNumberIfValid(IDxfPageModel model,IOneLineZone zone, double verticalOffset = 0)
        {
            // Returns a new list with zero or one entry, so callers can add to it or merge it with
            // AddRange.
            List<ComponentLocation> components = new List<ComponentLocation>();
            var parentDevice = zone.Parent;

            // The output number is drawn only when three things hold: the zone has a sequence
            // number, the first one is non-zero, and the parent device type is enabled in
            // IsOutputNumberEnabledDevice. Example: sequence numbers [0, 3] on a switch device
            // give no number, because only the first entry is checked.
            if (zone.ZoneSequenceNumber.Any() && zone.ZoneSequenceNumber[0] != 0 && IsOutputNumberEnabledDevice(parentDevice))
            {
                string compName = string.Empty;
                compName = zone.LoadType.IsCCOLoadType() ? "CCO Output Number" : "Output Number";

                // Offset 0.05 to the right. verticalOffset is 0 for the top placement and the
                // emergency offset for the second one.
                ComponentLocation location = AddComponent(model, compName, new Point(0.05, verticalOffset));
                components.Add(location);
            }

            return components;
        }

        /// <summary>
        /// This method is used to determine if output number is to be rendered for the control device of the zone.
        /// </summary>
        /// <param name="parentDevice">Control station device of the zone.</param>
        /// <returns>true, if output number is to be rendered for the control station device else false.</returns>
        private bool IsOutputNumberEnabledDevice(IOneLineItem parentDevice)
        {
            bool isEnabled = false;
            // Only these six device types enable output numbers; every other item type gets none.
            switch (parentDevice.OneLineItemType)
            {
                case  OneLineItemType.SwitchingDevice:
                case  OneLineItemType.SwitchDevice:
                case  OneLineItemType.IluminationInterface:
                case  OneLineItemType.HVACInterface:
                case  OneLineItemType.LOB:
                case OneLineItemType.Receptacle:
                    isEnabled = true;break;
                default:
                    isEnabled = false;break;
            }

            return isEnabled;
        }
    }
}
