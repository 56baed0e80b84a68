/*
 * Turns a device's appearance kit, its parent enclosure's family category and the project's
 * domestic or international setting into ordered lists of localized wiring labels for the PC
 * report. A dispatcher picks the list and a builder fills it, and the builder's order and count
 * must match the report layout. Every label comes from VisualIdManager.GetManager().GetString, so
 * the text follows the current language. The same partial class also turns switch-leg controllers
 * and sensor connections into report rows, builds the device display name from area, group and
 * model number, and sets IsIREnabled on the infrared buttons of HWI keypads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
    public partial class DeviceModelViewBase : AssignableObjectModelViewBase, IDeviceProperties, IDeviceModel, IProgrammableGroup, IActivatableObjectModelView, IPegasusFirmwareUpgradableObject, IFirmwareUpgradableObject
    {
        #region Block numbers generation for different types of devices for PC Reports 1.0
        /// <summary>
        /// Returns six labels for any slot: five copies of the slot wiring header and then one base
        /// wiring header, all formatted with the same slotNumber.
        /// </summary>
        private static List<string> CreateBlockNumbersforCacharBulbulDevice(int slotNumber)
        {
            List<string> blockNumbers = new List<string>();
            int blockCount = 4 + 1; // Add one extra than needed to extend device line nicely

            for (int blockIndex = 1; blockIndex <= blockCount; ++blockIndex)
            {
                // Every pass adds the same text, because blockIndex only counts the passes and is
                // never passed to the string.
                blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.TertiaryAndFifthGroupHeaderSlotWiring, slotNumber));
            }

            blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.TertiaryAndFifthGroupHeaderBaseWiring, slotNumber));
            return blockNumbers;
        }

        /// <summary>
        /// Physical device will go here or will be interacting when we click "Device Listing"
        /// </summary>
        /// <param name="deviceModelView"></param>
        /// <param name="slotNumber"></param>
        /// <returns></returns>
        private static List<string> CreateBlockNumbersforWiringReport(DeviceModelViewBase deviceModelView, int slotNumber)
        {
            // Stays null when the appearance matches none of the branches below, so callers get
            // null rather than an empty list.
            List<string> blockNumbers = null;
            int maxNumberOfLoads = 4;
            object appearanceStringKey = ModelAppearanceType.RPMKits.Unknown;
            bool isBreakerWithRCBO = false;

            if (deviceModelView != null)
            {
                // The parent is cast directly to EnclosureModelView and its first family category
                // is read, so the parent must be an enclosure with at least one category or the
                // cast or the index throws.
                isBreakerWithRCBO = ((EnclosureModelView)deviceModelView.ParentModelView).ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType.IsBreakerWithRCBO();
            }
            if (deviceModelView != null && deviceModelView.ModelAppearance != null)
            {
                appearanceStringKey = deviceModelView.ModelAppearance;
            }
            else if (deviceModelView != null && (deviceModelView.ModelInfo.EnclosureDeviceInfo.DeviceType == InfoObjects.ModelInfo.DeviceType.ModularInterface || deviceModelView.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Coupler))
            {
                blockNumbers = CreateBlockNumbersforMI();
                return blockNumbers;
            }
            else
            {
                // A null device, or a device with no appearance that is neither an interface nor a
                // coupler, falls back to the RPM module key and so gets the dimmed RPM blocks
                // below.
                appearanceStringKey = ModelAppearanceType.RPMKits.RPMModule;
            }

            // Three RPM appearances share the dimmed layout, and every builder in this chain
            // receives the same maxNumberOfLoads of 4.
            if (appearanceStringKey.Equals(ModelAppearanceType.RPMKits.RPMModule) || appearanceStringKey.Equals(ModelAppearanceType.RPMKits.RPMDimmedBreakerModule) || appearanceStringKey.Equals(ModelAppearanceType.RPMKits.RPMBreakerModule))
            {
                blockNumbers = CreateBlockNumbersforDimmedRPM(slotNumber, maxNumberOfLoads);
            }
            else if (appearanceStringKey is ModelAppearanceType.DPMKits dpmKit && (dpmKit.IsDPMAdaptive() || dpmKit.IsDPMSwitch()))
            {
                blockNumbers = CreateBlockNumbersforDPMAdpative(slotNumber, maxNumberOfLoads);
            }
            else if (appearanceStringKey.Equals(ModelAppearanceType.RPMKits.RPMSwitchedBreakerModule))
            {
                blockNumbers = CreateBlockNumbersforSwitchedRPM(maxNumberOfLoads);
            }
            else if (appearanceStringKey.Equals(ModelAppearanceType.RPMKits.RPMRelayModule) || appearanceStringKey.Equals(ModelAppearanceType.DPMKits.DPM_Motor))
            {
                // Relay modules and DPM motors share one builder, which also receives the
                // appearance key.
                blockNumbers = CreateBlockNumbersforMotor(slotNumber, maxNumberOfLoads, appearanceStringKey);
            }
            else if (appearanceStringKey.Equals(ModelAppearanceType.DPMKits.DPM_0To10))
            {
                blockNumbers = CreateBlockNumberForBreakerFeedDPMZeroToTen(slotNumber, maxNumberOfLoads);
            }
            else if (appearanceStringKey.Equals(ModelAppearanceType.DPMKits.DPM_Eco))
            {
                // EcoSystem and Dali2 produce identical lists: two loops built from the same label
                // key, plus one extra load label when the enclosure's first category is a breaker
                // with RCBO.
                blockNumbers = CreateBlockNumbersForDPMEcoDali(2, isBreakerWithRCBO, I18NStringKey.BackBoxWiringEco_Dali_Label);
            }
            else if (appearanceStringKey.Equals(ModelAppearanceType.DPMKits.DPMDali2))
            {
                blockNumbers = CreateBlockNumbersForDPMEcoDali(2, isBreakerWithRCBO, I18NStringKey.BackBoxWiringEco_Dali_Label);
            }
            return blockNumbers;
        }

        /// <summary>
        /// Physical device will go here or will be interacting when we click "Device Listing"
        /// </summary>
        /// <param name="deviceModelView"></param>
        /// <param name="slotNumber"></param>
        /// <returns></returns>
        private static List<string> CreateBlockNumbersforAFCIDRPWiringReport(DeviceModelViewBase deviceModelView, int slotNumber)
        {
            // Unlike the wiring-report dispatcher, this one never returns null. A DPM motor gets
            // the motor layout, and every other appearance gets the AFCI DPM adaptive layout,
            // including a null device or a null appearance.
            List<string> blockNumbers = null;
            int maxNumberOfLoads = 4;
            object appearanceStringKey = ModelAppearanceType.RPMKits.Unknown;
            if (deviceModelView != null && deviceModelView.ModelAppearance != null)
            {
                appearanceStringKey = deviceModelView.ModelAppearance;
            }
            if (appearanceStringKey.Equals(ModelAppearanceType.DPMKits.DPM_Motor))
            {
                blockNumbers = CreateBlockNumbersforMotorOnAFCIDRPPanel(slotNumber, maxNumberOfLoads);
            }
            else if (appearanceStringKey.Equals(ModelAppearanceType.DPMKits.DPM_0To10))
            {
                blockNumbers = CreateBlockNumbersforAFCIDPMAdaptive(slotNumber, maxNumberOfLoads);
            }
            else
            {
                //For other interfaces
                blockNumbers = CreateBlockNumbersforAFCIDPMAdaptive(slotNumber, maxNumberOfLoads);
            }
            return blockNumbers;
        }

        /// <summary>
        /// For device sheet wiring report
        /// </summary>
        /// <returns></returns>
        private static List<string> CreateTextBlockNumbersforWiringReport(DeviceModelViewBase deviceModelView)
        {
            // deviceModelView must be non-null, and its parent must be an EnclosureModelView with
            // at least one family category; because of the as cast, any other parent ends in a
            // NullReferenceException on ModelInfo.
            List<string> blockNumbers = null;
            int maxNumberOfLoads = 4;
            object appearanceStringKey = deviceModelView.ModelAppearance;
            FamilyCategoryType famType = (deviceModelView.ParentModelView as EnclosureModelView).ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType;
            // The RCBO flag moves the extra neutral label in the non-DRP lists, while the DRP flag
            // switches to the AFCI DRP layouts.
            bool isBreakerWithRCBO = famType.IsBreakerWithRCBO();
            bool isDRP = famType.IsDRPWithBreaker();
            // Only the feed-through branch below reads the load-wiring type.
            LoadWiringDeviceType loadWiringDeviceType = GetLoadWiringDeviceType(deviceModelView.ParentModelView as EnclosureModelView);
            // A null appearance leaves the result null.
            if (appearanceStringKey != null)
            {
                if (appearanceStringKey.Equals(ModelAppearanceType.DPMKits.DPM_Motor))
                {
                    // Both motor layouts give 17 labels for 4 loads: the DRP one uses line and
                    // load labels, the other uses screw pairs and a buy-in signal.
                    if (isDRP)
                    {
                        blockNumbers = CreateTextBlockNumbersforDPMMotorOnAFCIDRPPanel(maxNumberOfLoads);
                    }
                    else
                    {
                        blockNumbers = CreateTextBlockNumbersforDPMMotor(maxNumberOfLoads, isBreakerWithRCBO);
                    }
                }
                else if (appearanceStringKey is ModelAppearanceType.DPMKits dpmKit && (dpmKit.IsDPMAdaptive() || dpmKit.IsDPMSwitch()))
                {
                    if (isDRP)
                    {
                        blockNumbers = CreateTextBlockNumbersforAFCIDPMAdaptive(maxNumberOfLoads);
                    }
                    else
                    {
                        blockNumbers = CreateTextBlockNumbersforDPMAdaptiveOrSwitching(maxNumberOfLoads, I18NStringKey.BackBoxWiring_DPMAdaptive_Or_Switching_Label, isBreakerWithRCBO);
                    }
                }
                else if (appearanceStringKey.Equals(ModelAppearanceType.DPMKits.DPM_0To10))
                {
                    if (isDRP)
                    {
                        blockNumbers = CreateTextBlockNumbersforAFCIDPMAdaptive(maxNumberOfLoads);
                    }
                    else if (!isDRP)
                    {
                        blockNumbers = CreateTextBlockNumbersForDPMZeroToTen(maxNumberOfLoads, isBreakerWithRCBO);
                    }
                    
                }
                else if (appearanceStringKey.Equals(ModelAppearanceType.DPMKits.AFCIDRPFeedThroughBreakerAndLightingOrMotor) && loadWiringDeviceType == LoadWiringDeviceType.FeedThrough)
                {
                    blockNumbers = CreateTextBlockNumbersforAFCIDPMAdaptive(maxNumberOfLoads);
                }
                else
                {
                    // Any other appearance gets a list only on DRP panels; on other panels the
                    // result stays null.
                    if (isDRP)
                    {
                        blockNumbers = CreateTextBlockNumbersforAFCIDPMAdaptive(maxNumberOfLoads);
                    }
                }
            }
            return blockNumbers;
        }

        private static LoadWiringDeviceType GetLoadWiringDeviceType(EnclosureModelView enclosure)
        {
            // Unknown is returned when the enclosure is null or has no family categories; in every
            // other case the first category decides.
            var loadwireWiringDeviceType = LoadWiringDeviceType.Unknown;

            if (enclosure != null && enclosure.ModelInfo.FamilyCategoryInfoList.Count > 0)
            {
                // A DRP breaker load center maps to Breaker for non-domestic panels and to
                // DRPWithBreaker for domestic ones, and this test runs before the category checks
                // below.
                if (enclosure.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType == FamilyGroupType.DRPBreakerLoadCenter)
                {
                    if (!enclosure.ModelInfo.IsDomesticDRPPanel)
                        loadwireWiringDeviceType = LoadWiringDeviceType.Breaker;
                    else
                        loadwireWiringDeviceType = LoadWiringDeviceType.DRPWithBreaker;
                }
                else if (enclosure.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType.IsBreakerWithRCBO())
                {
                    loadwireWiringDeviceType = LoadWiringDeviceType.BreakerWithRCBO;
                }
                else if (enclosure.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType.IsDRPWithBreaker())
                {
                    loadwireWiringDeviceType = LoadWiringDeviceType.DRPWithBreaker;
                }
                else
                {
                    // Any remaining category defaults to Breaker.
                    loadwireWiringDeviceType = LoadWiringDeviceType.Breaker;
                }
            }
            return loadwireWiringDeviceType;
        }
        private static List<string> CreateTextBlockNumbersforDPMMotor(int maxNumberOfLoads, bool isBreakerWithRCBO)
        {
            // With 4 loads the list has 17 entries under either RCBO setting: 4 neutral and hot
            // screw pairs (8), the buy-in signal, 6 neutral and DRP labels from the helper, then
            // the AC from-line and from-load labels.
            List<string> blockNumbers = new List<string>();

            for (int loadNumber = 0; loadNumber < maxNumberOfLoads; ++loadNumber)
            {
                blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringDPMMotor_NeutralScrew_Label));
                blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringDPMMotor_HotScrew_Label));
            }
            blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringDPMMotor_BuyInSignal_Label));
            blockNumbers.AddRange(CreateNeutralAndGroundToTextBlocks(maxNumberOfLoads, isBreakerWithRCBO));
            blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringDPMMotor_ToAC_FromLine_Label));
            blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringDPMMotor_ToAC_FromLoad_Label));
            return blockNumbers;
        }
        private static List<string> CreateTextBlockNumbersforDPMMotorOnAFCIDRPPanel(int maxNumberOfLoads)
        {
            List<string> blockNumbers = new List<string>();

            // The <= makes maxNumberOfLoads + 1 passes, so 4 loads give 5 line labels; the doubled
            // count then adds 8 load labels, and the four closing labels bring the total to 17.
            for (int loadNumber = 0; loadNumber <= maxNumberOfLoads; ++loadNumber)
            {
                blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringAFCIDRPDPMMotor_Line_Label));
            }

            for (int loadNumber = 0; loadNumber < maxNumberOfLoads * 2; ++loadNumber)
            {
                blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringAFCIDRPDPMMotor_Load_Label));
            }
            blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringAFCIDRP_Neutral_Label));
            blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringDPMMotor_DRP_Label));
            // Here the AC from-load label comes before from-line, the reverse of the non-DRP
            // builders.
            blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringDPMMotor_ToAC_FromLoad_Label));
            blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringDPMMotor_ToAC_FromLine_Label));
            return blockNumbers;
        }
        private static List<string> CreateNeutralAndGroundToTextBlocks(int maxNumberOfLoads, bool isBreakerWithRCBO)
        {
            var blockNumbers = new List<string>();

            // Each neutral slot uses the international neutral text at international sites and the
            // line label text at domestic sites; the list always holds maxNumberOfLoads + 2
            // labels.
            var neutralLabelKey = IsInternationalLocation() ? I18NStringKey.BackBoxWiringInternational_Neutral_Label : I18NStringKey.BackBoxWiringAFCIDRPDPMMotor_Line_Label;

            // Without RCBO an extra neutral leads the list; with RCBO the extra label instead
            // follows DRP and always uses the international neutral key. With 4 loads this gives
            // N,N,N,N,N,DRP or N,N,N,N,DRP,international neutral.
            if (!isBreakerWithRCBO)
            {
                blockNumbers.Add(VisualIdManager.GetManager().GetString(neutralLabelKey));
            }
            for (int loadNumber = 0; loadNumber < maxNumberOfLoads; ++loadNumber)
            {
                blockNumbers.Add(VisualIdManager.GetManager().GetString(neutralLabelKey));
            }
            blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringDPMMotor_DRP_Label));
            if (isBreakerWithRCBO)
            {
                blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringInternational_Neutral_Label));
            }
            return blockNumbers;
        }
        private static List<string> CreateTextBlockNumbersForDPMZeroToTen(int maxNumberOfLoads, bool isBreakerWithRCBO)
        {
            List<string> blockNumbers = new List<string>();
            // Loads are numbered from 1, and the number goes into both labels, giving two per load
            // (8 for 4 loads).
            for (int loadNumber = 1; loadNumber <= maxNumberOfLoads; ++loadNumber)
            {
                blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiring_DPMZeroToTen_SignalToLoad_Label, loadNumber));
                blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiring_DPMZeroToTen_Plus_MinusToLoad_Label, loadNumber));
            }
            // The closing block is built with a fixed count of 4 and adds 13 labels, so 4 loads
            // give 21 in all.
            blockNumbers.AddRange(CreateTextBlockNumbersforDPMAdaptiveOrSwitching(4, I18NStringKey.BackBoxWiring_DPMAdaptive_Or_Switching_Label, isBreakerWithRCBO));
            return blockNumbers;
        }
        private static List<string> CreateTextBlockNumbersforDPMAdaptiveOrSwitching(int maxNumberOfLoads, I18NStringKey stringKey, bool isBreakerWithRCBO)
        {
            List<string> blockNumbers = new List<string>();

            for (int loadNumber = 0; loadNumber < maxNumberOfLoads; ++loadNumber)
            {
                // stringKey is repeated once per load with no load number, so these labels are
                // identical.
                blockNumbers.Add(VisualIdManager.GetManager().GetString(stringKey));
            }
            // The label after the repeated ones depends on location: domestic sites get the
            // neutral label and international sites the buy-in signal label. With 4 loads the list
            // is 4 + 1 + 6 + 2 = 13 labels.
            if (!IsInternationalLocation())
            {
                blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiring_Neutral_Label));
            }
            else
            {
                blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringDPMMotor_BuyInSignal_Label));
            }
            blockNumbers.AddRange(CreateNeutralAndGroundToTextBlocks(maxNumberOfLoads, isBreakerWithRCBO));
            blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringDPMMotor_ToAC_FromLine_Label));
            blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringDPMMotor_ToAC_FromLoad_Label));
            return blockNumbers;
        }
        private static List<string> CreateTextBlockNumbersforAFCIDPMAdaptive(int maxNumberOfLoads)
        {
            List<string> blockNumbers = new List<string>();

            // The <= gives five line labels, then four load labels and four closing labels follow:
            // 13 for 4 loads. The same list serves adaptive, switch, zero-to-ten, feed-through and
            // other appearances on DRP panels.
            for (int loadNumber = 0; loadNumber <= maxNumberOfLoads; ++loadNumber)
            {
                blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringAFCIDRPDPMMotor_Line_Label));
            }
            for (int loadNumber = 0; loadNumber < maxNumberOfLoads; ++loadNumber)
            {
                blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringAFCIDRPDPMMotor_Load_Label));
            }
            blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringAFCIDRP_Neutral_Label));
            blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringDPMMotor_DRP_Label));
            blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringDPMMotor_ToAC_FromLoad_Label));
            blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringDPMMotor_ToAC_FromLine_Label));
            return blockNumbers;
        }
        /// <summary>
        /// Returns a fixed list of four labels: from-load, raise/lower input, from-line and ground.
        /// It takes no device or location input.
        /// </summary>
        private static List<string> CreateTextBlockNumbersForCacharBulbulDevice()
        {
            return new List<string>()
            {
                VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringDPMMotor_ToAC_FromLoad_Label),
                VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringRaiseLowerDevice_IN),
                VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringDPMMotor_ToAC_FromLine_Label),
                VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiringAFCIDRP_Ground_Label)
            };
        }
        /// <summary>
        /// Each loop adds six labels: the given key formatted with 1 and with 2, two from-line
        /// labels and two from-load labels. The loop index is never passed to the strings, so every
        /// loop repeats the same text.
        /// </summary>
        private static List<string> CreateBlockNumbersForDPMEcoDali(int maxNumberOfLoops, bool isBreakerWithRCBO ,I18NStringKey ecoDaliStringKey) 
        {
            List<string> blockNumbers = new List<string>();

            for (int loadNumber = 0; loadNumber < maxNumberOfLoops; ++loadNumber)
            {
                blockNumbers.Add(VisualIdManager.GetManager().GetString(ecoDaliStringKey, 1));
                blockNumbers.Add(VisualIdManager.GetManager().GetString(ecoDaliStringKey, 2));
                blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiring_ToACFromLine_Label));
                blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiring_ToACFromLine_Label));
                blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiring_ToACFromLoad_Label));
                blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiring_ToACFromLoad_Label));
                // Only the first loop gains a seventh from-load label on RCBO enclosures, so two
                // loops give 12 labels, or 13 with RCBO.
                if (isBreakerWithRCBO && loadNumber == 0)
                {
                    blockNumbers.Add(VisualIdManager.GetManager().GetString(I18NStringKey.BackBoxWiring_ToACFromLoad_Label));
                }
            }

            return blockNumbers;
        }

        #endregion

        public static I18NStringKey GetValidStringKeyOnBasisOfLocation(I18NStringKey stringKey)
        {
            I18NStringKey internationalStringKey;
            // Uses the international equivalent only when the project is international and the
            // lookup table holds the key; otherwise the key comes back unchanged, so unmapped keys
            // keep their domestic text.
            if (IsInternationalLocation() && domesticToInternationalStringDictionary.TryGetValue(stringKey, out internationalStringKey))
            {
                stringKey = internationalStringKey;
            }
            return stringKey;
        }

        private static bool IsInternationalLocation()
        {
            // Reads the current project instance on every call, so labels follow the location in
            // force when each list is built.
            return ProjectModelView.GetInstance.IsInternationalLocation;
        }
        #region LoadInterfaceReport Mapping

        private List<LoadInterfaceReportMapping> CreateLoadInterfaceReportMapping()
        {
            // Slot numbers start at 0 and count only controllers that are not DRP module CCO
            // assignments, so CCO controllers leave no gaps in the numbering.
            int slotNumber = 0;
            List<LoadInterfaceReportMapping> lstLoadInterfaceReportMapping = new List<LoadInterfaceReportMapping>();
            foreach (var switchLegController in this.SwitchLegControllerModelViewCollection.Where(swlc => !swlc.IsDRPModuleCCOAssignment))
            {
                LoadInterfaceReportMapping objLoadInterfaceReportMapping = new LoadInterfaceReportMapping();
                objLoadInterfaceReportMapping.slotNumber = slotNumber;
                // Both names start empty, so a controller with no switch leg still gets a row and
                // keeps its slot.
                objLoadInterfaceReportMapping.LoadName = string.Empty;
                objLoadInterfaceReportMapping.InterfaceName = string.Empty;
                if (switchLegController.AssignedSwitchLeg != null)
                {
                    objLoadInterfaceReportMapping.LoadName = switchLegController.AssignedSwitchLeg.FullPathWithoutAreaWithAngleSeparator;
                    if (switchLegController.PowerBoosterModelInfo != null)
                    {
                        string interfaceName = switchLegController.PowerBoosterModelInfo.BelridorModelNumberBase;
                        // A quantity above 1 is appended; quantity 3 turns the base model number
                        // into "<base> X 3", while quantity 1 or less leaves the bare number.
                        if (switchLegController.AssignedSwitchLeg.InterfaceQuantity > 1)
                        {
                            interfaceName = interfaceName + " X " + switchLegController.AssignedSwitchLeg.InterfaceQuantity.ToString();
                        }
                        objLoadInterfaceReportMapping.InterfaceName = interfaceName;
                    }
                }
                lstLoadInterfaceReportMapping.Add(objLoadInterfaceReportMapping);
                slotNumber++;
            }
            return lstLoadInterfaceReportMapping;
        }

        private List<string> CreateCCOLoadInterfaceReportMapping()
        {
            // Lists only CCO-assigned controllers, in collection order, with an empty name where
            // no switch leg is assigned so that positions stay aligned.
            List<string> lstLoadName = new List<string>();
            foreach (var switchLegController in this.SwitchLegControllerModelViewCollection)
            {
                string loadName = string.Empty;
               
                if (switchLegController.IsDRPModuleCCOAssignment)
                {
                    if (switchLegController.AssignedSwitchLeg != null)
                    {
                        loadName = switchLegController.AssignedSwitchLeg.FullPathWithoutAreaWithAngleSeparator;
                    }
                    lstLoadName.Add(loadName);
                }
            }
            return lstLoadName;
        }


        private List<string> CreateCCISensorReportMapping()
        {
            List<string> lstCCISensorName = new List<string>();
            foreach (var sensor in this.SensorConnectionModelViewCollection)
            {
                string ccisensorName = string.Empty;
                // Gives one entry per sensor connection: only the first attached sensor's path is
                // used, and a connection with no sensors gives an empty string.
                if (sensor.SensorModelViewCollection.Count > 0)
                {
                    ccisensorName = sensor.SensorModelViewCollection[0].FullPathWithoutAreaWithAngleSeparator;
                }
                lstCCISensorName.Add(ccisensorName);
            }
            return lstCCISensorName;
        }
        #endregion



        /// <summary>
        /// This method will give display name of Device which will visible on gadget 
        /// </summary>
        private string GetDisplayName(bool includeDeviceColorInDeviceModelNumber)
        {
            // The color flag picks BelridorModelNumber over ModelNumber, and the chosen number is
            // the last argument of every display message.
            string modelNumber = includeDeviceColorInDeviceModelNumber ? BelridorModelNumber : ModelNumber;

            // When the group holds several devices, a device without a shown name is told apart by
            // its Index; a lone device needs neither.
            if (DeviceGroupModelView.DeviceModelViewCollection.Count > 1)
            {
                // When the name is shown, both branches use the same message, so the size of the
                // group matters only for devices without a shown name.
                if (DisplayNameIncludesDeviceName(DeviceClassType, Name))
                {
                    return ProjectModelView.GetI18NString((I18NStringKey)deviceLocationDisplayNameMessageWithDevice,
                            this.AreaModelView.Name, DeviceGroupModelView.Name, Name, modelNumber);
                }
                else
                {
                    return ProjectModelView.GetI18NString((I18NStringKey)deviceLocationDisplayNameWithDeviceIndexMessage,
                           this.AreaModelView.Name, DeviceGroupModelView.Name, Index, modelNumber);
                }

            }
            else
            {
                if (DisplayNameIncludesDeviceName(DeviceClassType, Name))
                {
                    return ProjectModelView.GetI18NString((I18NStringKey)deviceLocationDisplayNameMessageWithDevice, this.AreaModelView.Name, DeviceGroupModelView.Name, Name, modelNumber);
                }
                else
                {
                    return ProjectModelView.GetI18NString((I18NStringKey)deviceLocationDisplayNameMessage, this.AreaModelView.Name, DeviceGroupModelView.Name, modelNumber);
                }
            }
        }

        public static bool DisplayNameIncludesDeviceName(DeviceClass deviceClass, string name)
        {
            // True only for the keypad and processor classes tested here, and only when name is
            // non-empty; an empty name always falls back to the index message or the plain
            // message.
            return (deviceClass.IsRadioRA2WallTableTopOrHybridKeypad() || deviceClass.IsPICOKeypad() || deviceClass.IsHWQSProcessor())
                && !string.IsNullOrEmpty(name);
        }

        private static bool IsDeviceValidForBlockNumbers(DeviceModelViewBase device)
        {
            // The whole condition is compared with false, so the result is true when the device
            // has an RPM or DPM kit appearance inside a modular panel, or is a modular interface
            // or coupler. Short-circuit evaluation means the enclosure cast runs only when
            // ModelAppearance is non-null.
            return ((device.ModelAppearance == null || 
                    (!((EnclosureModelView)device.ParentModelView).IsModularPanel) || 
                    (!(device.ModelAppearance is ModelAppearanceType.RPMKits) && 
                    !(device.ModelAppearance is ModelAppearanceType.DPMKits)))
                    &&
                    (device.ModelInfo.EnclosureDeviceInfo.DeviceType != InfoObjects.ModelInfo.DeviceType.ModularInterface
                    && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.Coupler)) == false;
        }

        private void LoadIRKeypadButtonModelViewCollection()
        {
            // The IR button list is rebuilt on every call from the buttons that carry IRCodeInfo,
            // replacing any earlier list.
            irKeypadButtonModelViewCollection = KeypadButtonModelViewCollection.Where(button => button.IRCodeInfo != null).ToList();

            // Enabled flags are set only on HWI keypads with at least one IR button; on other
            // keypads each button's IsIREnabled is left as it was.
            if (irKeypadButtonModelViewCollection.Count > 0 && ModelInfo.IsHWIKeypad())
            {
                // Worked out once for the whole keypad and passed to each check, because the
                // raise/lower rule depends on the keypad rather than on a single button.
                bool isKeypadHaveRaiseLowerButton = KeypadButtonModelViewCollection.Any(button => button.IsSeeTouchRaiseLowerButton);
                foreach (var irKeypadButton in irKeypadButtonModelViewCollection)
                {
                    // A true result turns IR off, and every other IR button is turned on
                    // explicitly, so on HWI keypads no earlier setting carries over.
                    if (CanDisableIRButton(irKeypadButton, isKeypadHaveRaiseLowerButton))
                    {
                        irKeypadButton.IsIREnabled = false;
                    }
                    else
                    {
                        irKeypadButton.IsIREnabled = true;
                    }
                }
            }
        }

        private bool CanDisableIRButton(KeypadButtonModelView irKeypadButton, bool isKeypadHaveRaiseLowerButton)
        {
            // Stays false for keypads that are not HWI.
            bool canAllowIR = false;
            if (ModelInfo.IsHWIKeypad())
            {
                // True in two cases: the keypad has a raise/lower button and this button is the
                // HWI lower or raise IR component; or this component number is below the lower IR
                // component and some button's component number equals this one minus
                // ComponentNumberOffsetForHWIIRButton, with the subtraction done on long values.
                canAllowIR = (isKeypadHaveRaiseLowerButton && ((irKeypadButton.ButtonComponentNumber == KeypadButtonModelView.HWILowerIRButtonComponentNumber) || (irKeypadButton.ButtonComponentNumber == KeypadButtonModelView.HWIRaiseIRButtonComponentNumber)))
                                    || ((irKeypadButton.ButtonComponentNumber < KeypadButtonModelView.HWILowerIRButtonComponentNumber) && KeypadButtonModelViewCollection.Any(keypadButton => ((long)keypadButton.ButtonComponentNumber == ((long)irKeypadButton.ButtonComponentNumber - KeypadButtonModelView.ComponentNumberOffsetForHWIIRButton))));
            }

            return canAllowIR;
        }
    }
}
