/*
 * Answers yes-or-no questions about an EnclosureDeviceType by testing it against fixed sets of
 * enum members, and several of the tests are built from smaller ones (IsPowerPackDevice uses
 * IsPowPak, which uses IsPowPakFC; several others use IsESNAdaptive). IsProgrammableDevice,
 * IsESNCCIInputsSupportProgramming and RequiresPowerSupplyLinkAssociation also read the configured
 * product type from the shared GulliverConfiguration instance, so their answers change with the
 * product. GetAbbreviation reads EnclosureDeviceTypeAbbreviationAttribute from an enum field by
 * reflection, and that attribute looks up its text through VisualIdManager. EnclosureInfo is a
 * model-info object loaded by id through the ModelInfoObjectCache: on a cache miss it runs one
 * stored procedure to fill its fields, and it runs a second one the first time its device
 * positions are read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

/// <summary>
/// EnclosureDeviceType extension methods
/// </summary>
public static class EnclosureDeviceTypeExtensionMethods
{
    // If new ESN types are introduced, this method has to be updated accordingly
    public static bool IsServer(this EnclosureDeviceType enclsoureDeviceType)
    {
        // Only these three members count as servers; any other value, including one cast from an
        // unlisted integer, returns false.
        if ((enclsoureDeviceType == EnclosureDeviceType.Server) ||
            (enclsoureDeviceType == EnclosureDeviceType.PMSServer) ||
            (enclsoureDeviceType == EnclosureDeviceType.ViveServer))
            return true;

        return false;
    }

    /// <summary>
    /// True only for HwiMI120 and HwiMI230.
    /// </summary>
    public static bool IsModularInterface(this EnclosureDeviceType enclsoureDeviceType)
    {
        if (enclsoureDeviceType == EnclosureDeviceType.HwiMI120 || enclsoureDeviceType == EnclosureDeviceType.HwiMI230)
            return true;

        return false;
    }

    /// <summary>
    /// Covers both DIN rail supply members; IsMyRoomPowerSupply below matches only the myRoom one.
    /// </summary>
    public static bool IsDinRailPowerSupply(this EnclosureDeviceType enclosureDeviceType)
    {
        if (enclosureDeviceType == EnclosureDeviceType.DINRailPowerSupply
            || enclosureDeviceType == EnclosureDeviceType.myRoomDINRailPowerSupply)
            return true;
        return false;
    }

    /// <summary>
    /// This method has to be updated everytime a new ESN is added to our list of supported device.
    /// </summary>
    public static bool DoesESNOccupyZoneSlotsOnLink(this EnclosureDeviceType enclosureDeviceType)
    {
        // The adaptive members are included through IsESNAdaptive, so the set is the eight listed
        // members plus EsnAdaptiveUS, EsnAdaptiveNonUS, ESN_DALI_US and ESN_TSeries. EsnEcoSystem,
        // EsnEcoNonUS and the DPM members are not in it and return false.
        if (enclosureDeviceType == EnclosureDeviceType.EsnZeroToTenVoltUS ||
            enclosureDeviceType == EnclosureDeviceType.EsnZeroToTenVoltNonUS ||
            enclosureDeviceType == EnclosureDeviceType.EsnSwitchUS ||
            enclosureDeviceType == EnclosureDeviceType.EsnSwitchNonUS ||
            enclosureDeviceType == EnclosureDeviceType.EsnZeroToTenVolt20A ||
            enclosureDeviceType == EnclosureDeviceType.EsnSwitch20A ||
            enclosureDeviceType == EnclosureDeviceType.EsnMotorNonUS ||
            enclosureDeviceType == EnclosureDeviceType.HospitalityDRPMSwitch ||
            enclosureDeviceType.IsESNAdaptive() ||
            enclosureDeviceType == EnclosureDeviceType.ESN_DALI_US ||
            enclosureDeviceType == EnclosureDeviceType.ESN_TSeries)
            return true;

        return false;
    }

    /// <summary>
    /// Starts false and is set to true only when the value matches the list below.
    /// </summary>
    public static bool SupportIRSensors(this EnclosureDeviceType enclosureDeviceType)
    {
        var result = false;

        // The list includes QSM and WiredOnlyQsm but not WirelessOnlyQsm. Among the Esn members it
        // leaves out EsnMotorNonUS, HospitalityDRPMSwitch and both Eco members, so those return
        // false even though DoesESNOccupyZoneSlotsOnLink or IsESNDevice accepts some of them.
        if (enclosureDeviceType == EnclosureDeviceType.QSM
            || enclosureDeviceType == EnclosureDeviceType.QSDfc
            || enclosureDeviceType.IsESNAdaptive()
            || enclosureDeviceType == EnclosureDeviceType.WiredOnlyQsm
            || enclosureDeviceType == EnclosureDeviceType.EsnSwitchNonUS
            || enclosureDeviceType == EnclosureDeviceType.EsnSwitchUS
            || enclosureDeviceType == EnclosureDeviceType.EsnSwitch20A
            || enclosureDeviceType == EnclosureDeviceType.EsnZeroToTenVoltNonUS
            || enclosureDeviceType == EnclosureDeviceType.EsnZeroToTenVolt20A
            || enclosureDeviceType == EnclosureDeviceType.ESN_DALI_US
            || enclosureDeviceType == EnclosureDeviceType.ESN_TSeries
            || enclosureDeviceType == EnclosureDeviceType.EsnZeroToTenVoltUS)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Matches all three QSM members, wired-only and wireless-only included.
    /// </summary>
    public static bool IsQSMDevice(this EnclosureDeviceType enclosureDeviceType)
    {
        if (enclosureDeviceType == EnclosureDeviceType.QSM ||
            enclosureDeviceType == EnclosureDeviceType.WiredOnlyQsm ||
            enclosureDeviceType == EnclosureDeviceType.WirelessOnlyQsm)
            return true;
        return false;
    }

    /// <summary>
    /// Of the members here, only ThirdPartyHVACDevice is also accepted by IsThirdPartyHvacDevice.
    /// </summary>
    public static bool IsThirdPartyDevice(this EnclosureDeviceType enclosureDeviceType)
    {
        if (enclosureDeviceType == EnclosureDeviceType.ThirdPartyDevice
            || enclosureDeviceType == EnclosureDeviceType.ThirdPartyHVACDevice)
            return true;

        return false;
    }

    /// <summary>
    /// Also true for EnclosureDeviceType.Unknown, because IsFakeBacnetHvacController returns true
    /// for that member; ThirdPartyDevice on its own returns false.
    /// </summary>
    public static bool IsThirdPartyHvacDevice(this EnclosureDeviceType enclosureDeviceType)
    {
        return enclosureDeviceType.IsFakeBacnetHvacController()
               || enclosureDeviceType == EnclosureDeviceType.ThirdPartyHVACDevice;
    }

    /// <summary>
    /// The answer depends on both the device type and the configured product type; any product that
    /// matches neither branch returns false for every device.
    /// </summary>
    public static bool IsProgrammableDevice(this EnclosureDeviceType enclosureDeviceType)
    {
        bool isProgrammable = false;

        // This branch is tested first, so a product that satisfies both predicates is handled here
        // and never reaches the else branch.
        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
        {
            switch (enclosureDeviceType)
            {
                // The NonUS 0-10 V, switch and motor members are not listed, so they fall through
                // and stay false even under this product branch.
                case EnclosureDeviceType.EsnZeroToTenVoltUS:
                case EnclosureDeviceType.EsnSwitchUS:
                case EnclosureDeviceType.EsnSwitch20A:
                case EnclosureDeviceType.EsnZeroToTenVolt20A:
                case EnclosureDeviceType.HospitalityDRPMSwitch:
                case EnclosureDeviceType.EsnAdaptiveUS:
                case EnclosureDeviceType.EsnAdaptiveNonUS:
                case EnclosureDeviceType.EsnEcoSystem:
                case EnclosureDeviceType.EsnEcoNonUS:
                case EnclosureDeviceType.ESN_DALI_US:
                case EnclosureDeviceType.ESN_TSeries:
                    isProgrammable = true;
                    break;
            }
        }
        else if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
        {
            // Under this product family only HospitalityDRPMSwitch is programmable; for example,
            // EsnSwitchUS returns true under the first branch but false here.
            if (enclosureDeviceType == EnclosureDeviceType.HospitalityDRPMSwitch)
                isProgrammable = true;
        }

        return isProgrammable;
    }

    /// <summary>
    /// Defaults to true for every device type; it becomes false only for the two Eco members when
    /// the configured product matches IsQuantumResiOrRadioRa3.
    /// </summary>
    public static bool IsESNCCIInputsSupportProgramming(this EnclosureDeviceType enclosureDeviceType)
    {
        bool isESNCCIInputsSupportProgramming = true;
        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
        {
            if (enclosureDeviceType == EnclosureDeviceType.EsnEcoSystem || enclosureDeviceType == EnclosureDeviceType.EsnEcoNonUS)
            {
                isESNCCIInputsSupportProgramming = false;
            }
        }
        return isESNCCIInputsSupportProgramming;
    }

    public static bool IsBallastControllingDevice(this EnclosureDeviceType enclosureDeviceType)
    {
        // Dbi and QSDfc are the only non-Esn members in this set; the PowPak Eco members are not
        // included, though IsEcoDevice accepts them.
        if (enclosureDeviceType == EnclosureDeviceType.EsnEcoSystem ||
            enclosureDeviceType == EnclosureDeviceType.EsnEcoNonUS ||
            enclosureDeviceType == EnclosureDeviceType.QSDfc ||
            enclosureDeviceType == EnclosureDeviceType.ESN_DALI_US ||
            enclosureDeviceType == EnclosureDeviceType.ESN_TSeries ||
            enclosureDeviceType == EnclosureDeviceType.Dbi)
            return true;

        return false;
    }

    public static bool IsShadeEnclosureDevice(this EnclosureDeviceType enclosureDeviceType)
    {
        // Qed counts as a shade enclosure device together with the QS and RF shade and venetian
        // blind members.
        if (enclosureDeviceType == EnclosureDeviceType.QSShade ||
            enclosureDeviceType == EnclosureDeviceType.QSVenetianBlind ||
            enclosureDeviceType == EnclosureDeviceType.RFShade ||
            enclosureDeviceType == EnclosureDeviceType.RFVenetianBlind ||
            enclosureDeviceType == EnclosureDeviceType.Qed)
            return true;
        return false;
    }

    public static bool IsPowerPackDevice(this EnclosureDeviceType enclosureDeviceType)
    {
        // Because IsPowPak also calls IsPowPakFC, this accepts PowerPack, every member listed in
        // IsPowPak and the five members listed in IsPowPakFC.
        if (enclosureDeviceType == EnclosureDeviceType.PowerPack || enclosureDeviceType.IsPowPak())
            return true;
        return false;
    }

    public static bool IsPhoenixWirelessHub(this EnclosureDeviceType enclosureDeviceType)
    {
        // Equivalent to a plain equality test; the ternary adds nothing to the result.
        return enclosureDeviceType == EnclosureDeviceType.PhoenixWirelessHub ? true : false;
    }

    public static bool IsPowPak(this EnclosureDeviceType enclosureDeviceType)
    {
        // ViveInlineDimmer and all the fixture controller members (through IsPowPakFC) count as
        // PowPak devices here.
        if (enclosureDeviceType == EnclosureDeviceType.PowPakRelay ||
            enclosureDeviceType == EnclosureDeviceType.EmergencyPowPakRelay ||
            enclosureDeviceType == EnclosureDeviceType.PowPakZeroToTen ||
            enclosureDeviceType == EnclosureDeviceType.EmergencyPowPakZeroToTen ||
            enclosureDeviceType == EnclosureDeviceType.PowPakPhaseControl ||
            enclosureDeviceType == EnclosureDeviceType.EmergencyPowPakPhaseControl ||
            enclosureDeviceType == EnclosureDeviceType.PowPakSingleZoneDali ||
            enclosureDeviceType == EnclosureDeviceType.PowPakSingleZoneEco ||
            enclosureDeviceType == EnclosureDeviceType.PowPakCCO ||
            enclosureDeviceType == EnclosureDeviceType.PowPak20A ||
            enclosureDeviceType == EnclosureDeviceType.PowPakEco ||
            enclosureDeviceType == EnclosureDeviceType.ViveInlineDimmer ||
            enclosureDeviceType.IsPowPakFC())
            return true;
        return false;
    }

    public static bool IsPowPakFC(this EnclosureDeviceType enclosureDeviceType)
    {
        // KiwiFixtureController is grouped with the FCJ members; IsEcoDevice accepts it as well.
        if (enclosureDeviceType == EnclosureDeviceType.PowPakFCJZeroToTen ||
            enclosureDeviceType == EnclosureDeviceType.EmergencyPowPakFCJZeroToTen ||
            enclosureDeviceType == EnclosureDeviceType.KiwiFixtureController ||
            enclosureDeviceType == EnclosureDeviceType.PowPakFCJEco ||
            enclosureDeviceType == EnclosureDeviceType.EmergencyPowPakFCJEco)
            return true;
        return false;
    }

    public static bool IsPowPakSingleZoneController(this EnclosureDeviceType enclosureDeviceType)
    {
        // Only the DALI and Eco single-zone members; both are also accepted by IsPowPak.
        if (enclosureDeviceType == EnclosureDeviceType.PowPakSingleZoneDali
            || enclosureDeviceType == EnclosureDeviceType.PowPakSingleZoneEco)
            return true;
        return false;
    }

    public static bool RequiresPowerSupplyLinkAssociation(this EnclosureDeviceType enclosureDeviceType)
    {
        // Starts false, so any RadioRa3 product returns false whatever the device type.
        bool retVal = false;
        if (!GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
        {
            // Same three members as IsPowerSupply, so outside RadioRa3 products the two methods
            // give the same answer.
            if (EnclosureDeviceType.QSPlugInPowerSupply == enclosureDeviceType ||
                EnclosureDeviceType.DINRailPowerSupply == enclosureDeviceType ||
                EnclosureDeviceType.myRoomDINRailPowerSupply == enclosureDeviceType)
            {
                retVal = true;
            }
        }

        return retVal;
    }

    public static bool IsCellularPowerSupply(this EnclosureDeviceType enclosureDeviceType)
    {
        // Both cellular members are also accepted by IsShadePowerSupply, so a true result here
        // implies a true result there.
        return (EnclosureDeviceType.CellularPlugInPowerSupply == enclosureDeviceType ||
                EnclosureDeviceType.CellularPowerSupplyPanel == enclosureDeviceType);
    }

    public static bool IsShadePowerSupply(this EnclosureDeviceType enclosureDeviceType)
    {
        // QSShadePowerSupply plus the two cellular members. None of them is in IsPowerSupply, so
        // the two power supply sets do not overlap.
        return (EnclosureDeviceType.QSShadePowerSupply == enclosureDeviceType ||
                EnclosureDeviceType.CellularPlugInPowerSupply == enclosureDeviceType ||
                EnclosureDeviceType.CellularPowerSupplyPanel == enclosureDeviceType);
    }

    /// <summary>
    /// Does not depend on product type, unlike RequiresPowerSupplyLinkAssociation.
    /// </summary>
    public static bool IsPowerSupply(this EnclosureDeviceType enclosureDeviceType)
    {
        return EnclosureDeviceType.QSPlugInPowerSupply == enclosureDeviceType ||
               EnclosureDeviceType.DINRailPowerSupply == enclosureDeviceType ||
               EnclosureDeviceType.myRoomDINRailPowerSupply == enclosureDeviceType;
    }


    //Allow outputs from shade power pack to be used to monitor shade status and send shade commands
    public static bool IsDeviceSupportTLinkOnPowerSupplyOutputs(this EnclosureDeviceType enclosureDeviceType)
    {
        // Currently gulliver only supports using shade power pack outputs to monitor shade.
        if (enclosureDeviceType == EnclosureDeviceType.QSShadePowerSupply)
            return true;

        // Any device other than QSShadePowerSupply returns false, including the cellular shade
        // supplies.
        return false;
    }

    public static bool IsNonSmartESN(this EnclosureDeviceType enclosureDeviceType)
    {
        // The set overlaps IsESNDevice but is not the same. It adds DPMZeroToTenVolt20A,
        // DPMSwitching20A and DPM_PWM, and it leaves out EsnEcoSystem, EsnEcoNonUS, ESN_DALI_US
        // and ESN_TSeries.
        var result = false;

        switch (enclosureDeviceType)
        {
            case EnclosureDeviceType.EsnZeroToTenVoltUS:
            case EnclosureDeviceType.EsnZeroToTenVoltNonUS:
            case EnclosureDeviceType.EsnSwitchUS:
            case EnclosureDeviceType.EsnSwitchNonUS:
            case EnclosureDeviceType.EsnZeroToTenVolt20A:
            case EnclosureDeviceType.EsnSwitch20A:
            case EnclosureDeviceType.EsnMotorNonUS:
            case EnclosureDeviceType.HospitalityDRPMSwitch:
            case EnclosureDeviceType.EsnAdaptiveUS:
            case EnclosureDeviceType.EsnAdaptiveNonUS:
            case EnclosureDeviceType.DPMZeroToTenVolt20A:
            case EnclosureDeviceType.DPMSwitching20A:
            case EnclosureDeviceType.DPM_PWM:
                result = true;
                break;
        }

        return result;
    }

    public static bool IsESNDevice(this EnclosureDeviceType enclosureDeviceType)
    {
        // These fourteen members form the full ESN set that HideCCIAssignment and
        // IsESNOrQSMOrBallastDevice are compared against below.
        var result = false;

        switch (enclosureDeviceType)
        {
            case EnclosureDeviceType.EsnZeroToTenVoltUS:
            case EnclosureDeviceType.EsnZeroToTenVoltNonUS:
            case EnclosureDeviceType.EsnSwitchUS:
            case EnclosureDeviceType.EsnSwitchNonUS:
            case EnclosureDeviceType.EsnZeroToTenVolt20A:
            case EnclosureDeviceType.EsnSwitch20A:
            case EnclosureDeviceType.EsnMotorNonUS:
            case EnclosureDeviceType.HospitalityDRPMSwitch:
            case EnclosureDeviceType.EsnEcoSystem:
            case EnclosureDeviceType.EsnEcoNonUS:
            case EnclosureDeviceType.ESN_DALI_US:
            case EnclosureDeviceType.ESN_TSeries:
            case EnclosureDeviceType.EsnAdaptiveUS:
            case EnclosureDeviceType.EsnAdaptiveNonUS:
                result = true;
                break;
        }

        return result;
    }

    public static bool HideCCIAssignment(this EnclosureDeviceType enclosureDeviceType)
    {
        // Same members as IsESNDevice except HospitalityDRPMSwitch, which returns false, so its
        // CCI assignment is not hidden by this test.
        var result = false;

        switch (enclosureDeviceType)
        {
            case EnclosureDeviceType.EsnZeroToTenVoltUS:
            case EnclosureDeviceType.EsnZeroToTenVoltNonUS:
            case EnclosureDeviceType.EsnSwitchUS:
            case EnclosureDeviceType.EsnSwitchNonUS:
            case EnclosureDeviceType.EsnZeroToTenVolt20A:
            case EnclosureDeviceType.EsnSwitch20A:
            case EnclosureDeviceType.EsnMotorNonUS:
            case EnclosureDeviceType.EsnEcoSystem:
            case EnclosureDeviceType.EsnEcoNonUS:
            case EnclosureDeviceType.ESN_DALI_US:
            case EnclosureDeviceType.ESN_TSeries:
            case EnclosureDeviceType.EsnAdaptiveUS:
            case EnclosureDeviceType.EsnAdaptiveNonUS:
                result = true;
                break;
        }

        return result;
    }

    public static bool IsEnergyTriPakHub(this EnclosureDeviceType enclosureDeviceType)
    {
        bool result = false;

        // True only for the Basic and Advanced hub members; both are also accepted by
        // IsOneLineProcessorDevice.
        if (enclosureDeviceType == EnclosureDeviceType.EnergiTriPakHubBasic ||
            enclosureDeviceType == EnclosureDeviceType.EnergiTriPakHubAdvanced)
            result = true;

        return result;
    }

    public static bool IsESNOrQSMOrBallastDevice(this EnclosureDeviceType enclosureDeviceType)
    {
        bool result = false;

        // Includes EcoSystemBallast but not DaliBallast, and among the Esn members it leaves out
        // EsnMotorNonUS.
        switch (enclosureDeviceType)
        {
            case EnclosureDeviceType.EcoSystemBallast: // sensing ballast
            case EnclosureDeviceType.ESN_DALI_US:
            case EnclosureDeviceType.ESN_TSeries:
            case EnclosureDeviceType.QSM:
            case EnclosureDeviceType.QSDfc: //Fixture controller
            case EnclosureDeviceType.EsnZeroToTenVoltUS:
            case EnclosureDeviceType.EsnZeroToTenVoltNonUS:
            case EnclosureDeviceType.EsnSwitchUS:
            case EnclosureDeviceType.EsnSwitchNonUS:
            case EnclosureDeviceType.EsnZeroToTenVolt20A:
            case EnclosureDeviceType.EsnSwitch20A:
            case EnclosureDeviceType.HospitalityDRPMSwitch:
            case EnclosureDeviceType.EsnEcoSystem:
            case EnclosureDeviceType.EsnEcoNonUS:
            case EnclosureDeviceType.WiredOnlyQsm:
            case EnclosureDeviceType.WirelessOnlyQsm:
            case EnclosureDeviceType.EsnAdaptiveUS:
            case EnclosureDeviceType.EsnAdaptiveNonUS:
                result = true;
                break;
        }

        return result;
    }

    public static bool IsESNModuleForQSPanel(this EnclosureDeviceType enclosureDeviceType)
    {
        // Mostly NonUS members, but EsnAdaptiveUS, QSDfc and the two 20A DPM members are included
        // too; DPM_PWM is not, although Is20ADPM accepts it.
        switch (enclosureDeviceType)
        {
            case EnclosureDeviceType.EsnZeroToTenVoltNonUS:
            case EnclosureDeviceType.EsnSwitchNonUS:
            case EnclosureDeviceType.EsnMotorNonUS:
            case EnclosureDeviceType.EsnAdaptiveNonUS:
            case EnclosureDeviceType.QSDfc:
            case EnclosureDeviceType.EsnEcoNonUS:
            case EnclosureDeviceType.EsnAdaptiveUS:
            case EnclosureDeviceType.DPMZeroToTenVolt20A:
            case EnclosureDeviceType.DPMSwitching20A:
                return true;
        }

        return false;
    }

    public static bool Is20ADPM(this EnclosureDeviceType enclosureDeviceType)
    {
        // Uses an or pattern, so DPM_PWM counts here together with the two 20A members.
        if (enclosureDeviceType is EnclosureDeviceType.DPMZeroToTenVolt20A or EnclosureDeviceType.DPMSwitching20A or EnclosureDeviceType.DPM_PWM)
            return true;
        return false;
    }

    public static bool IsControlModuleForQSPanel(this EnclosureDeviceType enclosureDeviceType)
    {
        // Processor is the only member shared with IsOneLineProcessorDevice.
        if ((enclosureDeviceType == EnclosureDeviceType.Processor) ||
            (enclosureDeviceType == EnclosureDeviceType.Dhi) ||
            (enclosureDeviceType == EnclosureDeviceType.DhiSerial) ||
            (enclosureDeviceType == EnclosureDeviceType.Dmx))
            return true;

        return false;
    }

    public static bool IsEcoDevice(this EnclosureDeviceType enclosureDeviceType)
    {
        // Adds the PowPak Eco members and KiwiFixtureController to the two Esn Eco members;
        // IsEsnEcoDevice below keeps only the two Esn ones.
        return (enclosureDeviceType == EnclosureDeviceType.EsnEcoSystem
            || enclosureDeviceType == EnclosureDeviceType.EsnEcoNonUS
            || enclosureDeviceType == EnclosureDeviceType.PowPakEco
            || enclosureDeviceType == EnclosureDeviceType.PowPakFCJEco
            || enclosureDeviceType == EnclosureDeviceType.KiwiFixtureController
            || enclosureDeviceType == EnclosureDeviceType.EmergencyPowPakFCJEco
            || enclosureDeviceType == EnclosureDeviceType.PowPakSingleZoneEco);
    }
    public static bool IsEsnEcoDevice(this EnclosureDeviceType enclosureDeviceType)
    {
        return (enclosureDeviceType == EnclosureDeviceType.EsnEcoSystem
                     || enclosureDeviceType == EnclosureDeviceType.EsnEcoNonUS);
    }

    public static bool IsDALIDevice(this EnclosureDeviceType enclosureDeviceType)
    {
        // The || operators bind tighter than the conditional operator, so the three comparisons
        // are combined first and the ternary just returns that result.
        return enclosureDeviceType == EnclosureDeviceType.QSDfc || enclosureDeviceType == EnclosureDeviceType.ESN_DALI_US || enclosureDeviceType == EnclosureDeviceType.ESN_TSeries? true : false;
    }

    /// <summary>
    /// Looks up the public static enum field whose name matches the value. If the field carries
    /// EnclosureDeviceTypeAbbreviationAttribute, the attribute's text is returned; otherwise the
    /// member name is returned, for example "QSM".
    /// </summary>
    public static string GetAbbreviation(this EnclosureDeviceType enclosureDeviceType)
    {
        var field = typeof(EnclosureDeviceType).GetField(enclosureDeviceType.ToString());

        // Passing false for inherit is enough for enum fields. Because AllowMultiple is false, the
        // array holds at most one attribute, so reading element 0 is enough.
        var attributeArray = field.GetCustomAttributes(typeof(EnclosureDeviceTypeAbbreviationAttribute), false);

        if (attributeArray != null && attributeArray.Length > 0)
        {
            var attribute = (EnclosureDeviceTypeAbbreviationAttribute)attributeArray[0];

            return attribute.Abbrevation;
        }

        // This fallback also covers members that have no abbreviation attribute, so callers always
        // get a non-empty name for a declared member.
        return enclosureDeviceType.ToString();
    }

    public static bool IsAlwaysEmergency(this EnclosureDeviceType deviceType)
    {
        // PowerPackEmergencyController is the only member here that is not a PowPak variant.
        if (EnclosureDeviceType.EmergencyPowPakRelay == deviceType ||
            EnclosureDeviceType.EmergencyPowPakZeroToTen == deviceType ||
            EnclosureDeviceType.EmergencyPowPakFCJZeroToTen == deviceType ||
            EnclosureDeviceType.EmergencyPowPakFCJEco == deviceType ||
            EnclosureDeviceType.EmergencyPowPakPhaseControl == deviceType ||
            EnclosureDeviceType.PowerPackEmergencyController == deviceType)
            return true;

        return false;
    }

    public static bool IsOneLineProcessorDevice(this EnclosureDeviceType enclosureDeviceType)
    {
        // Both ClearConnect gateway members (PhoenixWirelessHub and JanusProcessor) are included,
        // along with Processor and the two tri-pak hubs.
        switch (enclosureDeviceType)
        {
            case EnclosureDeviceType.Processor:
            case EnclosureDeviceType.EnergiTriPakHubAdvanced:
            case EnclosureDeviceType.EnergiTriPakHubBasic:
            case EnclosureDeviceType.PhoenixWirelessHub:
            case EnclosureDeviceType.JanusProcessor:
                return true;
        }

        return false;
    }

    public static bool IsLoadOrBallastInterface(this EnclosureDeviceType deviceType)
    {
        // DaliBallast and EcoSystemBallast count as interfaces here; IsESNOrQSMOrBallastDevice
        // accepts only EcoSystemBallast.
        return deviceType == EnclosureDeviceType.PowerInterface
               || deviceType == EnclosureDeviceType.DaliBallast
               || deviceType == EnclosureDeviceType.EcoSystemBallast;
    }
    public static bool IsMyRoomPowerSupply(this EnclosureDeviceType enclosureDeviceType)
    {
        return enclosureDeviceType == EnclosureDeviceType.myRoomDINRailPowerSupply;
    }

    public static bool IsESNAdaptive(this EnclosureDeviceType enclosureDeviceType)
    {
        // Used inside DoesESNOccupyZoneSlotsOnLink and SupportIRSensors, so changing this set also
        // changes both of those methods.
        return enclosureDeviceType == EnclosureDeviceType.EsnAdaptiveNonUS
            || enclosureDeviceType == EnclosureDeviceType.EsnAdaptiveUS;
    }

    public static bool IsClearConnectGateway(this EnclosureDeviceType enclosureDeviceType)
    {
        return enclosureDeviceType == EnclosureDeviceType.PhoenixWirelessHub
               || enclosureDeviceType == EnclosureDeviceType.JanusProcessor;
    }

    public static bool IsDefaultNameSupported(this EnclosureDeviceType enclosureDeviceType)
    {
        return enclosureDeviceType == EnclosureDeviceType.PhoenixWirelessHub;
    }
    public static bool IsFakeBacnetHvacController(this EnclosureDeviceType enclosureDeviceType)
    {
        // Unknown is treated as this controller, which is why IsThirdPartyHvacDevice returns true
        // for Unknown.
        return enclosureDeviceType == EnclosureDeviceType.Unknown;
    }
}

/// <summary>
/// Meant for enum fields only, one per field. The arguments must be compile-time constants, which
/// is why the text is passed as an integer id and not as a localized string.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
class EnclosureDeviceTypeAbbreviationAttribute : Attribute
{
    /// <summary>
    /// Stored exactly as passed; nothing checks that it matches the field the attribute decorates.
    /// </summary>
    private EnclosureDeviceType enclosureDeviceType;
    public EnclosureDeviceType EnclosureDeviceType
    {
        get { return enclosureDeviceType; }
    }

    private string abbreviation;
    public string Abbrevation
    {
        get { return abbreviation; }
    }

    /// <summary>
    /// The integer is cast to I18NStringKey and resolved right away. The abbreviation is therefore
    /// fixed in the language active when reflection builds the attribute instance, which happens on
    /// each GetCustomAttributes call in GetAbbreviation.
    /// </summary>
    public EnclosureDeviceTypeAbbreviationAttribute(EnclosureDeviceType enclosureDeviceType, int stringId)
    {
        this.enclosureDeviceType = enclosureDeviceType;
        this.abbreviation = VisualIdManager.GetManager().GetString((I18NStringKey)stringId);
    }
}

/// <summary>
/// Holds one enclosure model's type, its TVM flag and its device position list. Instances are
/// created only through Fetch, which is why the constructor is private.
/// </summary>
public class EnclosureInfo : ModelInfoComponentObjectBase
{
    /// <summary>
    /// Set only by InitializeFromDatabase from the ISTVMSUPPORTED column.
    /// </summary>
    public bool IsTVMSupported => this.isTVMSupported;

    public ReadOnlyCollection<EnclosureDevicePositionInfo> EnclosureDevicePositionInfos
    {
        get
        {
            // The null check makes the query run only on the first read. An enclosure with no
            // positions produces an empty collection, which is not null, so the query is not
            // repeated for it either.
            if (enclosureDevicePositionInfos == null)
            {
                var enclosureDevicePositionInfoList = new List<EnclosureDevicePositionInfo>();

                // Rows are selected by this object's Id, so the object must already have been
                // loaded by Fetch; the provider is disposed when the loop ends.
                using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_EnclDevPosInfosForEncl", true))
                {
                    dbProvider.Add("@EnclosureInfoID", Id);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    while (reader.Read())
                    {
                        // Each row becomes one EnclosureDevicePositionInfo, kept in the order the
                        // procedure returns them.
                        enclosureDevicePositionInfoList
                            .Add(EnclosureDevicePositionInfo.Create(reader));
                    }
                }

                // Wrapping the list as read-only keeps callers from changing the cached positions.
                enclosureDevicePositionInfos = enclosureDevicePositionInfoList.AsReadOnly();
            }

            return enclosureDevicePositionInfos;
        }
    }

    public EnclosureType EnclosureType
    {
        get
        {
            return enclosureType;
        }
    }

    /// <summary>
    /// The object type passed to the base constructor is also the key Fetch uses for the cache
    /// lookup.
    /// </summary>
    private EnclosureInfo()
        : base(ModelInfoObjectType.EnclosureInfo)
    { }

    /// <summary>
    /// Returns the cached instance when there is one. Otherwise it loads the instance from the
    /// database and caches it only if the load produced a valid id. An id with no row returns null
    /// and is not cached, so every later call for it queries the database again.
    /// </summary>
    public static EnclosureInfo Fetch(uint id)
    {
        var objectInCache = ModelInfoController.GetController().ModelInfoObjectCache
            .Get(ModelInfoObjectType.EnclosureInfo, id) as EnclosureInfo;
        if (objectInCache == null)
        {
            objectInCache = new EnclosureInfo();
            // Must run before the HasValidId check, because only DBFetch sets Id.
            objectInCache.DBFetch(id);

            // Stops an empty object from going into the shared cache, where later calls would find
            // it.
            if (!objectInCache.HasValidId)
            {
                objectInCache = null;
            }
            else
            {
                ModelInfoController.GetController().ModelInfoObjectCache.Add(objectInCache);
            }
        }

        return objectInCache as EnclosureInfo;
    }

    /// <summary>
    /// Reads only the first row. If the procedure returns no rows, nothing is initialized and Fetch
    /// decides what to do through HasValidId.
    /// </summary>
    protected void DBFetch(uint id)
    {
        using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_EnclosureInfo", true))
        {
            provider.Add("@EnclosureInfoID", id);

            IBelridorDataReader reader = provider.ExecuteReader();
            if (reader.Read())
            {
                this.InitializeFromDatabase(reader);
            }
        }
    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        // The type and the TVM flag are stored without checks; an EnclosureTypeID outside the
        // EnclosureType members is still cast and kept as that number.
        Id = reader.GetNotNullUInt32("EnclosureInfoID");
        this.SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
        this.enclosureType = (EnclosureType)reader.GetNotNullInt32("EnclosureTypeID");
        this.isTVMSupported = reader.GetBool("ISTVMSUPPORTED");
    }

    /// <summary>
    /// Null until EnclosureDevicePositionInfos is first read; after that it always holds a
    /// collection.
    /// </summary>
    private ReadOnlyCollection<EnclosureDevicePositionInfo> enclosureDevicePositionInfos;
    private EnclosureType enclosureType;
    private bool isTVMSupported;
}
