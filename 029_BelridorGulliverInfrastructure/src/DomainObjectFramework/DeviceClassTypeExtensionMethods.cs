/*
 * Sorts DeviceClass enum values into named groups, so callers ask one question instead of
 * repeating lists of product, region and link variants. Each test checks membership in a fixed
 * list. Many tests are built from smaller ones, such as the Janus, Phoenix, inline and keypad
 * checks, so adding a value to a base list widens every test that calls it. Two members go beyond
 * enum logic: PStore engraving reads a feature flag on every call, and the display value reads a
 * model number from the database and joins it with a product name taken from bits 16 to 23 of the
 * enum value. No state is kept between calls.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using static Belridor.Gulliver.FeatureFlagServiceProvider.FeatureFlagTypeExtentionMethods;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// Holds only static extension methods with no fields. Every method takes the DeviceClass by
    /// value and returns a fresh result, so the calls have no required order.
    /// </summary>
    public static class DeviceClassTypeExtensionMethods
    {
        /// <summary>
        /// This extension method is used to get the i18N string for the processor type.
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static I18NStringKey GetStringKeyForProcessor(this DeviceClass deviceClass)
        {
            // The wired Phoenix key is the default. Any class that fails the wireless test gets
            // this key, including classes that are not processors at all, and no error is raised.
            I18NStringKey resultKey = I18NStringKey.MLTK_ProjectMgmt_Update_Assigned_Inventory_Device_Class_Quantum_PhoenixProcessor_ID;
            // IsWirelessPhoenixProcessor accepts the Pegasus-link HWQS, MDU and Quantum values,
            // both RA3 values, every residential and commercial Janus variant and every MyRoom XC
            // variant, so all of these switch to the wireless key.
            if (deviceClass.IsWirelessPhoenixProcessor())
            {
                resultKey = I18NStringKey.MLTK_ProjectMgmt_Update_Assigned_Inventory_Device_Class_QuantumPhoenixWirelessProcessor_ID;
            }
            return resultKey;
        }

        #region Used for Device-Type Classification

        /// <summary>
        /// Matches the six HWQS, GCU and MDU link processor values by equality. The Phoenix HWQS
        /// and MDU values tested further down are different enum members and are not included here.
        /// </summary>
        public static bool IsHWQSProcessor(this DeviceClass deviceClass)
        {
            return (
                deviceClass == DeviceClass.HWQS1_LinkProcessor ||
                deviceClass == DeviceClass.HWQS2_LinkProcessor ||
                deviceClass == DeviceClass.GCU1_LinkProcessor ||
                deviceClass == DeviceClass.GCU2_LinkProcessor ||
                deviceClass == DeviceClass.MDU1_LinkProcessor ||
                deviceClass == DeviceClass.MDU2_LinkProcessor);
        }

        /// <summary>
        /// Returns whether the device type is HWQS Phoenix or RA3 Processtor EK050
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsHWQSPhoenixOrRA3Processor(this DeviceClass deviceClassType)
        {
            // Residential Janus classes also pass, because IsHWQSPhoenixWirelessProcessor includes
            // IsJanusProcessorResidential. Commercial and MyRoom XC Janus classes return false
            // unless they are RA3.
            return (IsHWQSPhoenixWiredProcessor(deviceClassType) || IsHWQSPhoenixWirelessProcessor(deviceClassType) || IsRA3Processor(deviceClassType));

        }

        /// <summary>
        /// Returns whether the device type is HWQS Phoenix wired processor - 1link, 2link MDU - 1link, 2link
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsHWQSPhoenixWiredProcessor(this DeviceClass deviceClassType)
        {
            // Only the four 1-link and 2-link HWQS and MDU values. The Pegasus-link variants are
            // handled by the wireless check, so the wired and wireless sets do not overlap.
            return (deviceClassType == DeviceClass.HWQS_1Link_PhoenixProcessor ||
                 deviceClassType == DeviceClass.HWQS_2Link_PhoenixProcessor ||
                 deviceClassType == DeviceClass.MDU_1Link_PhoenixProcessor ||
                 deviceClassType == DeviceClass.MDU_2Link_PhoenixProcessor);
        }

        /// <summary>
        /// checks whether device type is HWQS wireless phoenix processor
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsHWQSPhoenixWirelessProcessor(this DeviceClass deviceClassType)
        {
            // Besides the three Pegasus-link values, every residential Janus variant counts as an
            // HWQS wireless processor through the nested call. Extending the residential list
            // therefore also widens this test, IsHWQSPhoenixOrRA3Processor and
            // IsWirelessPhoenixProcessor.
            return (deviceClassType == DeviceClass.MDU_PegasusLink_PhoenixProcessor ||
                    deviceClassType == DeviceClass.HWQS_PegasusLink_PhoenixProcessor ||
                    deviceClassType == DeviceClass.HWQS_PegasusLink_PhoenixProcessor_UK_EU ||
                    IsJanusProcessorResidential(deviceClassType));
        }
        /// <summary>
        /// checks whether device type is RA3 processor EK050 (US,DAU) or EK050-E(EU,UK)
        /// Unified RA3 Back Box devices can be integrated in EK050 or EK050-E processors
        /// Which means that the Unified RA3 devices can supported in both US and EU region
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsRA3Processor(this DeviceClass deviceClassType)
        {
            // Exactly two values, one for each region pair named in the summary. IsJanusProcessor,
            // IsHWQSPhoenixOrRA3Processor and IsWirelessPhoenixProcessor all include this list.
            return (deviceClassType == DeviceClass.JanusProcessorRA3 || deviceClassType == DeviceClass.JanusProcessorRA3_UK);
        }
        /// <summary>
        /// checks whether device type is JanusProcessor 
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsJanusProcessor(this DeviceClass deviceClassType)
        {
            // Union of four disjoint lists: RA3, commercial, residential and MyRoom XC, twenty-two
            // values in all. A new Janus region variant must go into the matching sub-list to be
            // seen here and in IsWirelessPhoenixProcessor.
            return (IsRA3Processor(deviceClassType) || IsJanusProcessorCommercial(deviceClassType) || IsJanusProcessorResidential(deviceClassType) || IsJanusProcessorMyRoomXC(deviceClassType));
        }
        /// <summary>
        /// checks whether device type is Janus Processor Commercial and device variant .
        ///  for commercial, US variant represents both Canada and Mexico
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsJanusProcessorCommercial(this DeviceClass deviceClassType)
        {
            // Five region variants matched by equality. IsQuantumPhoneixWirelessProcessor reuses
            // this list, so commercial Janus processors also count as Quantum wireless Phoenix
            // processors and take the wireless string key.
            return (deviceClassType == DeviceClass.JanusProcessorCommercial || 
                deviceClassType == DeviceClass.JanusProcessorCommercial_UK_EU || 
                deviceClassType == DeviceClass.JanusProcessorCommercialIndia|| deviceClassType == DeviceClass.JanusProcessorCommercial_SG
                || deviceClassType == DeviceClass.JanusProcessorCommercial_Asia);
        }
        /// <summary>
        /// checks whether device type is Janus Processor MyRoom XC and device variant .
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsJanusProcessorMyRoomXC(this DeviceClass deviceClassType)
        {
            // Uses the same five region suffixes as the commercial and residential lists.
            // IsMyRoomPhoenixProcessor and IsWirelessPhoenixProcessor write these five values out
            // again instead of calling this method, so a new MyRoom XC variant must be added in
            // all three places to keep them in step.
            return (deviceClassType == DeviceClass.JanusProcessorMyRoomXC_US ||
                deviceClassType == DeviceClass.JanusProcessorMyRoomXC_UK_EU ||
                deviceClassType == DeviceClass.JanusProcessorMyRoomXC_IN ||
                deviceClassType == DeviceClass.JanusProcessorMyRoomXC_SG || deviceClassType == DeviceClass.JanusProcessorMyRoomXC_Asia);
        }
        /// <summary>
        /// checks whether device type is Janus Processor commercial or MYRX  
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsJanusProcessorCommercialOrMyRoomXC(this DeviceClass deviceClassType)
        {
            // Combines two disjoint five-value lists, so it is true for ten values. RA3 and
            // residential Janus values return false.
            return IsJanusProcessorCommercial(deviceClassType) || IsJanusProcessorMyRoomXC(deviceClassType);        
        }
        /// <summary>
        /// checks whether device type is Janus Processor Residential and device variant .
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsJanusProcessorResidential(this DeviceClass deviceClassType)
        {
            // Five region variants. IsHWQSPhoenixWirelessProcessor reuses this list, which makes
            // residential Janus processors count as HWQS wireless Phoenix processors as well.
            return (deviceClassType == DeviceClass.JanusProcessorResidential || deviceClassType == DeviceClass.JanusProcessorResidential_UK_EU || deviceClassType == DeviceClass.JanusProcessorResidential_IN
                || deviceClassType == DeviceClass.JanusProcessorResidential_SG || deviceClassType == DeviceClass.JanusProcessorResidential_Asia);
        }

        /// <summary>
        /// checks whether device type is Quantum phoenix processor
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsQuantumPhoneixProcessor(this DeviceClass deviceClassType)
        {
            // The wired and wireless halves share no values. The result is true for four wired
            // Quantum values, two Pegasus-link values and the five commercial Janus variants.
            return (IsQuantumPhoneixWiredProcessor(deviceClassType) || IsQuantumPhoneixWirelessProcessor(deviceClassType));
        }

        /// <summary>
        /// checks whether device type is Quantum phoenix wired processor
        /// 1L1E or 1L2E or 2L1E or 2L2E
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsQuantumPhoneixWiredProcessor(this DeviceClass deviceClassType)
        {
            // Four values, matching the combinations named in the summary. IsPhoenixWiredProcessor
            // and IsWiredPhoenixProcessor both include this list.
            return (deviceClassType == DeviceClass.Quantum_1L1E_PhoenixProcessor ||
                deviceClassType == DeviceClass.Quantum_1L2E_PhoenixProcessor ||
                deviceClassType == DeviceClass.Quantum_2L1E_PhoenixProcessor ||
                deviceClassType == DeviceClass.Quantum_2L2E_PhoenixProcessor);
        }

        /// <summary>
        /// checks whether device type is Quantum Phoenix Wireless Processor
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsQuantumPhoneixWirelessProcessor(this DeviceClass deviceClassType)
        {
            // Includes the commercial Janus list, so those processors answer true here as well as
            // in IsJanusProcessorCommercial.
            return (deviceClassType == DeviceClass.Quantum_PegasusLink_PhoenixProcessor || IsJanusProcessorCommercial(deviceClassType) || deviceClassType == DeviceClass.Quantum_PegasusLink_PhoenixProcessor_ETSI);
        }

        /// <summary>
        /// checks whether device type is MyRoom Phoenix processor
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsMyRoomPhoenixProcessor(this DeviceClass deviceClassType)
        {
            // True for the two MyRoom link processors, the hotel integration appliance and the
            // five MyRoom XC region values. The XC values are written inline and must match the
            // list in IsJanusProcessorMyRoomXC.
            return (IsMyRoomPhoenixWiredProcessorWithLinks(deviceClassType) || deviceClassType == DeviceClass.MyRoom_Hotel_Integration_Appliance || deviceClassType == DeviceClass.JanusProcessorMyRoomXC_US
                || deviceClassType == DeviceClass.JanusProcessorMyRoomXC_UK_EU || deviceClassType == DeviceClass.JanusProcessorMyRoomXC_IN || deviceClassType == DeviceClass.JanusProcessorMyRoomXC_SG
                || deviceClassType == DeviceClass.JanusProcessorMyRoomXC_Asia);
        }

        /// <summary>
        /// checks whether device type is different MyRoom Phoenix wired processor having slots for links
        /// Pegasus Link and Mesh slots are excluded from this method
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsMyRoomPhoenixWiredProcessorWithLinks(this DeviceClass deviceClassType)
        {
            // Only the 1-link and 2-link MyRoom values. This list feeds both
            // IsMyRoomPhoenixProcessor and IsPhoenixWiredProcessor, so a change here affects both.
            return (deviceClassType == DeviceClass.MyRoom_1Link_PhoenixProcessor || deviceClassType == DeviceClass.MyRoom_2Link_PhoenixProcessor);
        }

        /// <summary>
        /// checks whether device type is either HWQS Phoenix or Quantum Phoenix processor
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsPhoenixWiredProcessor(this DeviceClass deviceClassType)
        {
            // Differs from IsWiredPhoenixProcessor below only by the two MyRoom link processors.
            // For example, MyRoom_1Link_PhoenixProcessor returns true here and false there, so
            // choose the method whose set fits the feature being gated.
            return (IsHWQSPhoenixWiredProcessor(deviceClassType) || IsQuantumPhoneixWiredProcessor(deviceClassType) || IsMyRoomPhoenixWiredProcessorWithLinks(deviceClassType));
        }

        /// <summary>
        /// checks whether device type is Wired Phoenix processor(HWQS,MDU,Quantum)
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsWiredPhoenixProcessor(this DeviceClass deviceClassType)
        {
            // Covers only the HWQS/MDU and Quantum wired lists, eight values, with the MyRoom link
            // processors left out.
            return (IsHWQSPhoenixWiredProcessor(deviceClassType) || IsQuantumPhoneixWiredProcessor(deviceClassType));
        }
        /// <summary>
        /// checks whether device type is either HWQS,MDU,Janus or Quantum,Myroom wireless phoenix  processor.
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsWirelessPhoenixProcessor(this DeviceClass deviceClassType)
        {
            // Combines HWQS wireless (which includes residential Janus), Quantum wireless (which
            // includes commercial Janus), RA3 and the five MyRoom XC values written inline. Every
            // class accepted by IsJanusProcessor is therefore accepted here too.
            return (IsHWQSPhoenixWirelessProcessor(deviceClassType) || IsQuantumPhoneixWirelessProcessor(deviceClassType) || IsRA3Processor(deviceClassType) || deviceClassType == DeviceClass.JanusProcessorMyRoomXC_US
                || deviceClassType == DeviceClass.JanusProcessorMyRoomXC_UK_EU|| deviceClassType == DeviceClass.JanusProcessorMyRoomXC_IN || deviceClassType == DeviceClass.JanusProcessorMyRoomXC_SG || deviceClassType == DeviceClass.JanusProcessorMyRoomXC_Asia);
        }

        /// <summary>
        /// Temporary workaround. Introduced in R211. Long term solution would be proper DB normalization.
        /// Should not be used in other scenarios. e.g. Command Set regeneration.
        /// Returns is devices are in the Dart family.
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsDartDevice(this DeviceClass deviceClass)
        {
            // Five values: the four Darter classes plus SunnataFanControl, which is grouped with
            // them despite its different name.
            return deviceClass == DeviceClass.DarterDimmer ||
                deviceClass == DeviceClass.DarterKeypad ||
                deviceClass == DeviceClass.DarterSwitch ||
                deviceClass == DeviceClass.DarterHybridKeypad ||
                deviceClass == DeviceClass.SunnataFanControl ;
        }

        /// <summary>
        /// Checks if the Standard Personalization is supported or not for a given DeviceClass.
        /// </summary>
        /// <param name="deviceClass">instance of DeviceClass</param>
        /// <returns>true or false</returns>
        public static bool IsStandardPersonalizationSupported(this DeviceClass deviceClass)
        {
            // Pure delegation, so standard personalization always follows PStore engraving,
            // including the feature flag check.
            return IsPStoreEngravingSupported(deviceClass);
        }

        /// <summary>
        /// Checks if the PStore Engraving is supported or not for a given DeviceClass.
        /// </summary>
        /// <param name="deviceClass">instance of DeviceClass</param>
        /// <returns>true or false</returns>
        public static bool IsPStoreEngravingSupported(this DeviceClass deviceClass)
        {
            // The feature flag is read on every call and is tested first. While
            // SupportPStoreEngravingDeprecation is enabled, this returns false for every class. Once it is
            // disabled, only the two Darter and three Vierti keypad or switch values return true.
            // The result can change while the program runs, so it should not be cached per class.
            return (!FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.SupportPStoreEngravingDeprecation) &&
                    (deviceClass == DeviceClass.DarterKeypad || deviceClass == DeviceClass.DarterHybridKeypad ||
                    deviceClass == DeviceClass.ViertiHybridKeypad || deviceClass == DeviceClass.ViertiKeypad || deviceClass == DeviceClass.ViertiHybridSwitch));
        }

        /// <summary>
        /// Checks if the InLine Fan control : INT765M/INT765MF/ INT1000F/INT1000FMF 
        /// </summary>
        /// <param name="deviceClassType">instance of DeviceClass</param>
        /// <returns>true or false</returns>
        public static bool IsInlineFanControlDevice(this DeviceClass deviceClass)
        {
            // True only for the two inline fan control values. IsInlineDevice builds on this
            // method.
            return (deviceClass == DeviceClass.InlineFanControl ||
                    deviceClass == DeviceClass.InlineFanControlRA3Models)
                    ? true : false;
        }

        /// <summary>
        /// checks whether device type is GrafikT device
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsGrafikTDevice(this DeviceClass deviceClass)
        {
            // Nine values across HWQS, RadioRA2 and standalone GrafikT dimmers, sliders and
            // switches, plus the HWQS GrafikT hybrid keypad. IsGrafikTDimmer is a two-value subset
            // of this list.
            return (deviceClass == DeviceClass.HWQSGrafikTDimmer ||
                deviceClass == DeviceClass.HWQSGrafikTELVDimmer ||
                deviceClass == DeviceClass.HWQSGrafikTSlider ||
                deviceClass == DeviceClass.HWQSGrafikTSwitch ||
                deviceClass == DeviceClass.GrafikTSlider ||
                deviceClass == DeviceClass.RadioRA2GrafikTDimmer ||
                deviceClass == DeviceClass.RadioRA2GrafikTPhaseSelectableDimmer ||
                deviceClass == DeviceClass.RadioRA2GrafikTSwitch ||
                deviceClass == DeviceClass.HWQSGrafikTHybridKeypad);
        }

        /// <summary>
        /// checks whether device type is HWQS GrafikT dimmer device.
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsGrafikTDimmer(this DeviceClass deviceClass)
        {
            // HWQS dimmers only. The two RadioRA2 GrafikT dimmers return false here, although
            // IsGrafikTDevice accepts them.
            return (deviceClass == DeviceClass.HWQSGrafikTDimmer || deviceClass == DeviceClass.HWQSGrafikTELVDimmer);
        }

        /// <summary>
        /// check whether device type is ESN.
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsDeviceClassForESN(this DeviceClass deviceClass)
        {
            // Thirteen ESN values spanning DFC, QSN DIN, T-series and universal DALI classes.
            // HWQS_UniversalEsnDali_Domestic is not listed here, although IsDeviceClassForDali and
            // IsUniversalEsnDali accept it.
            return (deviceClass == DeviceClass.DfcEcoSystem || deviceClass == DeviceClass.DfcEcoSystemNonUS || deviceClass == DeviceClass.HWQSDfcDali ||
                deviceClass == DeviceClass.DfcHWQSEcoSystemNonUS || deviceClass == DeviceClass.DfcHWQSDigital ||
                deviceClass == DeviceClass.QsnDinEcoSystemEsn || deviceClass == DeviceClass.DfcDali || deviceClass == DeviceClass.DfcDaliUS || deviceClass == DeviceClass.InternationalUniversalEsnDali_Comm
                || deviceClass == DeviceClass.DomesticUniversalEsnDali_Comm || deviceClass == DeviceClass.ESN_T_Series || deviceClass == DeviceClass.UniversalEsnDali_Resi || deviceClass == DeviceClass.UniversalEsnDali_Hosp);
        }

        /// <summary>
        /// A same feed value must be selected for all load settings whose load type is switched
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsSameFeedRequired(this DeviceClass deviceClass)
        {
            // Thirteen adaptive, motor, DIN and hospitality values. DfcAdaptive5A,
            // DfcAdaptive5A100, QsnDinEsn8A and QsnDinEsn5A are also the four classes for which
            // IsEmptyFeedAllowed returns false.
            return (deviceClass == DeviceClass.DfcAdaptiveNonUS ||
                deviceClass == DeviceClass.DfcHWQSAdaptiveNonUS || deviceClass == DeviceClass.DfcAdaptive1A || deviceClass == DeviceClass.DfcAdaptive5A || deviceClass == DeviceClass.DfcAdaptive5A100 || deviceClass == DeviceClass.DfcHospitalityAdaptive || deviceClass == DeviceClass.DfcMotorNonUS || deviceClass == DeviceClass.DfcHWQSMotorNonUS || deviceClass == DeviceClass.DRPMAdaptive10A || deviceClass == DeviceClass.DfcHWQSMotorUS || deviceClass == DeviceClass.QsnDinEsn8A || deviceClass == DeviceClass.QsnDinEsn5A || deviceClass == DeviceClass.DfcHospitalitySwitch);
        }
        /// <summary>
        /// check whether devices is MultiFeed device.
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsMultiFeedDevice(this DeviceClass deviceClass)
        {
            // Five QSN values, none of which appear in the same-feed list above, so no class is
            // both multi-feed and same-feed under these two methods.
            return (deviceClass == DeviceClass.QSNZeroToTenVoltAthena || deviceClass == DeviceClass.QSNSwitchingAthena || deviceClass == DeviceClass.QSNZeroToTenVoltResi || deviceClass == DeviceClass.QSNAthenaSwitchingPWM || deviceClass == DeviceClass.QSNResiSwitchingPWM);
        }

        /// <summary>
        /// Method to check if empty feed allowed for specific device class.
        /// </summary>
        /// <param name="deviceClass">Device Class Type</param>
        /// <returns>true if Empty feed allowed for device, else false</returns>
        public static bool IsEmptyFeedAllowed(this DeviceClass deviceClass)
        {
            // A negated list: only the four listed classes return false. Every other value returns
            // true, including classes that have no feeds and values not defined in the enum.
            return !(deviceClass == DeviceClass.DfcAdaptive5A
                    || deviceClass == DeviceClass.DfcAdaptive5A100
                    || deviceClass == DeviceClass.QsnDinEsn8A
                    || deviceClass == DeviceClass.QsnDinEsn5A);
        }

        /// <summary>
        /// Nine DALI values, including HWQS_UniversalEsnDali_Domestic. The QS GrafikEye DALI and
        /// wallbox DALI values that IsDeviceClassForCSDDali accepts are not in this list.
        /// </summary>
        public static bool IsDeviceClassForDali(this DeviceClass deviceClass)
        {
            return (deviceClass == DeviceClass.HWQSDfcDali || deviceClass == DeviceClass.DfcDali || deviceClass == DeviceClass.DfcDaliUS || deviceClass == DeviceClass.ESN_T_Series
                || deviceClass == DeviceClass.UniversalEsnDali_Resi || deviceClass == DeviceClass.InternationalUniversalEsnDali_Comm || deviceClass == DeviceClass.DomesticUniversalEsnDali_Comm
                || deviceClass == DeviceClass.UniversalEsnDali_Hosp || deviceClass == DeviceClass.HWQS_UniversalEsnDali_Domestic);
        }

        /// <summary>
        /// Four wallbox power module variants. The DALI one is also accepted by
        /// IsDeviceClassForCSDDali.
        /// </summary>
        public static bool IsDeviceClassForWallboxPowerModule(this DeviceClass deviceClass)
        {
            return (deviceClass == DeviceClass.WallboxPowerModule ||
                deviceClass == DeviceClass.HWIWallboxPowerModule ||
                deviceClass == DeviceClass.WallboxPowerModuleEco ||
                deviceClass == DeviceClass.WallboxPowerModuleDali);
        }

        /// <summary>
        /// Uses a switch on the enum value. The result starts false, and only the seven cases below
        /// set it to true.
        /// </summary>
        public static bool IsDeviceClassForAdaptive(this DeviceClass deviceClass)
        {
            // Any value that matches no case, including undefined enum values, falls through and
            // keeps this false.
            bool result = false;
            switch (deviceClass)
            {
                // DfcAdaptive5A and DfcAdaptive5A100 also appear in the same-feed, no-empty-feed,
                // enclosure and output-option lists, so a change to them usually affects several
                // tests.
                case DeviceClass.DfcAdaptiveNonUS:
                case DeviceClass.DfcAdaptive5A:
                case DeviceClass.DfcHWQSAdaptiveNonUS:
                case DeviceClass.DfcHospitalityAdaptive:
                case DeviceClass.DfcAdaptive1A:
                case DeviceClass.DRPMAdaptive10A:
                case DeviceClass.DfcAdaptive5A100:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Plain QSM plus four doorbell QSM variants that differ by radio band in their names.
        /// </summary>
        public static bool IsDeviceClassForQSM(this DeviceClass deviceClass)
        {
            return (deviceClass == DeviceClass.QSM
                || deviceClass == DeviceClass.DoorbellQSM434MHz
                || deviceClass == DeviceClass.DoorbellQSM865MHz
                || deviceClass == DeviceClass.DoorbellQSM868MHz
                || deviceClass == DeviceClass.DoorbellQSM868MHzLimited);
        }

        /// <summary>
        /// Three QS shade types matched by equality.
        /// </summary>
        public static bool IsDeviceClassForQSShade(this DeviceClass deviceClass)
        {
            return (deviceClass == DeviceClass.QSWiredShade
                || deviceClass == DeviceClass.QSVenetianBlind
                || deviceClass == DeviceClass.QSSoftSheerShade);
        }

        public static bool IsSceneSaveSupported(this DeviceClass deviceClassType)
        {
            // Defaults to false. The fourteen cases below are the only true results: RadioRA2
            // keypads, Pico and line-powered Pico variants, the shade keypad, the RadioRA2 VCRX
            // and the three QS GrafikEye values.
            bool result = false;
            switch (deviceClassType)
            {
                case DeviceClass.RadioRA2WallKeypad:
                case DeviceClass.RadioRA2TableTopKeypad:
                case DeviceClass.PICOseeTouchKeypad:
                case DeviceClass.RadioRA2HybridKeypad:
                case DeviceClass.Shade4ButtonKeypad:
                case DeviceClass.RadioRA2GrafikTHybridKeypad:
                case DeviceClass.PICOFirecrestKeypad:
                case DeviceClass.QSGrafikEye:
                case DeviceClass.QSGrafikEyeEco:
                case DeviceClass.QSGrafikEyeDali:
                case DeviceClass.RadioRA2VCRX:
                case DeviceClass.LinePoweredPico2B:
                case DeviceClass.LinePoweredPico2BRL:
                case DeviceClass.LinePoweredPico3BRL:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Eight RadioRA2 dimmer values. All of them are also in
        /// IsFadeLevelAndProtectedPresetSupported.
        /// </summary>
        public static bool IsDelayedLongFadeToOffSupported(this DeviceClass deviceClassType)
        {
            // Defaults to false, so any class outside the cases below, such as the RadioRA2 wall
            // ELV dimmer, is not supported.
            bool result = false;
            switch (deviceClassType)
            {
                case DeviceClass.RadioRA2WallDimmer:
                case DeviceClass.RadioRA2TableTopDimmer:
                case DeviceClass.RadioRA2FluorescentWallDimmer:
                case DeviceClass.RadioRA2PlugInCordDimmer:
                case DeviceClass.RadioRA2WallPhaseAdaptiveDimmer:
                case DeviceClass.RadioRA2WallLEDDimmer:
                case DeviceClass.RadioRA2GrafikTDimmer:
                case DeviceClass.RadioRA2GrafikTPhaseSelectableDimmer:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Its list contains the eight delayed-fade dimmers plus the two RadioRA2 hybrid keypads,
        /// the RadioRA2 wall ELV dimmer and the RF 0-10 module.
        /// </summary>
        public static bool IsFadeLevelAndProtectedPresetSupported(this DeviceClass deviceClassType)
        {
            // Defaults to false. Only the twelve cases below set it.
            bool result = false;
            switch (deviceClassType)
            {
                case DeviceClass.RadioRA2HybridKeypad:
                case DeviceClass.RadioRA2GrafikTHybridKeypad:
                case DeviceClass.RadioRA2WallDimmer:
                case DeviceClass.RadioRA2WallELVDimmer:
                case DeviceClass.RadioRA2TableTopDimmer:
                case DeviceClass.RadioRA2FluorescentWallDimmer:
                case DeviceClass.RadioRA2PlugInCordDimmer:
                case DeviceClass.RadioRA2WallPhaseAdaptiveDimmer:
                case DeviceClass.RadioRA2WallLEDDimmer:
                case DeviceClass.RadioRA2GrafikTDimmer:
                case DeviceClass.RadioRA2GrafikTPhaseSelectableDimmer:
                case DeviceClass.RFZeroToTenModule:
                    result = true;
                    break;
            }
            return result;
        }
        /// <summary>
        /// checks if its pico keypad
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsPICOKeypad(this DeviceClass deviceClassType)
        {
            // Five Pico values. IsOneWayDevice and IsDeviceClassSupportedForPICO both include this
            // set.
            bool result = false;
            switch (deviceClassType)
            {
                case DeviceClass.PICOseeTouchKeypad:
                case DeviceClass.PICOFirecrestKeypad:
                case DeviceClass.LinePoweredPico2B:
                case DeviceClass.LinePoweredPico2BRL:
                case DeviceClass.LinePoweredPico3BRL:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// check if the device class type is supported for PICO or not
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsDeviceClassSupportedForPICO(this DeviceClass deviceClassType)
        {
            // The same five values as IsPICOKeypad plus Shade4ButtonKeypad. A shade keypad
            // therefore gets Pico support without being reported as a Pico keypad.
            bool result = false;
            switch (deviceClassType)
            {
                case DeviceClass.PICOseeTouchKeypad:
                case DeviceClass.Shade4ButtonKeypad:
                case DeviceClass.PICOFirecrestKeypad:
                case DeviceClass.LinePoweredPico2B:
                case DeviceClass.LinePoweredPico2BRL:
                case DeviceClass.LinePoweredPico3BRL:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// This extension method gets the device family together with the device product stored in the DeviceClass
        /// 
        /// If the value stored in the device-class type does not belong to any enum,
        /// then it is still possible to find the device family
        /// 
        /// Device Class family (e.g. Keypad, Dimmer) and product are stored in the upper 16 bits of the device type enum
        /// </summary>
        /// <param name="deviceClassType">DeviceClass type object instance</param>
        /// <returns>device family and device product as a UInt32</returns>
        public static uint GetDeviceFamilyWithDeviceProduct(this DeviceClass deviceClassType)
        {
            // this extension method extracts bits 16-31 (starting at 0) from the enum value.
            // & 0xFFFF0000 keeps only the upper 16 bits of the 32-bit enum value
            // >> 16 shifts right by 16 bits and returns them as the lower 16 bits
            return (((uint)deviceClassType & 0xFFFF0000) >> 16);
        }

        /// <summary>
        /// Uses a switch that defaults to false. The cases are HWQS and RF dimmers, switches, fan
        /// controls, plug-in devices, relay and CCO modules, and the HWQS hybrid keypad.
        /// </summary>
        public static bool IsOneZoneCompatibleDeviceInHWQS(this DeviceClass deviceClassType)
        {
            bool result = false;
            switch (deviceClassType)
            {
                case DeviceClass.HWQSHybridKeypad:
                case DeviceClass.StanzaWallDimmer:
                case DeviceClass.StanzaWallELVDimmer:
                case DeviceClass.ViertiRFWallDimmer:
                case DeviceClass.ViertiRFWallFLDimmer:
                case DeviceClass.RaniaWallDimmer:
                case DeviceClass.HWQSNeutralOrTwoWireDimmer:
                case DeviceClass.HWQSNeutralSwitch:
                case DeviceClass.HWQSTwoWireWallSwitch:
                case DeviceClass.HWQSTabletopDimmer:
                case DeviceClass.HWQSFluorescentWallDimmer:
                case DeviceClass.HWQSPIDTriac:
                case DeviceClass.HWQSPIDSwitch:
                case DeviceClass.HWQSELVDimmer:
                case DeviceClass.HWQSWallPhaseAdaptiveDimmer:
                case DeviceClass.HWQSWiredNeutralOrTwoWireDimmer:
                case DeviceClass.HWQSWiredELVDimmer:
                case DeviceClass.HWQSWiredTwoWireWallSwitch:
                case DeviceClass.HWQSWiredFanSpeedControl:
                case DeviceClass.HWQSFanSpeedControl:
                case DeviceClass.HWQSCLDimmer:
                case DeviceClass.HWQSGrafikTDimmer:
                case DeviceClass.HWQSGrafikTSwitch:
                case DeviceClass.HWQSEuropeanPID:
                case DeviceClass.SunnataFanControl:
                case DeviceClass.PowerPackRelayModule868:
                case DeviceClass.PowerPackRelayModule434:
                case DeviceClass.RFCCOModule868:
                case DeviceClass.RFZeroToTenModule:
                case DeviceClass.RFCCOModule:
                case DeviceClass.PowerPackRelayModule434L:
                case DeviceClass.PowerPackRelayModule868L:
                case DeviceClass.PowerPackRelayModule865:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        ///  Method to check DeviceClass type is supported For Keypad(i.e. HWQSKeypad, QSKeypad or Euro Keypad).
        /// </summary>
        /// <param name="deviceClassType"> Input param DeviceClass type. </param>
        /// <returns> True if device support keypad, Else otherwise. </returns>
        public static bool IsKeypad(this DeviceClass deviceClassType)
        {
            // Declared without a value because both branches of the switch assign it before the
            // return.
            bool result;
            switch (deviceClassType)
            {
                case DeviceClass.QSKeypad:
                case DeviceClass.QSEuroKeypad:
                case DeviceClass.HWQSKeypad:
                    result = true;
                    break;
                default:
                    // Anything outside the three named keypads is passed to IsInternationalKeypad,
                    // so the two international values also count as keypads. The HWI seeTouch
                    // keypads are not checked here and return false.
                    result = IsInternationalKeypad(deviceClassType);
                    break;
            }
            return result;
        }
        /// <summary>
        /// This extension method Checks whether the device is a International Keypad or not
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsInternationalKeypad(this DeviceClass deviceClassType)
        {
            // True only for the two listed values. No other path changes this false default.
            bool result = false;
            if (deviceClassType == DeviceClass.HWQSInternationalEuroKeypad ||
                deviceClassType == DeviceClass.HWISeeTouchInternational)
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// This extension method is used to Check whether the prodcut keypad is HWI keypad or not
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsDeviceClassForHWIKeypad(this DeviceClass deviceClassType)
        {
            // Two seeTouch values. IsKeypad does not call this method, so these classes are false
            // there.
            bool result = false;
            if (deviceClassType == DeviceClass.HWISeeTouchKeypad || deviceClassType == DeviceClass.HWISeeTouchKeypadWithIR)
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Checks whether the device classNot Supports Engraving
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsEngravingNotSupportedDeviceClassTypes(this DeviceClass deviceClassType)
        {
            bool result = false;
            // True only for the homeowner keypad and the RadioRA2 VCRX. This method does not read
            // the PStore feature flag, so its answer is separate from IsPStoreEngravingSupported.
            if (deviceClassType == DeviceClass.HomeownerKeypad || deviceClassType == DeviceClass.RadioRA2VCRX)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// This Extension method gets the the Thermostat DeviceCLass from the Device DeviceClasstype enumeration
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsThermostat(this DeviceClass deviceClass)
        {
            // Three values. IsDeviceClassForPalladiomThermostat is the two-value Palladiom subset,
            // and IsCommercialPalladiomThermostat is one value of that subset.
            return (deviceClass == DeviceClass.HoneywellThermostat || deviceClass == DeviceClass.PalladiomThermostat || deviceClass == DeviceClass.HWQSPalladiomThermostat);
        }

        /// <summary>
        /// Checks whether the device is supported for local Palladiom Thermostat
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsDeviceClassForPalladiomThermostat(this DeviceClass deviceClass)
        {
            // Same as IsThermostat without the Honeywell value.
            return (deviceClass == DeviceClass.PalladiomThermostat || deviceClass == DeviceClass.HWQSPalladiomThermostat);
        }

        /// <summary>
        /// Checks whether the device is supported for local Commercial Palladiom Thermostat
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsCommercialPalladiomThermostat(this DeviceClass deviceClass)
        {
            // Only the non-HWQS Palladiom value. HWQSPalladiomThermostat returns false here.
            return (deviceClass == DeviceClass.PalladiomThermostat);
        }

        /// <summary>
        /// check if the device class type is RA2 wall, table top or hybrid keypad
        /// SG2019-1281
        /// </summary>
        /// <returns></returns>
        public static bool IsRadioRA2WallTableTopOrHybridKeypad(this DeviceClass deviceClass)
        {
            // Returns directly from the switch. The default branch makes every other value false,
            // including the GrafikT hybrid keypad.
            switch (deviceClass)
            {
                case DeviceClass.RadioRA2WallKeypad:
                case DeviceClass.RadioRA2TableTopKeypad:
                case DeviceClass.RadioRA2HybridKeypad:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// check if the device class type is Ra2 Hybrid keypad
        /// </summary>
        /// <returns></returns>
        public static bool IsRA2HybridKeypad(this DeviceClass deviceClass)
        {
            // Unlike the method above, this includes the GrafikT hybrid keypad but not the wall or
            // tabletop keypads.
            return (deviceClass == DeviceClass.RadioRA2HybridKeypad || deviceClass == DeviceClass.RadioRA2GrafikTHybridKeypad);
        }

        /// <summary>
        /// Checks whether the device type is a seeTemp keypad or not
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsSeeTempKeypad(this DeviceClass deviceClass)
        {
            // The Celsius and Fahrenheit variants only.
            return (deviceClass == DeviceClass.seeTempKeypadCelsius || deviceClass == DeviceClass.seeTempKeypadFahrenheit);
        }

        /// <summary>
        /// //Not Display settings for Thermostat devices simulate page in reports
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsTemperatureDeviceIntegrable(this DeviceClass deviceClass)
        {
            // Starts true, so unlisted classes, including undefined values, count as integrable.
            // Only the five cases below turn it off.
            bool result = true;
            switch (deviceClass)
            {
                case DeviceClass.HVACController:
                case DeviceClass.seeTempKeypadFahrenheit:
                case DeviceClass.RFTemperatureSensor:
                case DeviceClass.seeTempKeypadCelsius:
                case DeviceClass.HoneywellThermostat:
                    result = false;
                    break;
            }
            return result;
        }
        /// <summary>
        /// check if the device is DFCSwitch1A or DFCAdaptive1A or DFCHospitalitySwitch or DFCHospitalityAdaptive.
        /// This extension method will check for low cost modules
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsLowCostModule(this DeviceClass deviceClass)
        {
            // Four values. IsDfcHospitality is the subset made of the two hospitality entries.
            return (deviceClass == DeviceClass.DfcSwitch1A || deviceClass == DeviceClass.DfcAdaptive1A || deviceClass == DeviceClass.DfcHospitalitySwitch || deviceClass == DeviceClass.DfcHospitalityAdaptive);
        }

        /// <summary>
        /// Determines if default programming of local loads is supported for HWQS keypads
        /// </summary>
        /// <param name="deviceClass">The Keypad DeviceClasstype</param>
        public static bool IsDefaultProgrammingOfLocalLoadSupported(this DeviceClass deviceClass)
        {
            // Only the two HWQS hybrid keypads.
            return (deviceClass == DeviceClass.HWQSHybridKeypad || deviceClass == DeviceClass.HWQSGrafikTHybridKeypad);
        }

        /// <summary>
        /// checks whether Device is grafik 5 (QSG5)
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsDeviceClassForQSG(this DeviceClass deviceClass)
        {
            // Three GrafikEye values. The same three also appear in IsSceneSaveSupported.
            return (deviceClass == DeviceClass.QSGrafikEye || deviceClass == DeviceClass.QSGrafikEyeEco || deviceClass == DeviceClass.QSGrafikEyeDali);
        }

        /// <summary>
        /// check whether the device class type is DFC Hospitality Switch or Adaptive
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsDfcHospitality(this DeviceClass deviceClass)
        {
            // Two values, both also in IsLowCostModule.
            return (deviceClass == DeviceClass.DfcHospitalityAdaptive) || (deviceClass == DeviceClass.DfcHospitalitySwitch);
        }

        /// <summary>
        /// GetModelNumber will return the ModelNumber from the Database for the provided DeviceClass.
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        private static string GetModelNumber(this DeviceClass deviceClass)
        {
            // The empty string is returned whenever the guard fails or no row comes back.
            // GetDisplayValue treats an empty string as having no model number.
            string modelNumber = string.Empty;

            // Skips the database for values not defined in DeviceClass and for values that are
            // zero or negative when cast to int. A value made by combining bits that is not a
            // named member never reaches the query.
            if (Enum.IsDefined(typeof(DeviceClass), deviceClass) && (int)deviceClass > 0)
            {
                // Opens a model-info provider for the named stored procedure. The using block
                // disposes it after the read, whether or not a row was found.
                using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_ModelNumberByDeviceClassType", true))
                {
                    // The class is passed to the procedure as its unsigned numeric value.
                    dbProvider.Add("@DEVICECLASSTYPEID", (uint)deviceClass);
                    // Only the first row is ever read. Any further rows are ignored.
                    IBelridorDataReader reader = dbProvider.ExecuteReader();

                    if (reader.Read())
                    {
                        // The base model number column of that first row becomes the result.
                        modelNumber = reader.GetString("LUTRONMODELNUMBERBASE");
                    }
                }
            }

            return modelNumber;
        }


        /// <summary>
        /// used for db i/o module diagram
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static string GetDisplayValue(this DeviceClass deviceClass)
        {
            // This can be empty, for undefined or non-positive values or when no row is found.
            string modelNumber = GetModelNumber(deviceClass);

            // Keeps bits 16 to 23 only. For a value of 0x00050003, the mask leaves 0x00050000 and
            // the shift gives 5, which is then cast to DeviceProduct. Bits 24 to 31, which
            // GetDeviceFamilyWithDeviceProduct keeps, are dropped here.
            DeviceProduct deviceProduct = (DeviceProduct)((((int)deviceClass & 0x00FF0000) >> 16));

            // If those bits do not form a defined DeviceProduct, the model number is returned
            // unchanged, and it may be empty.
            if (Enum.IsDefined(typeof(DeviceProduct), deviceProduct))
            {
                string deviceProductDisplayName = deviceProduct.GetDisplayName();

                if (string.IsNullOrEmpty(modelNumber))
                {
                    // With no model number, the product display name alone is returned.
                    modelNumber = deviceProductDisplayName;
                }
                else
                {
                    // When both are present, the product name comes first with the model in
                    // parentheses. For example, a name Dimmer and a model AB-1 give Dimmer(AB-1).
                    modelNumber = string.Format("{0}({1})", deviceProductDisplayName, modelNumber);
                }
            }

            return modelNumber;
        }

        /// <summary>
        /// check whether the device class type is CSDDali
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsDeviceClassForCSDDali(this DeviceClass deviceClass)
        {
            // Only the GrafikEye DALI and wallbox DALI values.
            return (deviceClass == DeviceClass.QSGrafikEyeDali || deviceClass == DeviceClass.WallboxPowerModuleDali);
        }

        /// <summary>
        /// Checks whether the device classs type is RadioRA2AuxRepeater (Hardwired or RF)
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsRadioRA2AuxRepeater(this DeviceClass deviceClass)
        {
            // The wired and wireless auxiliary repeater values.
            return (deviceClass == DeviceClass.RadioRA2AuxiliaryRepeater || deviceClass == DeviceClass.RadioRA2AuxWirelessRepeater);
        }

        /// <summary>
        /// Checks whether the device class type is InlineDimmer or Inline Switch or Inline Fan control
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsInlineDevice(this DeviceClass deviceClass)
        {
            // Built from IsInlineDimmerOrSwitch and IsInlineFanControlDevice, so adding a value to
            // either sub-list also widens this test.
            return (deviceClass.IsInlineDimmerOrSwitch() || deviceClass.IsInlineFanControlDevice());
        }

        /// <summary>
        /// Checks whether the device class type is InlineDimmer or Inline Switch
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsInlineDimmerOrSwitch(this DeviceClass deviceClass)
        {
            // The three inline dimmers from IsInlineDimmerDevice plus three inline switch values.
            return (deviceClass.IsInlineDimmerDevice() || deviceClass == DeviceClass.InlineSwitch || deviceClass == DeviceClass.InlineRA2Switch || deviceClass == DeviceClass.InlineRA3SwitchUK);
        }

        /// <summary>
        /// Checks whether the device class type is InlineDimmer 
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsInlineDimmerDevice(this DeviceClass deviceClass)
        {
            // Three inline dimmer values, including the RA3 and UK variants.
            return (deviceClass == DeviceClass.InLineDimmer || deviceClass == DeviceClass.InLineDimmerRA3 || deviceClass == DeviceClass.InLineRA3DimmerUK);
        }

        /// <summary>
        /// Checks whether the device class type is European PID (HP819 or RA2E5PLMP) 
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsEuropeanPID(this DeviceClass deviceClass)
        {
            // Three values, including the RA3 plug-in lamp module.
            return (deviceClass == DeviceClass.RA3EuropeanPID || deviceClass == DeviceClass.HWQSEuropeanPID || deviceClass == DeviceClass.RA3EuropeanPlugInLamp);
        }

        /// <summary>
        /// checks whether device type is ATHEAAPP or UniversalESN Hospitality.
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsAthenaUniversalDali(this DeviceClass deviceClass)
        {
            // Three universal ESN DALI values. The residential and HWQS domestic values are
            // excluded.
            return (deviceClass == DeviceClass.InternationalUniversalEsnDali_Comm || deviceClass == DeviceClass.UniversalEsnDali_Hosp || deviceClass == DeviceClass.DomesticUniversalEsnDali_Comm);
        }

        /// <summary>
        /// check whether the device class type is Maestro Dimmer or not
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsMaestroDimmer(this DeviceClass deviceClassType)
        {
            // Defaults to false. Only the seven HWQS dimmer cases below set it to true.
            bool result = false;
            switch (deviceClassType)
            {
                case DeviceClass.HWQSNeutralOrTwoWireDimmer:
                case DeviceClass.HWQSFluorescentWallDimmer:
                case DeviceClass.HWQSELVDimmer:
                case DeviceClass.HWQSWallPhaseAdaptiveDimmer:
                case DeviceClass.HWQSWiredNeutralOrTwoWireDimmer:
                case DeviceClass.HWQSCLDimmer:
                case DeviceClass.HWQSVikingDimmer:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// check whether device type is UniversalESN DALI
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsUniversalEsnDali(this DeviceClass deviceClassType)
        {
            // All five universal ESN DALI values, so it is a superset of both
            // IsAthenaUniversalDali and IsUniversalDali.
            return (deviceClassType == DeviceClass.UniversalEsnDali_Hosp || deviceClassType == DeviceClass.UniversalEsnDali_Resi
                || deviceClassType == DeviceClass.InternationalUniversalEsnDali_Comm || deviceClassType == DeviceClass.DomesticUniversalEsnDali_Comm||
                 deviceClassType == DeviceClass.HWQS_UniversalEsnDali_Domestic);
        }

        /// <summary>
        /// check whether the device class type is Universal Dali or not
        /// </summary>
        /// <param name="deviceClassType"></param>
        /// <returns></returns>
        public static bool IsUniversalDali(this DeviceClass deviceClassType)
        {
            // Two of those five. The domestic commercial value is excluded here, although
            // IsAthenaUniversalDali accepts it.
            return (deviceClassType == DeviceClass.InternationalUniversalEsnDali_Comm || deviceClassType == DeviceClass.UniversalEsnDali_Hosp);
        }

        /// <summary>
        /// Checks if the device class support the accessor enclosure
        /// Enclosure support should be Three Phase , Common Neutral, DAU, EU
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool DoesEnclosureSupportAccessors(this DeviceClass deviceClass)
        {
            // Seventeen non-US DFC, DRPM, QSN DIN and QSN values matched by equality.
            return (deviceClass == DeviceClass.DfcSwitchNonUS
                || deviceClass == DeviceClass.DfcHWQSSwitchNonUS
                || deviceClass == DeviceClass.DfcZeroToTenVoltNonUS
                || deviceClass == DeviceClass.DfcHWQSZeroToTenVoltNonUS
                || deviceClass == DeviceClass.DfcAdaptiveNonUS
                || deviceClass == DeviceClass.DfcHWQSAdaptiveNonUS
                || deviceClass == DeviceClass.DfcMotorNonUS
                || deviceClass == DeviceClass.DfcDali
                || deviceClass == DeviceClass.DRPMSwitching5A
                || deviceClass == DeviceClass.DRPMAdaptive10A
                || deviceClass == DeviceClass.DfcAdaptive5A
                || deviceClass == DeviceClass.DfcAdaptive5A100
                || deviceClass == DeviceClass.DRPM_0To10v_5A
                || deviceClass == DeviceClass.DfcHWQSMotorNonUS
                || deviceClass == DeviceClass.QsnDinEsn5A
                || deviceClass == DeviceClass.QSNZeroToTenVoltAthena
                || deviceClass == DeviceClass.QSNSwitchingAthena);
        }
        /// <summary>
        /// Checks Device DeviceType has Output option
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool HasOutputOption(this DeviceClass deviceClass)
        {
            // Fourteen values. This list includes the US switch and 0-10 V classes, which the
            // enclosure list above does not.
            return (deviceClass == DeviceClass.DfcAdaptiveNonUS
                || deviceClass == DeviceClass.DfcZeroToTenVoltUS
                || deviceClass == DeviceClass.DfcZeroToTenVolt20A
                || deviceClass == DeviceClass.DfcSwitch20A
                || deviceClass == DeviceClass.DfcHWQSAdaptiveNonUS
                || deviceClass == DeviceClass.DRPMAdaptive10A
                || deviceClass == DeviceClass.DfcAdaptive5A
                || deviceClass == DeviceClass.DfcAdaptive5A100
                || deviceClass == DeviceClass.QsnDinEsn5A
                || deviceClass == DeviceClass.DRPM_0To10v_5A
                || deviceClass == DeviceClass.QSNZeroToTenVoltAthena
                || deviceClass == DeviceClass.QSNSwitchingAthena
                || deviceClass == DeviceClass.QSNAthenaSwitchingPWM
                || deviceClass == DeviceClass.DfcSwitchUS);
        }

        /// <summary>
        /// Checks if device class is a one-way device.
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsOneWayDevice(this DeviceClass deviceClass)
        {
            // All Pico keypads via IsPICOKeypad, plus the shade keypad and the RadioRA2 occupancy
            // and wireless daylight sensors.
            return IsPICOKeypad(deviceClass) ||
                   deviceClass == DeviceClass.Shade4ButtonKeypad ||
                   deviceClass == DeviceClass.RadioRA2OccupancySensor ||
                   deviceClass == DeviceClass.Wireless_Daylight_Sensor;
        }

        /// <summary>
        /// Checks whether the input option needs to be hidden in HWQS properties tab
        /// This extension method will make sure that not implementing same logic across the places
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsInputOptionHiddenForHWQS(this DeviceClass deviceClass)
        {
            // Eighteen values. Several of them, such as DfcSwitch1A and QSNResiSwitchingPWM, are
            // missing from the enclosure or output lists, so check each list separately when
            // adding a class.
            return deviceClass == DeviceClass.DfcAdaptiveNonUS
                        || deviceClass == DeviceClass.DfcMotorNonUS
                        || deviceClass == DeviceClass.DfcHWQSMotorNonUS
                        || deviceClass == DeviceClass.DfcSwitchNonUS
                        || deviceClass == DeviceClass.DfcHWQSSwitchNonUS
                        || deviceClass == DeviceClass.DfcHWQSZeroToTenVoltNonUS
                        || deviceClass == DeviceClass.DfcAdaptive1A
                        || deviceClass == DeviceClass.DfcHospitalityAdaptive
                        || deviceClass == DeviceClass.DfcSwitch1A //SG2019-1238
                        || deviceClass == DeviceClass.DfcHWQSAdaptiveNonUS
                        || deviceClass == DeviceClass.DfcZeroToTenVoltNonUS
                        || deviceClass == DeviceClass.DRPMSwitching5A
                        || deviceClass == DeviceClass.QsnDinEsn8A
                        || deviceClass == DeviceClass.DfcAdaptive5A
                        || deviceClass == DeviceClass.DfcAdaptive5A100
                        || deviceClass == DeviceClass.DRPMAdaptive10A
                        || deviceClass == DeviceClass.QSNZeroToTenVoltResi
                        || deviceClass == DeviceClass.QSNResiSwitchingPWM;
        }

        /// <summary>
        /// Checks if device class is HomeWorks DALI (HWQS DFC or UniversalESN Domestic).
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsHomeWorksDali(this DeviceClass deviceClass)
        {
            // Three HomeWorks DALI values.
            return deviceClass == DeviceClass.UniversalEsnDali_Resi
                    || deviceClass == DeviceClass.HWQSDfcDali
                    || deviceClass == DeviceClass.HWQS_UniversalEsnDali_Domestic;
        }

        /// <summary>
        /// Checks if device is Switch.
        /// </summary>
        /// <returns></returns>
        public static bool IsSwitch(this DeviceClass deviceClass)
        {
            // Eighteen switch values across the DFC, HWQS, RadioRA2, Stanza, inline and Darter
            // families. Dimmers and fan controls are not included.
            return deviceClass == DeviceClass.DfcSwitchNonUS
                //Added for CAS: UK15 HCA#39 161 & 177
                || deviceClass == DeviceClass.DfcSwitchUS
                || deviceClass == DeviceClass.DfcHWQSSwitchNonUS
                //Added for CAS: UK15 HCA#39 161 & 177
                || deviceClass == DeviceClass.DfcSwitch20A
                || deviceClass == DeviceClass.HWQSNeutralSwitch
                || deviceClass == DeviceClass.HWQSPIDSwitch
                || deviceClass == DeviceClass.HWQSTwoWireWallSwitch
                || deviceClass == DeviceClass.QSKeySwitch
                || deviceClass == DeviceClass.RadioRA2PlugInCordSwitch
                || deviceClass == DeviceClass.RadioRA2TwoWireWallSwitch
                || deviceClass == DeviceClass.RadioRA2WallSwitch
                || deviceClass == DeviceClass.StanzaWallSwitch
                || deviceClass == DeviceClass.HWQSWiredTwoWireWallSwitch
                || deviceClass == DeviceClass.HWQSGrafikTSwitch
                || deviceClass == DeviceClass.InlineSwitch
                || deviceClass == DeviceClass.DarterSwitch
                || deviceClass == DeviceClass.InlineRA2Switch
                || deviceClass == DeviceClass.InlineRA3SwitchUK;
        }

        /// <summary>
        ///  check if the device class type is Tabletop or Tabletop Keypad
        /// </summary>
        /// <param name="deviceClass"></param>
        /// <returns></returns>
        public static bool IsTableTopKeypad(this DeviceClass deviceClass)
        {
            // True for the HWQS tabletop keypad and the RadioRA2 tabletop keypad only.
            return deviceClass == DeviceClass.HWQSTabletopKeypad || deviceClass == DeviceClass.HWQSTabletopKeypad || deviceClass == DeviceClass.RadioRA2TableTopKeypad;
        }

        /// <summary>
        /// check if the device class type is Random Transmitters
        /// </summary>
        /// <returns></returns>
        public static bool IsRandomTransmitter(this DeviceClass deviceClass)
        {
            // Five sensor and transmitter values matched by equality.
            return deviceClass == DeviceClass.RFTemperatureSensor || deviceClass == DeviceClass.RadioRA2OccupancySensor
                || deviceClass == DeviceClass.Wireless_Daylight_Sensor || deviceClass == DeviceClass.OccupancyTransmitter || deviceClass == DeviceClass.DaylightTransmitter;
        }

        /// <summary>
        /// check whether device is fan control.
        /// </summary>
        public static bool IsFanController(this DeviceClass deviceClass)
        {
            // Three fan control values. IsSunnataFanControl is its one-value subset, and the
            // inline fan controls are not included.
            return deviceClass == DeviceClass.HWQSWiredFanSpeedControl
                || deviceClass == DeviceClass.HWQSFanSpeedControl
                || deviceClass == DeviceClass.SunnataFanControl;
        }
        /// <summary>
        /// check whether device is sunnata fan control
        /// </summary>
        /// <returns></returns>
        public static bool IsSunnataFanControl(this DeviceClass deviceClass)
        {
            // A single-value test, also part of IsFanController and IsDartDevice.
            return deviceClass == DeviceClass.SunnataFanControl;
        }

        /// <summary>
        /// Tests one value only. IsLocalDaylightingSupported below uses the same value, so the two
        /// methods always give the same answer.
        /// </summary>
        public static bool IsLocalOccupancySupported(this DeviceClass deviceClass)
        {
            return deviceClass == DeviceClass.HerculesIntegratedControllerWithSensor;
        }

        public static bool IsLocalDaylightingSupported(this DeviceClass deviceClass)
        {
            return deviceClass == DeviceClass.HerculesIntegratedControllerWithSensor;
        }

        /// <summary>
        /// check whether device is plugin switch.
        /// </summary>
        public static bool IsHWQSPluginSwitch(this DeviceClass deviceClassType)
        {
            // The HWQS plug-in and outdoor plug-in switch values.
            return deviceClassType == DeviceClass.HWQSPIDSwitch || deviceClassType == DeviceClass.HWQSOutdoorPlugInSwitch;
        }

        /// <summary>
        /// check whether device is the DMX interface whose channel controllers carry DMX loads (007's MaxChannelCountOnDMX
        /// calls it; written here, inferred from 007's DMXChannelReport, which lists the channels of that class's devices).
        /// </summary>
        public static bool IsDMXDevice(this DeviceClass deviceClass)
        {
            return deviceClass == DeviceClass.DEVICE_CLASS_DMX_INTERFACE;
        }

        #endregion
    }
}
