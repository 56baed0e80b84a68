/*
 * Groups EnclosureType values into overlapping families through extension predicates, so callers
 * can ask whether a type is a panel, processor, hub, server or PowerPak-style module instead of
 * comparing enum members themselves. Each predicate is a switch or an equality chain over fixed
 * members and holds no state. Several predicates build on others: IsAthenaProcessor joins
 * IsPhoenixLightingHub and IsClearConnectTypeXHub, and IsNetworkEquipment folds in the server,
 * processor and hub checks. Because the families overlap (EmergencyPanel is both an emergency
 * panel and a Phoenix lighting hub), adding a member to one switch can change the answer of every
 * predicate that calls it. GetDefaultNameNumLength is the only method here that returns a number
 * rather than a flag.
 */
using System;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// This file contains extension methods used to verify the enclosure type after cross check with conditions involving properties that are available dyanamically during implementation of other features
    /// This file will contain all documentation releated to the extension methods
    /// </summary>
    public static class EnclosureTypeExtensionMethods 
    {
        /// <summary>
        /// API to check if EnclosureId given as function parameter has QS Panel as enclosure
        /// </summary>
        /// <param name="enclosureType">EnclosureId being checked</param>
        /// <returns>Boolean responce based on if enclosure id is of Panel type or not.</returns>
        public static bool DoesSupportQSInterfaceForPanel(this EnclosureType enclosureType)
        {
            // SoftSwitchPanel, DimmingPanel, LPDimmingPanel and SpecGradePanel are also power
            // panels. HighVoltageControl appears only here and GenericPanel appears only in
            // IsAPowerPanel, so the two sets cannot be swapped for each other.
            switch (enclosureType)
            {
                case EnclosureType.DimmingPanel:
                case EnclosureType.LPDimmingPanel:
                case EnclosureType.SoftSwitchPanel:
                case EnclosureType.HighVoltageControl:
                case EnclosureType.SpecGradePanel:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// API to check if enclosure is emergency panel type
        /// </summary>
        /// <param name="enclosureType"></param>
        /// <returns>boolean True if is EmergencyPanel type.</returns>
        public static bool IsEmergencyPanel(this EnclosureType enclosureType)
        {
            // EmergencyPanel also returns true from IsPhoenixLightingHub, which makes it an Athena
            // processor and PoE-capable as well. Q_POE_PNL_EM reaches PoE support through its own
            // comparison in IsPowerOverEthernetSupported.
            switch (enclosureType)
            {
                case EnclosureType.EmergencyPanel:
                case EnclosureType.Q_POE_PNL_EM:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines if the current enclosure type is a panel enclosure type 
        /// </summary>
        /// <param name="enclosureType"></param>
        /// <returns></returns>
        public static bool IsDeviceContainer(this EnclosureType enclosureType)
        {
            // Only ThirdPartyPanel and myRoomPanel qualify here; the dimming and switching panels
            // are picked out by DoesSupportQSInterfaceForPanel and IsAPowerPanel instead.
            switch (enclosureType)
            {
                case EnclosureType.ThirdPartyPanel:
                case EnclosureType.myRoomPanel:
                    return true;
                default:
                    return false;
            }
        }

        // ******************************************** PowerPanels**
        /// <summary>
        /// API checks if the enclosure type given is power panel
        /// </summary>
        /// <param name="enclosureType"></param>
        /// <returns></returns>
        public static bool IsAPowerPanel(this EnclosureType enclosureType)
        {
            // Any member not listed, including HighVoltageControl and the emergency panels, falls
            // through to false.
            switch (enclosureType)
            {
                case EnclosureType.SoftSwitchPanel:
                case EnclosureType.DimmingPanel:
                case EnclosureType.LPDimmingPanel:
                case EnclosureType.SpecGradePanel:
                case EnclosureType.GenericPanel:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// API to check if EnclosureType passed as parameter is Powerpak types but not Limelight ,Hush and Design Pro device types
        /// </summary>
        /// <param name="enclosureType"></param>
        /// <returns></returns>
        public static bool IsPowerPakOrQSM(this EnclosureType enclosureType)
        {
            // QSM and DoorbellQSM are accepted first. Every other type goes on to the PowerPak
            // list, so this set is the IsPowerPak set plus those two.
            switch (enclosureType)
            {
                case EnclosureType.QSM:
                case EnclosureType.DoorbellQSM:
                    return true;
            }

            // The switch above has no default case, so every unmatched type reaches this call
            // instead of returning false.
            return IsPowerPak(enclosureType);
        }

        /// <summary>
        /// API to check if EnclosureType passed as parameter is Powerpak types but not Limelight ,Hush and Design Pro device types
        /// </summary>
        /// <param name="enclosureType"></param>
        /// <returns></returns>
        public static bool IsPowerPak(this EnclosureType enclosureType)
        {
            // KiwiFixtureController and ViveInlineDimmer are grouped with the PowPak members. Both
            // fixture-controller types and both relay types are listed here, so
            // IsPowerPakFixtureController and IsPowPakRelay pick out subsets of this list rather
            // than adding to it.
            switch (enclosureType)
            {
                case EnclosureType.PowPakCCO:
                case EnclosureType.PowPakEco:
                case EnclosureType.PowPakRelay:
                case EnclosureType.PowPakZeroToTen:
                case EnclosureType.PowPakPhaseControl:
                case EnclosureType.PowPakFCJZeroToTen:
                case EnclosureType.PowPakFCJEco:
                case EnclosureType.KiwiFixtureController:
                case EnclosureType.PowPak20A:
                case EnclosureType.ViveInlineDimmer:
                case EnclosureType.PowPakDali:
                    return true;
                default:
                    return false;
            }
        }


        ///<summary>
        ///API to check if EnclosureType needs to be considered under PowerPakRelay
        ///We need it as of now seperately becasue PowerPak40 is enclosure of subtype also 
        ///</summary>
        public static bool IsPowPakRelay(this EnclosureType enclosureType)
        {
            // PowPak20A counts as a relay alongside PowPakRelay, so relay-specific handling that
            // goes through this check covers both members.
            switch (enclosureType)
            {
                case EnclosureType.PowPakRelay:
                case EnclosureType.PowPak20A:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// API checks if EnclosureType is PowerPak Fixture Controller type 
        /// </summary>
        /// <param name="enclosureType"></param>
        /// <returns></returns>
        public static bool IsPowerPakFixtureController(this EnclosureType enclosureType)
        {
            // Both members are also in IsPowerPak, so this check narrows that set and does not
            // extend it.
            switch (enclosureType)
            {
                case EnclosureType.PowPakFCJZeroToTen:
                case EnclosureType.PowPakFCJEco:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// API verifies if enclosure id passed as parameter is shade group type
        /// </summary>
        /// <param name="enclosureType"></param>
        /// <returns></returns>
        public static bool IsShadeGroup(this EnclosureType enclosureType)
        {
            // A shade-group type also makes IsAutoAdded and IsDeviceTemplateNotSupported return
            // true.
            switch (enclosureType)
            {
                case EnclosureType.QSShadeGroup:
                case EnclosureType.QEDShadeGroup:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// API verifies if enclosure id passed as parameter is quantum(QP2) or Phoenix control station type
        /// </summary>
        /// <param name="enclosureType"></param>
        /// <returns></returns>
        public static bool IsQuantumOrPhoenixProc(this EnclosureType enclosureType)
        {
            // Union of the Quantum list (LightingHub, QP4LightingHub, QP2LightingHub,
            // QSDinRailPanel) and the Phoenix list, which brings in QSDinRailPanel120V,
            // AthenaDinRailPanel and EmergencyPanel as well.
            return IsQuantumProcessor(enclosureType)
                   || (IsPhoenixLightingHub(enclosureType));
        }


        /// <summary>
        /// myRoomLV16 counts as a processor alongside myRoomProcessor, and both therefore count as
        /// network equipment through IsNetworkEquipment.
        /// </summary>
        public static bool IsMyRoomProcessor(this EnclosureType enclosureType)
        {
            switch (enclosureType)
            {
                case EnclosureType.myRoomProcessor:
                case EnclosureType.myRoomLV16:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// API verifies if enclosure id passed as parameter is Phoenix Control station type
        /// </summary>
        /// <param name="enclosureType"></param>
        /// <returns></returns>
        public static bool IsPhoenixLightingHub(this EnclosureType enclosureType)
        {
            // EmergencyPanel is listed here, so IsAthenaProcessor, IsQuantumOrPhoenixProc,
            // IsPowerOverEthernetSupported and IsNetworkEquipment all return true for it.
            switch (enclosureType)
            {
                case EnclosureType.PhoenixLightingHub1Link:
                case EnclosureType.PhoenixLightingHub2Link:
                case EnclosureType.PhoenixLightingHub2Link1Ethernet:
                case EnclosureType.QSDinRailPanel120V:
                case EnclosureType.AthenaDinRailPanel:
                case EnclosureType.EmergencyPanel:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// API verifies if enclosure id passed as parameter is Athena type
        /// </summary>
        /// <param name="enclosureType"></param>
        /// <returns></returns>
        public static bool IsAthenaProcessor(this EnclosureType enclosureType)
        {

            // Adds the ClearConnect type X hubs (PhoenixWirelessHub and JanusProcessor) to the
            // Phoenix lighting hubs. JanusProcessor is therefore an Athena processor here and also
            // a processor through IsProcessor.
            return IsPhoenixLightingHub(enclosureType) || IsClearConnectTypeXHub(enclosureType);

        }

        /// <summary>
        /// API verifies if enclosure id passed as parameter is Quantum(QP2) type
        /// </summary>
        /// <param name="enclosureType"></param>
        /// <returns></returns>
        public static bool IsQuantumProcessor(this EnclosureType enclosureType)
        {
            // QSDinRailPanel is listed here, while QSDinRailPanel120V and AthenaDinRailPanel
            // belong to the Phoenix list. IsQSDinRailPanel still groups all three together.
            switch (enclosureType)
            {
                case EnclosureType.LightingHub:
                case EnclosureType.QP4LightingHub:
                case EnclosureType.QP2LightingHub:
                case EnclosureType.QSDinRailPanel:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// This method checks if the enclosure type supports Power over Ethernet
        /// This is checked from the list of athena processors or by the enclosure type
        /// </summary>
        /// <param name="enclosureType"></param>
        /// <returns></returns>
        public static bool IsPowerOverEthernetSupported(this EnclosureType enclosureType)
        {
            // True for every Athena processor and for the two Q_POE panel types. For example,
            // EmergencyPanel passes through IsAthenaProcessor, and Q_POE_PNL_EM passes through the
            // direct comparison.
            return IsAthenaProcessor(enclosureType) || enclosureType == EnclosureType.Q_POE_Panel || enclosureType == EnclosureType.Q_POE_PNL_EM;
        }

        /// <summary>
        /// This method checks if is server or PC
        /// </summary>
        /// <param name="enclosureDeviceType"></param>
        /// <returns></returns>
        public static bool IsServerOrPc(this EnclosureType enclosureDeviceType)
        {
            // PMSServer is not listed here even though IsServer includes it, so it is a server but
            // not a server-or-PC.
            switch (enclosureDeviceType)
            {
                case EnclosureType.Server:
                case EnclosureType.ViveServer:
                case EnclosureType.PCDesktop:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Do not change this name. Use by castle windsor as filter criteria
        /// This function is used by data loader factory to create data loaders which are autogenerated.
        /// </summary>
        /// <param name="enclosureType"></param>
        /// <returns></returns>
        public static bool IsAutoAdded(this EnclosureType enclosureType)
        {
            // True when any clause holds: a shade group, PowerPack, DeviceSpecificPowerSupply, or
            // a controller that cannot exist without load. For example, OblaniaFixtureController
            // makes CanIntegratedControllerExistWithoutLoad false, so the negation adds it, while
            // DimmingPanel fails all four clauses and returns false.
            return (IsShadeGroup(enclosureType)) || (enclosureType == EnclosureType.PowerPack) || (enclosureType == EnclosureType.DeviceSpecificPowerSupply) || !(CanIntegratedControllerExistWithoutLoad(enclosureType));
        }

        /// <summary>
        /// API to determine if integrated power controller can exist without load attached
        /// This API add Enclosure types of camp controllers which can exist without load
        /// and will be used in subsequent features to add additional enclosure type
        /// to this check
        /// </summary>
        /// <param name="enclosureType"></param>
        /// <returns></returns>
        public static bool CanIntegratedControllerExistWithoutLoad(this EnclosureType enclosureType)
        {
            // False only for the two Limelight radio modules, OblaniaFixtureController and
            // HerculesIntegratedController. Every other type returns true, including types that
            // are not integrated controllers at all.
            return !(enclosureType.IsLimelightRadioModule() || enclosureType == EnclosureType.OblaniaFixtureController || enclosureType == EnclosureType.HerculesIntegratedController);
        }

        public static bool IsLimelightRadioModule(this EnclosureType enclosureType)
        {
            return enclosureType == EnclosureType.LimelightRadioModule || enclosureType == EnclosureType.LimelightRadioSensorModule;
        }

        public static bool IsDeviceTemplateNotSupported(this EnclosureType enclosureType)
        {
            // Matches IsAutoAdded without its load clause, so the radio modules and fixture
            // controllers that IsAutoAdded accepts are not excluded here.
            return (enclosureType.IsShadeGroup()) || (enclosureType == EnclosureType.PowerPack) || (enclosureType == EnclosureType.DeviceSpecificPowerSupply);
        }

        public static bool CanBeIncludedInQuantumSelectPackage(this EnclosureType enclosureType)
        {
            // QP2LightingHub and QSDinRailPanel pass IsQuantumProcessor but are left out of this
            // package check.
            switch (enclosureType)//Add new hubs to QSP if it is needed in future
            {
                case EnclosureType.LightingHub:
                case EnclosureType.QP4LightingHub:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsQuantumHub(this EnclosureType enclosureType)
        {
            // Differs from both IsQuantumProcessor and CanBeIncludedInQuantumSelectPackage: here
            // QP2LightingHub counts as a hub and QP4LightingHub does not.
            return (enclosureType == EnclosureType.LightingHub) || (enclosureType == EnclosureType.QP2LightingHub);
        }

        /// <summary>
        /// Api to check if load control adds address when added to power panel
        /// </summary>
        /// <param name="enclosureType"></param>
        /// <returns></returns>
        public static bool TakesAddressOnPowerPanelLink(this EnclosureType enclosureType)
        {
            // Every type except EmergencyLightingInterface returns true, including types that
            // never sit on a power panel.
            return (!(enclosureType == EnclosureType.EmergencyLightingInterface));
        }

        /// <summary>
        /// API to chec if control is HVAC controller 
        /// </summary>
        /// <param name="enclosureType"></param>
        /// <returns></returns>
        public static bool IsHVACController(this EnclosureType enclosureType)
        {
            return (enclosureType == EnclosureType.HVACController);
        }

        /// <summary>
        /// Check if control passed is myRoomPanel
        /// </summary>
        /// <param name="enclosureType"></param>
        /// <returns></returns>
        public static bool IsMyRoomPanel(this EnclosureType enclosureType)
        {
            return (enclosureType == EnclosureType.myRoomPanel);
        }

        public static bool IsEnergyTriPakHub(this EnclosureType enclosureType)
        {
            // Both hubs also count as network equipment and get a one-digit default name length.
            return (enclosureType == EnclosureType.EnergiTriPakHub || enclosureType == EnclosureType.IrvineViveHub);
        }

        /// <summary>
        /// API to return number of digits in string value of the integer
        /// </summary>
        /// <param name="enclosureType"></param>
        /// <returns></returns>
        public static int GetDefaultNameNumLength(this EnclosureType enclosureType)
        {
            // Three is the default for any type not named below. For example, a DimmingPanel keeps
            // 3, a ViveServer gets 0 and a OblaniaN3 gets 1.
            int length = 3;
            switch (enclosureType)
            {
                case EnclosureType.Server:
                case EnclosureType.PMSServer:
                case EnclosureType.ViveServer:
                    length = 0;
                    break;
                case EnclosureType.DigitalFlourescentController:
                case EnclosureType.myRoomProcessor:
                case EnclosureType.EnergiTriPakHub:
                case EnclosureType.QSDinRailPanel:
                case EnclosureType.ThirdPartyPanel:
                case EnclosureType.IrvineViveHub:
                case EnclosureType.OblaniaN4Hub:
                case EnclosureType.OblaniaN3:
                case EnclosureType.PegasusN3:
                case EnclosureType.QSDinRailPanel120V:
                case EnclosureType.KitKatPowerSupply:
                case EnclosureType.AthenaDinRailPanel:
                case EnclosureType.HotelIntegrationAppliance:
                case EnclosureType.OrvisFloorWashController:
                    length = 1;
                    break;
            }
            return length;
        }

        /// <summary>
        /// Union of the residential DinRailPanel and the three QS DIN-rail types, which
        /// IsResiDinRailPanel and IsQSDinRailPanel split apart.
        /// </summary>
        public static bool IsDinRailPanel(this EnclosureType enclosureType)
        {
            switch (enclosureType)
            {
                case EnclosureType.DinRailPanel:
                case EnclosureType.QSDinRailPanel:
                case EnclosureType.AthenaDinRailPanel:
                case EnclosureType.QSDinRailPanel120V:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsResiDinRailPanel(this EnclosureType enclosureType)
        {
            switch (enclosureType)
            {
                case EnclosureType.DinRailPanel:
                    return true;

                default:
                    return false;
            }
        }

        public static bool IsQSDinRailPanel(this EnclosureType enclosureType)
        {
            switch (enclosureType)
            {
                case EnclosureType.QSDinRailPanel:
                case EnclosureType.AthenaDinRailPanel:
                case EnclosureType.QSDinRailPanel120V:
                    return true;

                default:
                    return false;
            }
        }

        public static bool IsLoadInterface(this EnclosureType enclosureType)
        {
            return (enclosureType == EnclosureType.PowerInterface || enclosureType == EnclosureType.Ballast);
        }

        public static bool IsNetworkEquipment(this EnclosureType enclosureType)
        {
            // Pulls in servers, Quantum and Phoenix processors (so EmergencyPanel counts), myRoom
            // processors and the EnergiTriPak and IrvineVive hubs, plus PCDesktop, SetUpKit,
            // ThirdPartyDevice and ProgrammingJack.
            return (enclosureType == EnclosureType.PCDesktop) || (IsServer(enclosureType)) ||
                   (enclosureType == EnclosureType.SetUpKit) || (enclosureType == EnclosureType.ThirdPartyDevice) ||
                   (IsQuantumOrPhoenixProc(enclosureType)) || (enclosureType == EnclosureType.ProgrammingJack) ||
                   (IsMyRoomProcessor(enclosureType)) || (IsEnergyTriPakHub(enclosureType));
        }

        public static bool IsServer(this EnclosureType enclosureType)
        {
            // Includes PMSServer, which IsServerOrPc leaves out.
            return (enclosureType == EnclosureType.Server) || (enclosureType == EnclosureType.PMSServer) ||
                   (enclosureType == EnclosureType.ViveServer);
        }

        public static bool IsProcessor(this EnclosureType enclosureType)
        {
            // The flag starts false and is set only when the type is Processor,
            // GRAFIKHCustomRoomControllerPanel or JanusProcessor.
            bool isProcessor = false;
            if (enclosureType == EnclosureType.Processor || 
                (enclosureType == EnclosureType.GRAFIKHCustomRoomControllerPanel || enclosureType == EnclosureType.JanusProcessor))
                isProcessor = true;
            return isProcessor;
        }

        public static bool IsOblaniaNode(this EnclosureType enclosureType)
        {
            // OblaniaFixtureController is a node here but not a load controller, while PegasusN3 is
            // a load controller but not a node, so the two checks share only OblaniaN3.
            return enclosureType == EnclosureType.OblaniaN3 || enclosureType == EnclosureType.OblaniaFixtureController;
        }
        public static bool IsModelNumberContainedInToolBoxName(this EnclosureType enclosureType)
        {
            return enclosureType == EnclosureType.PhoenixWirelessHub || enclosureType == EnclosureType.Q_POE_Panel || enclosureType == EnclosureType.JanusProcessor;
        }
        public static bool IsOblaniaLoadController(this EnclosureType enclosureType)
        {
            return enclosureType == EnclosureType.OblaniaN3 || enclosureType == EnclosureType.PegasusN3;
        }
        public static bool IsKitKatPowerSupply(this EnclosureType enclosureType)
        {
            return enclosureType == EnclosureType.KitKatPowerSupply;
        }
        public static bool IsOrvisFloorWashController(this EnclosureType enclosureType)
        {
            return enclosureType == EnclosureType.OrvisFloorWashController;
        }
        public static bool IsCCXCompatible(this EnclosureType enclosureType)
        {
            // Any of these three types returns true here, and each is also covered by a narrower
            // check: IsKitKatPowerSupply, IsOrvisFloorWashController, or IsOblaniaLoadController for
            // PegasusN3.
            return enclosureType == EnclosureType.KitKatPowerSupply || enclosureType == EnclosureType.PegasusN3 || enclosureType == EnclosureType.OrvisFloorWashController;
        }
        public static bool IsClearConnectTypeXHub(this EnclosureType enclosureType)
        {
            return enclosureType == EnclosureType.PhoenixWirelessHub || enclosureType == EnclosureType.JanusProcessor;
        }

        public static bool IsOblaniaHubOrNode(this EnclosureType enclosureType)
        {
            // OblaniaN4Hub joins OblaniaN3 here, while OblaniaFixtureController is not included.
            return enclosureType == EnclosureType.OblaniaN3 || enclosureType == EnclosureType.OblaniaN4Hub;
        }

        /// <summary>
        /// This method determines whether the Telneria eli should be assigned to the whole unit so that compliance level can be auto-set to compliant
        /// </summary>
        /// <param name="enclosureType"></param>
        /// <returns></returns>
        public static bool ShouldTelneriaEliAssignToWholeUnit(this EnclosureType enclosureType)
        {
            // QP2LightingHub and QSDinRailPanel120V return true directly. Every other type defers
            // to IsEmergencyPanel, so EmergencyPanel and Q_POE_PNL_EM qualify as well.
            switch (enclosureType)
            {
                case EnclosureType.QP2LightingHub:
                case EnclosureType.QSDinRailPanel120V:
                    return true;
                default:
                    return IsEmergencyPanel(enclosureType);
            }
        }

        public static bool IsJanusProcessor(this EnclosureType enclosureType)
        {
            return enclosureType == EnclosureType.JanusProcessor;
        }
    }
}
