/*
 * Picks the labels drawn for one switch leg on a one-line diagram. GetBaseComponentName turns the
 * leg's load type into a component name. A BMF, LMF or BLMF ballast interface then overrides that
 * name, and the incandescent/halogen name is the fallback. A remotely assigned zone under a
 * OneLineGrafikEye gets its own name instead. GetSubComponents adds an output number label when
 * the zone sits under a QSN device and has a nonzero first sequence number. For mixed emergency
 * loads with ELCD it adds a second label and output number, shifted down by a fixed vertical
 * offset and bracketed by two FillTextReplacementContext calls on the decorator.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.DomainObjects.OneLine;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers.GrafikEye
{
    //Jira:AISD-1406 start
    /// <summary>
    ///  Composition logic for switch leg element
    /// </summary>
    internal class SwitchLegCompositionLogic : CompositionLogic
    {
        #region Constants
        /// <summary>
        /// Each constant is a component name that can be handed to AddComponent as the label for
        /// the leg, so changing a value changes which drawing component is requested.
        /// </summary>
        private const string MixedLoadType = "LoadType";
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

        /// Non-dimmed IncHal, fluorescent and NCC loads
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
        private const string LED010v = "LoadType_LED010v";
        private const string LED010vE = "LoadType_LED010vE";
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

        /// <summary>
        /// Despite BMF in its name, GetBaseComponentName chooses this value for the BLMF ballast
        /// interface type, not for BMF.
        /// </summary>
        private const string BallastBMF = "Load BMF";
        private const string BallastLMF = "Load LMF";
        /// <summary>
        /// GetBaseComponentName returns this instead of any load-type name when the zone is
        /// remotely assigned and its parent is a OneLineGrafikEye.
        /// </summary>
        private const string RemotelyAssignedZone = "RemotelyAssignedZoneOnQSG";
        private const string ReceptacleString = "LoadType_Receptacle20A";
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oneLineItem"> oneline item</param>
        public SwitchLegCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem)
        { }
        #endregion

        #region Methods
        /// <summary>
        /// Gets the component name.
        /// </summary>
        /// <returns>Return the component name</returns>
        protected override string GetBaseComponentName()
        {
            // Starts empty and stays empty when neither switch matches, which the fallback before
            // the return then catches.
            var componentName = string.Empty;
            // The item may itself resolve to a zone; only when it does not is it resolved as a
            // switch leg, and the zone is taken from that leg's Parent.
            var oneLineZone = oneLineItem.GetObjectOfType<IOneLineZone>();
            IOneLineSwitchLeg oneLineSwitchLeg = null;
            if (oneLineZone == null)
            {
                oneLineSwitchLeg = oneLineItem.GetObjectOfType<IOneLineSwitchLeg>();
                oneLineZone = oneLineSwitchLeg.Parent as IOneLineZone;
            }

            // All three conditions are required, so a remotely assigned zone whose parent is not a
            // OneLineGrafikEye still goes through the load-type mapping below.
            if (oneLineZone.IsZoneRemotelyAssigned && oneLineZone.Parent != null && oneLineZone.Parent is OneLineGrafikEye)
            {
                componentName = RemotelyAssignedZone;
            }
            else
            {
                // sets the component name for rendering label based on Load Type
                switch (oneLineSwitchLeg?.LoadType)
                {
                    case LoadType.Incandescent:
                        componentName = IncHal;
                        break;

                    // Both of these magnetic load types are labelled with the Fan name, not a
                    // magnetic-low-voltage name.
                    case LoadType.TypeCopal12_80_Magnetic:
                    case LoadType.TypePLA26_300_Magnetic:
                        componentName = Fan;
                        break;

                    case LoadType.FluorescentDimmingBallast:
                        componentName = FluorescentDimmingBallast;
                        break;

                    case LoadType.NeonColdCathode:
                        componentName = NeonColdCathode;
                        break;

                    case LoadType.NonDimmed:
                        componentName = NonDimmed;
                        break;

                    case LoadType.ElectronicLowVoltage:
                        componentName = ElectronicLowVoltage;
                        break;

                    case LoadType.MagneticLowVoltage:
                        componentName = MagneticLowVoltage;
                        break;

                    case LoadType.TuWireFluorescent:
                        componentName = TuWireFluorescent;
                        break;

                    case LoadType.FluorescentDimmingZeroToTenVolt:
                        componentName = Fluorescent010;
                        break;

                    case LoadType.PulseWidthModulated:
                        componentName = FLDPWM;
                        break;

                    case LoadType.DaliFluorescent:
                        componentName = DaliFloursent;
                        break;

                    case LoadType.IncandescentHalogenNonDim:
                        componentName = NonDimmedIncHal;
                        break;

                    case LoadType.NonDimmedFluorescent:
                        componentName = NonDimmedFluorescent;
                        break;

                    case LoadType.NonDimmedNeonColdCathode:
                        componentName = NonDimmedNeonColdCathode;
                        break;

                    case LoadType.NonDimmedElectronicLowVoltage:
                        componentName = NonDimmedElectronicLowVoltage;
                        break;

                    case LoadType.NonDimmedMagneticLowVoltage:
                        componentName = NonDimmedMagneticLowVoltage;
                        break;

                    case LoadType.TypeECOSYS:
                        componentName = Ecosystem;
                        break;

                    case LoadType.EcoSystemFluorescent:
                        componentName = Ecosystem;
                        break;

                    case LoadType.TypeFLD100V:
                        componentName = FLD100V;
                        break;

                    case LoadType.Eco10:
                        componentName = Eco10;
                        break;

                    case LoadType.Receptacle20A:
                        componentName = ReceptacleString; // "LoadType_Receptacle20A"
                        break;

                    case LoadType.TypeSV_Solar:
                        componentName = Ecosystem;
                        break;

                    case LoadType.TypeSV_Fan:
                        componentName = Ecosystem;
                        break;

                    case LoadType.NonDimmedMetalHalide:
                        componentName = MHNHPS_ND;
                        break;

                    // DaliND, MSPPPassive and PLA26_300_Electrical share the plain Dali label with
                    // TypeDali, so the drawing does not tell them apart.
                    case LoadType.TypeDaliND:
                    case LoadType.TypeDali:
                    case LoadType.TypeMSPPPassive:
                    case LoadType.TypePLA26_300_Electrical:
                        componentName = Dali;
                        break;

                    // LED DALI variants and the two ETMinBrightTrim types share the LedDali label.
                    case LoadType.LEDDALI:
                    case LoadType.TypeLedDali030:
                    case LoadType.TypeLEDETMinBrightTrim:
                    case LoadType.TypeLEDInvertedETMinBrightTrim:
                        componentName = LedDali;
                        break;

                    case LoadType.TypeTSeries:
                    case LoadType.TypeTSeriesND:
                        componentName = TSeries;
                        break;

                    case LoadType.LEDZeroToTenVolt:
                        componentName = LED010v;
                        break;

                    case LoadType.LEDZeroToTenVoltElecOff:
                        componentName = LED010vE;
                        break;

                    case LoadType.LEDZeroToTenVoltWhiteTune:
                        componentName = LED010vWT;
                        break;

                    case LoadType.LEDEcoSystem:
                    case LoadType.TypeLEDFLDECOSYS:
                        componentName = LEDEcoSys;
                        break;

                    case LoadType.LEDThreeWire:
                        componentName = LED3wire;
                        break;

                    case LoadType.LEDConstantVoltage:
                    case LoadType.TypeLEDInvertedCCT:
                        componentName = LEDConstantVoltage;
                        break;

                    case LoadType.LEDForwardPhase:
                        componentName = LEDForwardPhase;
                        break;

                    case LoadType.LEDNonDim:
                        componentName = LEDND;
                        break;

                    case LoadType.LEDReversePhase:
                        componentName = LEDReversePhase;
                        break;

                    case LoadType.ZeroToTenVoltFluorescent:
                        componentName = Fluorescent010;
                        break;

                    case LoadType.FluorescentDimmingTuWire:
                        componentName = FLD2W;
                        break;

                    default:
                        break;
                }

                // This check runs after the load-type switch so a recognised ballast interface
                // wins. For example, an Incandescent leg with a BMF interface yields "LoadType_FLD",
                // and with LMF yields "LoadType_ND". Any other interface type keeps the load-type
                // name.
                if (oneLineSwitchLeg?.OneLineBallastInterface != null)
                {
                    switch (oneLineSwitchLeg.OneLineBallastInterface.Type)
                    {
                        case ModelAppearanceType.BallastInterface.BMF:
                            componentName = FluorescentDimmingBallast;
                            break;

                        case ModelAppearanceType.BallastInterface.LMF:
                            componentName = NonDimmed;
                            break;

                        case ModelAppearanceType.BallastInterface.BLMF:
                            componentName = BallastBMF;
                            break;

                        default:
                            break;
                    }
                }
            }

            // The fallback means the method never returns an empty name: an unmapped load type
            // with no overriding ballast is drawn with the IncHal label.
            if (string.IsNullOrEmpty(componentName))
            {
                componentName = IncHal;
            }
            return componentName;
        }

        /// <summary>
        /// Get all subcomponents to print
        /// </summary>
        /// <param name="model">Dxf page model</param>
        /// <returns>list of components</returns>
        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            // Unlike GetBaseComponentName, this always resolves the item as a switch leg and takes
            // the zone from its Parent. The output number logic therefore always looks at the
            // leg's owning zone.
            IOneLineSwitchLeg oneLineSwitchLeg = oneLineItem.GetObjectOfType<IOneLineSwitchLeg>();
            var oneLineZone = oneLineSwitchLeg.Parent as IOneLineZone;

            //get all_output number
            var allSubComponents = AddOutputNumberIfValid(model, oneLineZone);

            //AISD-36764 - Two Output Numbers Need to be Displayed for Mixed Emergency Loads with ELCD Enabled
            if (oneLineSwitchLeg.IsMixedEmergencyLoadWithELCD)
            {
                //Offsetting the denominator label to be displayed below  label for mixed 
                //emergency load to differentiate normal and emergency output number
                var differentialSwitchLeg = oneLineItem as SwitchLegDecorator;
                // Modify the Display Name label for denominator label for "3 Phase Mixed Emergency Load" with ELCD Enabled
                if (differentialSwitchLeg != null)
                {
                    // FillTextReplacementContext is called with false before the second label and
                    // output number are built, and with true after them, so that only the
                    // emergency set is built under the false context. Both calls must enclose both
                    // AddComponent paths. If the item is not a SwitchLegDecorator, both calls are
                    // skipped and the second set is built without them.
                    differentialSwitchLeg.FillTextReplacementContext(false);
                }
                // Modify appearance, Set the appearance as Label for mixed emergency loads with ELCD enabled
                var componentName = GetBaseComponentName();
                // Uses the same base name as the normal label, drawn at X 0 and moved down by
                // VerticalOffsetForMixedEmergencyLoadsWithELCD. The emergency label therefore sits
                // below the normal one rather than on top of it.
                var component = AddComponent(model, componentName, new System.Windows.Point(0, OneLineDrawingConstants.VerticalOffsetForMixedEmergencyLoadsWithELCD));
                // Add label for mixed emergency loads with ELCD enabled
                allSubComponents.Add(component);
                //get all_output number including below it for emergency load type
                allSubComponents.AddRange(AddOutputNumberIfValid(model, oneLineZone, OneLineDrawingConstants.VerticalOffsetForMixedEmergencyLoadsWithELCD));
                // Restores the context that was switched to false above, so later text filling for
                // this decorator uses the true setting again.
                if (differentialSwitchLeg != null)
                {
                    differentialSwitchLeg.FillTextReplacementContext(true);
                }
            }
            // In the normal case the result holds zero or one output number. With a mixed
            // emergency ELCD load it also holds the second label plus zero or one more output
            // number, so one to three items.
            return allSubComponents.AsReadOnly();
        }

        /// <summary>
        /// Returns the output number component if valid
        /// </summary>
        /// Jira AISD-960 start
        /// <param name="model">Dxf page model</param>
        /// <param name="zone">oneline zone</param>
        /// <param name="verticalOffset">verticalOffset</param>
        /// <returns>returns output number component</returns>
        internal List<ComponentLocation> AddOutputNumberIfValid(IDxfPageModel model, IOneLineZone zone, double verticalOffset = 0)
        {
            // Always returned, even when empty, so GetSubComponents can add to it or AddRange it
            // without a null check.
            var subComponents = new List<ComponentLocation>();
            IOneLineItem parentDevice = zone.Parent;
            // An output number is drawn only if the zone has at least one sequence number, the
            // first one is nonzero, and the parent device passes IsOutputNumberEnabledDevice.
            // Any() is tested first so that reading index 0 never hits an empty sequence. For
            // example, ZoneSequenceNumber {0, 5} draws nothing, since only the first entry is
            // checked.
            if (zone.ZoneSequenceNumber.Any() && zone.ZoneSequenceNumber[0] != 0 && IsOutputNumberEnabledDevice(parentDevice))           // Jira AISD-960 Done
            {
                //Jira-AISD-5400 start
                var initialComponentName = string.Empty;
                // CCO load types, as judged by IsCCOLoadType on the zone's load type, get a
                // separate output number component so the label can differ from the standard one.
                initialComponentName = zone.LoadType.IsCCOLoadType() ? "CCO Output Number" : "Output Number";

                // X is always 0. Y is the caller's offset: 0 for the normal output number, and the
                // mixed-emergency constant for the second one, which keeps it aligned under the
                // emergency label.
                var component = AddComponent(model, initialComponentName, new System.Windows.Point(0, verticalOffset));
                subComponents.Add(component);
                //Jira-AISD-5400 End

            }
            return subComponents;
        }

        /// <summary>
        ///  Gets whether output number is enabled or not
        /// </summary>
        /// <param name="parentDevice"></param>
        /// <returns></returns>
        private bool IsOutputNumberEnabledDevice(IOneLineItem parentDevice)
        {
            bool isOutputNumberEnabledDevice = false;
            // Only a parent whose OneLineItemType is QSN enables output numbers; every other
            // device type returns false, so zones under other devices never get an output number
            // label.
            if (parentDevice.OneLineItemType == OneLineItemType.QSN)
            {
                isOutputNumberEnabledDevice = true;
            }
            else
            {
                isOutputNumberEnabledDevice = false;
            }
            return isOutputNumberEnabledDevice;
        }
        #endregion
    }
}
