/*
 * Turns the runtime state of areas, enclosures, links, processors and devices into report values:
 * response states, display names, type labels, loop addresses, sensor connection numbers and shade
 * settings. The three RequestHardwareStatus variants share one switch on object type but read
 * different aggregate properties from the runtime object, and only the ballast variant ends with
 * the recursive unaddressed-ballast search at the bottom of the class. The name builders add a
 * bracketed serial-number string from a private helper and localized text from one shared string
 * reader, created when the type is first used. Shade alignment solves two linear equations built
 * from the close limit and the supplied limits, and the bounds for its results come from a
 * streamed XML settings file with hard-coded fallbacks. Every member is static, and the string
 * reader is the only state.
 */
namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    using Belridor.Gulliver.CoreInfrastructure.Configuration;
    using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// Runtime Utility functions
    /// </summary>
    public class RuntimeUtilities
    {
        #region Private Member Variables

        /// <summary>
        /// Variable for Localized String
        /// </summary>
        private static IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        #endregion // Private Member Variables

        /// <summary>
        /// Request Hardware Status
        /// </summary>
        /// <param name="domainObject">Domain object</param>
        /// <returns>Response Recieved or not</returns>
        /// <exception cref="InvalidCastException">When cast fails</exception>
        public static DeviceResponseStateEnum RequestHardwareStatus(DomainObjectBase domainObject)
        {
            // Unknown is the result for every object type and enclosure device type the switch
            // does not handle. The two helper states are read only by the Processor branch and the
            // three-state enclosure branch.
            DeviceResponseStateEnum resultantDeviceState = DeviceResponseStateEnum.Unknown;
            DeviceResponseStateEnum responseReceived = DeviceResponseStateEnum.Unknown;
            DeviceResponseStateEnum responseReceivedForAllConnectedDevices = DeviceResponseStateEnum.Unknown;

            // Each branch casts RuntimeDomainObject to the runtime class expected for that object
            // type. A runtime object of another class throws InvalidCastException instead of
            // falling back to Unknown, so the domain object and its runtime object must match.
            switch (domainObject.ObjectType)
            {
                // Container objects report the aggregate state of everything connected to them. A
                // NotResponding aggregate is shown as Partial, so an area, enclosure, processor
                // system or link is never reported as NotResponding here. Good, Partial and
                // Unknown pass through unchanged, and the same rule repeats for the next three
                // containers.
                case ObjectType.Area:
                    resultantDeviceState = ((AreaRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecievedForAllConnectedDevices;
                    if (resultantDeviceState == DeviceResponseStateEnum.NotResponding)
                    {
                        resultantDeviceState = DeviceResponseStateEnum.Partial;
                    }

                    break;
                case ObjectType.Enclosure:
                    resultantDeviceState = ((EnclosureRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecievedForAllConnectedDevices;
                    if (resultantDeviceState == DeviceResponseStateEnum.NotResponding)
                    {
                        resultantDeviceState = DeviceResponseStateEnum.Partial;
                    }

                    break;
                case ObjectType.ProcessorSystem:
                    resultantDeviceState = ((ProcessorSystemRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecievedForAllConnectedDevices;
                    if (resultantDeviceState == DeviceResponseStateEnum.NotResponding)
                    {
                        resultantDeviceState = DeviceResponseStateEnum.Partial;
                    }

                    break;
                case ObjectType.Link:
                    resultantDeviceState = ((LinkRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecievedForAllConnectedDevices;
                    if (resultantDeviceState == DeviceResponseStateEnum.NotResponding)
                    {
                        resultantDeviceState = DeviceResponseStateEnum.Partial;
                    }

                    break;
                // Switch-leg controllers and motorized shades share the control-station runtime
                // class and report only their own response, with no aggregate of connected
                // devices.
                case ObjectType.SwitchLegController:
                    resultantDeviceState = ((ControlStationDeviceRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecieved;
                    break;
                case ObjectType.MotorizedShade:
                    resultantDeviceState = ((ControlStationDeviceRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecieved;
                    break;
                // A processor combines its own response with the aggregate of its connected
                // devices. Its own NotResponding or Unknown wins outright, and only when it
                // answered Good does the aggregate choose between Good and Partial. Example: own
                // Good with aggregate NotResponding gives Partial; own NotResponding with
                // aggregate Good gives NotResponding.
                case ObjectType.Processor:
                    responseReceived = ((ProcessorRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecieved;
                    responseReceivedForAllConnectedDevices = ((ProcessorRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecievedForAllConnectedDevices;
                    // An own response of Partial matches no case and leaves the result at its
                    // starting value of Unknown.
                    switch (responseReceived)
                    {
                        case DeviceResponseStateEnum.NotResponding:
                            resultantDeviceState = DeviceResponseStateEnum.NotResponding;
                            break;
                        case DeviceResponseStateEnum.Unknown:
                            resultantDeviceState = DeviceResponseStateEnum.Unknown;
                            break;
                        case DeviceResponseStateEnum.Good:
                            if (responseReceivedForAllConnectedDevices == DeviceResponseStateEnum.Good)
                            {
                                resultantDeviceState = DeviceResponseStateEnum.Good;
                            }
                            else
                            {
                                resultantDeviceState = DeviceResponseStateEnum.Partial;
                            }

                            break;
                    }

                    break;
                case ObjectType.EnclosureDevice:
                    // Enclosure devices are sorted by the model's EnclosureDeviceType, so the
                    // domain object must also be a DomainDeviceBase with model info and enclosure
                    // device info; the cast throws otherwise.
                    EnclosureDeviceType enclosureDeviceType = ((DomainDeviceBase)domainObject).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType;
                    switch (enclosureDeviceType)
                    {
                        // These types are judged by their own response alone. Devices connected
                        // below them do not change the result, even when they are not responding.
                        case EnclosureDeviceType.SwitchedLBMLoop:
                        case EnclosureDeviceType.SwitchedLBMLoopSessile:
                        case EnclosureDeviceType.LoadDecoder:
                        case EnclosureDeviceType.DaliCts:
                        case EnclosureDeviceType.QSM:
                        case EnclosureDeviceType.BIOSLoop:
                        case EnclosureDeviceType.CCOModule:
                        case EnclosureDeviceType.Processor:
                        case EnclosureDeviceType.QTouchEnclosures:
                        case EnclosureDeviceType.MasterPhotoSensorModule:
                        case EnclosureDeviceType.RA2MotionWall:
                        case EnclosureDeviceType.DimmingLoop:
                        case EnclosureDeviceType.Eliteserver:
                        case EnclosureDeviceType.ExternalPhotoSensor:
                        case EnclosureDeviceType.ExternalPhotoSensorSW:
                        case EnclosureDeviceType.PAR38PhotoSensorModule:
                        case EnclosureDeviceType.QuantumLoadServer:
                        case EnclosureDeviceType.RA2MotionCeiling:
                        case EnclosureDeviceType.ESNModule:
                        case EnclosureDeviceType.IntellipakHub:
                        case EnclosureDeviceType.IntellipakQL:
                        case EnclosureDeviceType.DIN24XDimmerModule:
                        case EnclosureDeviceType.ESN:
                        case EnclosureDeviceType.BIOSModule:
                        case EnclosureDeviceType.DIN3XNDividerModule:
                        case EnclosureDeviceType.DIN6XNDividerModule:
                        case EnclosureDeviceType.RA2MotionSwitch:
                        case EnclosureDeviceType.DIN24XSpaceConditioningModule:
                        case EnclosureDeviceType.RA2PhantomLoadServer:
                        case EnclosureDeviceType.Q4B4:
                        case EnclosureDeviceType.Q4B4TwoProto:
                        case EnclosureDeviceType.Q6B6Eclipse:
                        case EnclosureDeviceType.Q10B10Eclipse:
                        case EnclosureDeviceType.DIN12XNDividerModule:
                        case EnclosureDeviceType.DIN12XNQuantumDividerModule:
                        case EnclosureDeviceType.QTTouchEnclosures:
                        case EnclosureDeviceType.QTSynergies:
                        case EnclosureDeviceType.QuantumDynetGateway:
                        case EnclosureDeviceType.BIOS:
                        case EnclosureDeviceType.QSPanel:
                            // The runtime object must be an EnclosureDeviceRuntimeDomainObject for
                            // every enclosure device type handled here.
                            resultantDeviceState = ((EnclosureDeviceRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecieved;
                            break;

                        // Relay and low-voltage loops report only the aggregate of their connected
                        // devices, not their own response. Unlike the container cases, a
                        // NotResponding aggregate is returned as it is and is not turned into
                        // Partial.
                        case EnclosureDeviceType.DimmingRelayLoop:
                        case EnclosureDeviceType.LowVoltageLoop:
                            resultantDeviceState = ((EnclosureDeviceRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecievedForAllConnectedDevices;
                            break;

                        #region ThreeStateFramework

                        // Ballast-hosting loop types use the same own-then-aggregate rule as
                        // processors, with one product-dependent exception in the Good case.
                        case EnclosureDeviceType.BallastLoop:
                        case EnclosureDeviceType.DALILoop:
                        case EnclosureDeviceType.EcoSysLoop:
                        case EnclosureDeviceType.EcoSysESN:
                        case EnclosureDeviceType.ModIVDALi4Port:
                        case EnclosureDeviceType.ModIVDALi2Port:
                            // Both values come from the same runtime object: ResponseRecieved is
                            // the device's own answer, and the aggregate covers what is connected
                            // to it.
                            responseReceived = ((EnclosureDeviceRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecieved;
                            responseReceivedForAllConnectedDevices = ((EnclosureDeviceRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecievedForAllConnectedDevices;
                            switch (responseReceived)
                            {
                                case DeviceResponseStateEnum.NotResponding:
                                    resultantDeviceState = DeviceResponseStateEnum.NotResponding;
                                    break;
                                case DeviceResponseStateEnum.Unknown:
                                    resultantDeviceState = DeviceResponseStateEnum.Unknown;
                                    break;
                                case DeviceResponseStateEnum.Good:
                                    {
                                        // When the configured product type passes this check, a
                                        // device that answered Good is reported Good whatever its
                                        // connected devices report. On those products these loop
                                        // types can never yield Partial through this method.
                                        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                                        {
                                            resultantDeviceState = DeviceResponseStateEnum.Good;
                                        }
                                        else if (responseReceivedForAllConnectedDevices == DeviceResponseStateEnum.Good)
                                        {
                                            resultantDeviceState = DeviceResponseStateEnum.Good;
                                        }
                                        else
                                        {
                                            resultantDeviceState = DeviceResponseStateEnum.Partial;
                                        }
                                    }

                                    break;
                            }

                            break;
                        #endregion // ThreeStateFramework
                        // Enclosure device types not listed above keep the initial Unknown.
                        default:
                            break;
                    }

                    break;
                default:
                    //// if other domain objects are added to the canvas, then we need to check for remaining device types.
                    break;
            }

            return resultantDeviceState;
        }

        /// <summary>
        /// Request Hardware Status without ballasts
        /// </summary>
        /// <param name="domainObject">Domain object</param>
        /// <returns>Response Recieved or not</returns>
        /// <exception cref="InvalidCastException">When cast fails</exception>
        public static DeviceResponseStateEnum RequestHardwareStatusWithoutBallasts(DomainObjectBase domainObject)
        {
            // Same structure as RequestHardwareStatus, but areas, enclosures, links and processors
            // read the aggregate that leaves ballasts out, so a failing ballast does not lower
            // their state.
            DeviceResponseStateEnum resultantDeviceState = DeviceResponseStateEnum.Unknown;
            DeviceResponseStateEnum responseReceived = DeviceResponseStateEnum.Unknown;
            DeviceResponseStateEnum responseReceivedForAllConnectedDevices = DeviceResponseStateEnum.Unknown;

            switch (domainObject.ObjectType)
            {
                // As in the other variants, a NotResponding aggregate for a container becomes
                // Partial, so a container never reads NotResponding here.
                case ObjectType.Area:
                    resultantDeviceState = ((AreaRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseReceivedForAllConnectedDevicesWithoutBallasts;
                    if (resultantDeviceState == DeviceResponseStateEnum.NotResponding)
                    {
                        resultantDeviceState = DeviceResponseStateEnum.Partial;
                    }

                    break;
                case ObjectType.Enclosure:
                    resultantDeviceState = ((EnclosureRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseReceivedForAllConnectedDevicesWithoutBallasts;
                    if (resultantDeviceState == DeviceResponseStateEnum.NotResponding)
                    {
                        resultantDeviceState = DeviceResponseStateEnum.Partial;
                    }

                    break;
                case ObjectType.ProcessorSystem:
                    resultantDeviceState = ((ProcessorSystemRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecievedForAllConnectedDevices;
                    if (resultantDeviceState == DeviceResponseStateEnum.NotResponding)
                    {
                        resultantDeviceState = DeviceResponseStateEnum.Partial;
                    }

                    break;
                case ObjectType.Link:
                    // Links read the ballast-free aggregate and apply the same Partial rule as
                    // areas and enclosures.
                    resultantDeviceState = ((LinkRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseReceivedForAllConnectedDevicesWithoutBallasts;
                    if (resultantDeviceState == DeviceResponseStateEnum.NotResponding)
                    {
                        resultantDeviceState = DeviceResponseStateEnum.Partial;
                    }

                    break;
                case ObjectType.SwitchLegController:
                    resultantDeviceState = ((ControlStationDeviceRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecieved;
                    break;
                case ObjectType.MotorizedShade:
                    resultantDeviceState = ((ControlStationDeviceRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecieved;
                    break;
                // A processor's own NotResponding or Unknown wins; if it answered Good, the
                // ballast-free aggregate chooses between Good and Partial. There is no
                // product-type exception in this branch.
                case ObjectType.Processor:
                    responseReceived = ((ProcessorRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecieved;
                    responseReceivedForAllConnectedDevices = ((ProcessorRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseReceivedForAllConnectedDevicesWithoutBallasts;
                    switch (responseReceived)
                    {
                        case DeviceResponseStateEnum.NotResponding:
                            resultantDeviceState = DeviceResponseStateEnum.NotResponding;
                            break;
                        case DeviceResponseStateEnum.Unknown:
                            resultantDeviceState = DeviceResponseStateEnum.Unknown;
                            break;
                        case DeviceResponseStateEnum.Good:
                            if (responseReceivedForAllConnectedDevices == DeviceResponseStateEnum.Good)
                            {
                                resultantDeviceState = DeviceResponseStateEnum.Good;
                            }
                            else
                            {
                                resultantDeviceState = DeviceResponseStateEnum.Partial;
                            }

                            break;
                    }

                    break;
                // In this variant every listed enclosure device type, the ballast and DALI loop
                // types included, is judged only by its own response, so ballast state never
                // reaches the result.
                case ObjectType.EnclosureDevice:
                    EnclosureDeviceType enclosureDeviceType = ((DomainDeviceBase)domainObject).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType;
                    switch (enclosureDeviceType)
                    {
                        case EnclosureDeviceType.SwitchedLBMLoop:
                        case EnclosureDeviceType.BallastLoop:
                        case EnclosureDeviceType.SwitchedLBMLoopSessile:
                        case EnclosureDeviceType.LoadDecoder:
                        case EnclosureDeviceType.DaliCts:
                        case EnclosureDeviceType.QSM:
                        case EnclosureDeviceType.BIOSLoop:
                        case EnclosureDeviceType.CCOModule:
                        case EnclosureDeviceType.Processor:
                        case EnclosureDeviceType.QTouchEnclosures:
                        case EnclosureDeviceType.MasterPhotoSensorModule:
                        case EnclosureDeviceType.DALILoop:
                        case EnclosureDeviceType.RA2MotionWall:
                        case EnclosureDeviceType.DimmingLoop:
                        case EnclosureDeviceType.EcoSysLoop:
                        case EnclosureDeviceType.Eliteserver:
                        case EnclosureDeviceType.ExternalPhotoSensor:
                        case EnclosureDeviceType.ExternalPhotoSensorSW:
                        case EnclosureDeviceType.PAR38PhotoSensorModule:
                        case EnclosureDeviceType.QuantumLoadServer:
                        case EnclosureDeviceType.RA2MotionCeiling:
                        case EnclosureDeviceType.ESNModule:
                        case EnclosureDeviceType.IntellipakHub:
                        case EnclosureDeviceType.IntellipakQL:
                        case EnclosureDeviceType.DIN24XDimmerModule:
                        case EnclosureDeviceType.ESN:
                        case EnclosureDeviceType.BIOSModule:
                        case EnclosureDeviceType.DIN3XNDividerModule:
                        case EnclosureDeviceType.DIN6XNDividerModule:
                        case EnclosureDeviceType.EcoSysESN:
                        case EnclosureDeviceType.RA2MotionSwitch:
                        case EnclosureDeviceType.DIN24XSpaceConditioningModule:
                        case EnclosureDeviceType.RA2PhantomLoadServer:
                        case EnclosureDeviceType.ModIVDALi4Port:
                        case EnclosureDeviceType.Q4B4:
                        case EnclosureDeviceType.Q4B4TwoProto:
                        case EnclosureDeviceType.Q6B6Eclipse:
                        case EnclosureDeviceType.Q10B10Eclipse:
                        case EnclosureDeviceType.DIN12XNDividerModule:
                        case EnclosureDeviceType.ModIVDALi2Port:
                        case EnclosureDeviceType.DIN12XNQuantumDividerModule:
                        case EnclosureDeviceType.QTTouchEnclosures:
                        case EnclosureDeviceType.QTSynergies:
                        case EnclosureDeviceType.QuantumDynetGateway:
                        case EnclosureDeviceType.BIOS:
                        case EnclosureDeviceType.QSPanel:
                            // Only the device's own response is read; its connected devices and
                            // their aggregate are ignored for every type in this list.
                            resultantDeviceState = ((EnclosureDeviceRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecieved;
                            break;
                        // Any type not listed, including DimmingRelayLoop and LowVoltageLoop,
                        // keeps the initial Unknown.
                        default:
                            break;
                    }

                    break;
                default:
                    //// if other domain objects are added to the canvas, then we need to check for remaining device types.
                    break;
            }

            return resultantDeviceState;
        }

        /// <summary>
        /// Request Hardware Status for Ballasts
        /// </summary>
        /// <param name="domainObject">Domain object</param>
        /// <returns>Response Recieved or not</returns>
        /// <exception cref="InvalidCastException">When cast fails</exception>
        public static DeviceResponseStateEnum RequestHardwareStatusForBallasts(DomainObjectBase domainObject)
        {
            // Mirrors the other two status methods with the ballast-only aggregates, then applies
            // one more check after the switch that can turn Good into Partial.
            DeviceResponseStateEnum resultantDeviceState = DeviceResponseStateEnum.Unknown;
            DeviceResponseStateEnum responseReceived = DeviceResponseStateEnum.Unknown;
            DeviceResponseStateEnum responseReceivedForAllConnectedDevices = DeviceResponseStateEnum.Unknown;

            switch (domainObject.ObjectType)
            {
                // An area, enclosure or link whose ballast aggregate is NotResponding is reported
                // as Partial, the same as in the other variants.
                case ObjectType.Area:
                    resultantDeviceState = ((AreaRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseReceivedForAllConnectedBallasts;
                    if (resultantDeviceState == DeviceResponseStateEnum.NotResponding)
                    {
                        resultantDeviceState = DeviceResponseStateEnum.Partial;
                    }

                    break;
                case ObjectType.Enclosure:
                    resultantDeviceState = ((EnclosureRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseReceivedForAllConnectedBallasts;
                    if (resultantDeviceState == DeviceResponseStateEnum.NotResponding)
                    {
                        resultantDeviceState = DeviceResponseStateEnum.Partial;
                    }

                    break;
                // The processor system case reads the general connected-device aggregate, since
                // the ballast-only aggregate is not read for this object type.
                case ObjectType.ProcessorSystem:
                    resultantDeviceState = ((ProcessorSystemRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecievedForAllConnectedDevices;
                    if (resultantDeviceState == DeviceResponseStateEnum.NotResponding)
                    {
                        resultantDeviceState = DeviceResponseStateEnum.Partial;
                    }

                    break;
                case ObjectType.Link:
                    resultantDeviceState = ((LinkRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseReceivedForAllConnectedBallasts;
                    if (resultantDeviceState == DeviceResponseStateEnum.NotResponding)
                    {
                        resultantDeviceState = DeviceResponseStateEnum.Partial;
                    }

                    break;
                case ObjectType.SwitchLegController:
                    resultantDeviceState = ((ControlStationDeviceRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecieved;
                    break;
                case ObjectType.MotorizedShade:
                    resultantDeviceState = ((ControlStationDeviceRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecieved;
                    break;
                // A processor's own NotResponding or Unknown wins; if it answered Good, its
                // ballast aggregate chooses between Good and Partial.
                case ObjectType.Processor:
                    responseReceived = ((ProcessorRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecieved;
                    responseReceivedForAllConnectedDevices = ((ProcessorRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseReceivedForAllConnectedBallasts;
                    switch (responseReceived)
                    {
                        case DeviceResponseStateEnum.NotResponding:
                            resultantDeviceState = DeviceResponseStateEnum.NotResponding;
                            break;
                        case DeviceResponseStateEnum.Unknown:
                            resultantDeviceState = DeviceResponseStateEnum.Unknown;
                            break;
                        case DeviceResponseStateEnum.Good:
                            if (responseReceivedForAllConnectedDevices == DeviceResponseStateEnum.Good)
                            {
                                resultantDeviceState = DeviceResponseStateEnum.Good;
                            }
                            else
                            {
                                resultantDeviceState = DeviceResponseStateEnum.Partial;
                            }

                            break;
                    }

                    break;
                // Only ballast-hosting loops and relay or low-voltage loops give a result here.
                // Every other enclosure device type stays Unknown, and the final check below
                // leaves Unknown untouched.
                case ObjectType.EnclosureDevice:
                    EnclosureDeviceType enclosureDeviceType = ((DomainDeviceBase)domainObject).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType;
                    switch (enclosureDeviceType)
                    {
                        case EnclosureDeviceType.BallastLoop:
                        case EnclosureDeviceType.DALILoop:
                        case EnclosureDeviceType.EcoSysLoop:
                        case EnclosureDeviceType.EcoSysESN:
                        case EnclosureDeviceType.ModIVDALi4Port:
                        case EnclosureDeviceType.ModIVDALi2Port:
                            // The own response decides NotResponding and Unknown, while the
                            // ballast aggregate only matters once the device has answered Good.
                            responseReceived = ((EnclosureDeviceRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseRecieved;
                            responseReceivedForAllConnectedDevices = ((EnclosureDeviceRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseReceivedForAllConnectedBallasts;
                            switch (responseReceived)
                            {
                                case DeviceResponseStateEnum.NotResponding:
                                    resultantDeviceState = DeviceResponseStateEnum.NotResponding;
                                    break;
                                case DeviceResponseStateEnum.Unknown:
                                    resultantDeviceState = DeviceResponseStateEnum.Unknown;
                                    break;
                                case DeviceResponseStateEnum.Good:
                                    {
                                        // On products that pass this check, a device that answered
                                        // Good is Good even if its ballast aggregate is not. The
                                        // unaddressed-ballast check after the switch can still
                                        // turn it into Partial.
                                        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                                        {
                                            resultantDeviceState = DeviceResponseStateEnum.Good;
                                        }
                                        else if (responseReceivedForAllConnectedDevices == DeviceResponseStateEnum.Good)
                                        {
                                            resultantDeviceState = DeviceResponseStateEnum.Good;
                                        }
                                        else
                                        {
                                            resultantDeviceState = DeviceResponseStateEnum.Partial;
                                        }
                                    }

                                    break;
                            }

                            break;
                        // Relay and low-voltage loops return their ballast aggregate directly,
                        // NotResponding included, with no own-response step.
                        case EnclosureDeviceType.DimmingRelayLoop:
                        case EnclosureDeviceType.LowVoltageLoop:
                            resultantDeviceState = ((EnclosureDeviceRuntimeDomainObject)domainObject.RuntimeDomainObject).ResponseReceivedForAllConnectedBallasts;
                            break;
                        // Other enclosure device types have no ballast state and remain Unknown.
                        default:
                            break;
                    }

                    break;
                default:
                    //// if other domain objects are added to the canvas, then we need to check for remaining device types.
                    break;
            }

            // Only a Good result is tested, so the recursive search never runs for Partial,
            // NotResponding or Unknown and runs at most once per call. Example: a relay loop whose
            // ballast aggregate is Good but which has a child link node with IsBallastAddressed
            // false is returned as Partial.
            if (resultantDeviceState == DeviceResponseStateEnum.Good && CheckIfObjectHaveUnaddressedBallast(domainObject))
            {
                resultantDeviceState = DeviceResponseStateEnum.Partial;
            }

            return resultantDeviceState;
        }

        /// <summary>
        /// Side add in GetDeviceStatusString
        /// </summary>
        /// <param name="deviceStatus">the device status enum</param>
        /// <returns>the string from I18N</returns>
        public static string GetDeviceStatusString(DeviceStatus deviceStatus)
        {
            return BelridorEnum.GetValueString(deviceStatus);
        }

        /// <summary>
        /// Converts DeviceResponseStateEnum to Device Status
        /// </summary>
        /// <param name="resultantDeviceState">Resultant Device State</param>
        /// <returns>Device Status</returns>
        public static DeviceStatus GetDeviceStatusFromDeviceResponseState(DeviceResponseStateEnum resultantDeviceState)
        {
            // Collapses the four response states to three statuses. Partial counts as Good, so the
            // Partial produced by the status methods is not visible in a DeviceStatus. Example: an
            // area whose aggregate was NotResponding becomes Partial in RequestHardwareStatus and
            // then Good here.
            switch (resultantDeviceState)
            {
                case DeviceResponseStateEnum.Good:
                case DeviceResponseStateEnum.Partial:
                    return DeviceStatus.Good;
                case DeviceResponseStateEnum.NotResponding:
                    return DeviceStatus.NotResponding;
                case DeviceResponseStateEnum.Unknown:
                    return DeviceStatus.Unknown;
            }

            // Values outside the four handled members, for example an integer cast to the enum,
            // also map to Unknown.
            return DeviceStatus.Unknown;
        }

        /// <summary>
        /// This function is used to get the display path of a device in SystemLoadsReport and TestDeviceReport
        /// </summary>
        /// <param name="domainObject">Device domain object</param>
        /// <param name="isAreaNumberVisible">Flag to determine if Area Number to be considered along with Area Name</param>
        /// <returns>Device Name</returns>
        public static string GetDeviceName(DomainObjectBase domainObject, bool isAreaNumberVisible)
        {
            // Object types without a case, such as Area and Enclosure, and enclosure device types
            // not listed below return this empty string.
            string deviceName = string.Empty;
            // The localized loop label is fetched on every call, whether or not a branch uses it.
            // It goes into the suffix of a comma, two spaces, the label, a colon and the address
            // that loop-addressed devices get.
            string strLoop = stringManager.GetString(I18NStringKey.Loop);
            switch (domainObject.ObjectType)
            {
                // A processor system is named by its full path, and isAreaNumberVisible has no
                // effect on it.
                case ObjectType.ProcessorSystem:
                    deviceName = ((ProcessorSystem)domainObject).Path.FullPath;
                    break;
                // Every branch below chooses between two path properties by isAreaNumberVisible;
                // the WithAreaNumber form includes the area number along with the area name.
                case ObjectType.Processor:
                    DomainDeviceBase processor = (DomainDeviceBase)domainObject;
                    if (isAreaNumberVisible)
                    {
                        deviceName = processor.DisplayPathWithAreaNumber;
                    }
                    else
                    {
                        deviceName = processor.DisplayPath;
                    }

                    break;
                case ObjectType.SwitchLegController:
                    ControlStationDevice csDevice = (ControlStationDevice)domainObject;
                    // Touch screen and scene select devices are named by path, display name and
                    // bracketed serial number. Every other control-station device gets a loop
                    // address suffix instead of a serial number.
                    if (csDevice.ModelInfo.ControlStationDeviceInfo.DeviceType == InfoObjects.ModelInfo.DeviceType.aseTouchScreen ||
                        csDevice.ModelInfo.ControlStationDeviceInfo.DeviceType == InfoObjects.ModelInfo.DeviceType.TouchScreenDevice ||
                        csDevice.ModelInfo.ControlStationDeviceInfo.DeviceType == InfoObjects.ModelInfo.DeviceType.TouchScreenSeeTouchDevice ||
                        csDevice.ModelInfo.ControlStationDeviceInfo.DeviceType == InfoObjects.ModelInfo.DeviceType.SceneSelectModuleDevice)
                    {
                        // The helper already adds the leading space and brackets, so the string is
                        // appended right after the display name.
                        string serialNumber = GetQSDeviceSerialNumberDisplayString(domainObject);
                        if (isAreaNumberVisible)
                        {
                            deviceName = csDevice.DisplayPathWithoutDeviceNameWithAreaNumber + csDevice.DisplayName + serialNumber;
                        }
                        else
                        {
                            deviceName = csDevice.DisplayPathWithoutDeviceName + csDevice.DisplayName + serialNumber;
                        }
                    }
                    else
                    {
                        // The loop does not stop at the first match, so when several link nodes
                        // take up an address the last one sets the name; if none does, the name
                        // stays empty. AddressOnLink is nullable, and .Value throws
                        // InvalidOperationException when an address-taking node has no address.
                        foreach (LinkNode linkNode in csDevice.GetLinkNodes())
                        {
                            if (linkNode.LinkNodeInfo.TakesUpAddressOnLink)
                            {
                                if (isAreaNumberVisible)
                                {
                                    // The address is formatted with the I18N current culture.
                                    // Example: display name "Keypad 1" and address 12 give the
                                    // path text, then "Keypad 1,  ", the loop label and ": 12".
                                    deviceName = csDevice.DisplayPathWithoutDeviceNameWithAreaNumber + csDevice.DisplayName + ",  " + strLoop + ": " + linkNode.AddressOnLink.Value.ToString(I18NManager.CurrentCulture);
                                }
                                else
                                {
                                    deviceName = csDevice.DisplayPathWithoutDeviceName + csDevice.DisplayName + ",  " + strLoop + ": " + linkNode.AddressOnLink.Value.ToString(I18NManager.CurrentCulture);
                                }
                            }
                        }
                    }

                    break;
                // Motorized shades are always named by path, display name and serial number, never
                // by loop address.
                case ObjectType.MotorizedShade:
                    {
                        // The cast needs the object to be a SliderControlStationDevice; the serial
                        // helper casts it to the same class.
                        SliderControlStationDevice switchLeg = (SliderControlStationDevice)domainObject;
                        string serialNumber = GetQSDeviceSerialNumberDisplayString(domainObject);
                        if (isAreaNumberVisible)
                        {
                            deviceName = switchLeg.DisplayPathWithoutDeviceNameWithAreaNumber + switchLeg.DisplayName + serialNumber;
                        }
                        else
                        {
                            deviceName = switchLeg.DisplayPathWithoutDeviceName + switchLeg.DisplayName + serialNumber;
                        }
                    }

                    break;
                // Links are named by a localized header and the description of the owner node,
                // then two spaces and the link type in brackets.
                case ObjectType.Link:
                    {
                        Link links = (Link)domainObject;
                        // GetOwnerLinkNode is dereferenced without a check, so every link passed
                        // in needs an owner node.
                        deviceName = stringManager.GetString(I18NStringKey.LinkHeader) + " " + links.GetOwnerLinkNode().LinkNodeInfo.Description;
                        string linkType;

                        // Most link types use the abbreviated enum text. The separate cases that
                        // pass a fixed enum member give the same text as passing the link's own
                        // type, since that member is the type being matched.
                        switch (links.LinkInfo.LinkType)
                        {
                            case LinkType.Dynet3Link:
                                linkType = BelridorEnum.GetValueString(LinkType.Dynet3Link, TextFlavor.AbbreviatedText);
                                break;

                            case LinkType.HomeworksLink:
                                linkType = BelridorEnum.GetValueString(LinkType.HomeworksLink, TextFlavor.AbbreviatedText);
                                break;
                            case LinkType.Wireless:
                            case LinkType.Phantom:
                                linkType = BelridorEnum.GetValueString(links.LinkInfo.LinkType, TextFlavor.AbbreviatedText);
                                break;
                            // ZigBee links use a dedicated localized string instead of the enum
                            // text.
                            case LinkType.Zigbee:
                                linkType = stringManager.GetString(I18NStringKey.ZigBee);
                                break;
                            case LinkType.Hive:
                            case LinkType.EnergenieRadioLink:
                            case LinkType.DynetF22Wireless:
                            case LinkType.MyRoomPlusDynetLink:
                            case LinkType.SFiWiCRWireless:
                                linkType = BelridorEnum.GetValueString(links.LinkInfo.LinkType, TextFlavor.AbbreviatedText);
                                break;
                            case LinkType.ClearConnectRfUsbBase:
                            case LinkType.EnergenieUsbStick:
                            case LinkType.ClearConnectTypeX:
                                // These link types replace the link header with the site-link
                                // header and keep the owner node's description.
                                deviceName = stringManager.GetString(I18NStringKey.SiteLink) + " " + links.GetOwnerLinkNode().LinkNodeInfo.Description;
                                linkType = BelridorEnum.GetValueString(links.LinkInfo.LinkType, TextFlavor.AbbreviatedText);
                                break;
                            // Any other link type shows the generic link information text in place
                            // of a type.
                            default:
                                linkType = stringManager.GetString(I18NStringKey.LinkInformationText);
                                break;
                        }

                        // Example: header text H, owner description "Main" and abbreviated type T
                        // give "H Main  (T)", with two spaces before the bracket.
                        deviceName = deviceName + "  (" + linkType + ")";
                    }

                    break;
                case ObjectType.EnclosureDevice:
                    {
                        EnclosureDevice enclosure = (EnclosureDevice)domainObject;
                        // Enclosure devices fall into groups: path and name only, path and name
                        // with serial number, path and name with loop address, or the assigned
                        // switch leg's name in place of the display name.
                        switch (enclosure.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
                        {
                            case EnclosureDeviceType.SwitchedLBMLoop:
                            case EnclosureDeviceType.BallastLoop:
                            case EnclosureDeviceType.SwitchedLBMLoopSessile:
                            case EnclosureDeviceType.MasterPhotoSensorModule:
                            case EnclosureDeviceType.DIN24XDimmerModule:
                            case EnclosureDeviceType.DIN24XSpaceConditioningModule:
                                // These types show neither a serial number nor a loop address.
                                if (isAreaNumberVisible)
                                {
                                    deviceName = enclosure.DisplayPathWithoutDeviceNameWithAreaNumber + enclosure.DisplayName;
                                }
                                else
                                {
                                    deviceName = enclosure.DisplayPathWithoutDeviceName + enclosure.DisplayName;
                                }

                                break;
                            // These types get the serial helper's " (...)" suffix, which reads as
                            // the localized serial text, or the not-initialized text when the
                            // serial is zero.
                            case EnclosureDeviceType.CCOModule:
                            case EnclosureDeviceType.Processor:
                            case EnclosureDeviceType.QTouchEnclosures:
                            case EnclosureDeviceType.DimmingLoop:
                            case EnclosureDeviceType.IntellipakHub:
                            case EnclosureDeviceType.IntellipakQL:
                            case EnclosureDeviceType.Q6B6Eclipse:
                            case EnclosureDeviceType.Q10B10Eclipse:
                            case EnclosureDeviceType.QSPanel:
                                string serialNumberDisplayString = GetQSDeviceSerialNumberDisplayString(domainObject);
                                if (isAreaNumberVisible)
                                {
                                    deviceName = enclosure.DisplayPathWithoutDeviceNameWithAreaNumber + enclosure.DisplayName + serialNumberDisplayString;
                                }
                                else
                                {
                                    deviceName = enclosure.DisplayPathWithoutDeviceName + enclosure.DisplayName + serialNumberDisplayString;
                                }

                                break;
                            // Load decoders and DALI CTS units use the first link node that takes
                            // up an address and then stop. Without such a node the name stays
                            // empty.
                            case EnclosureDeviceType.LoadDecoder:
                            case EnclosureDeviceType.DaliCts:
                                foreach (LinkNode controlDevice in enclosure.GetLinkNodes())
                                {
                                    if (controlDevice.LinkNodeInfo.TakesUpAddressOnLink)
                                    {
                                        if (isAreaNumberVisible)
                                        {
                                            // The address comes from the node found, formatted
                                            // with the I18N current culture, in the same suffix
                                            // form as for control-station devices.
                                            deviceName = enclosure.DisplayPathWithoutDeviceNameWithAreaNumber + enclosure.DisplayName + ",  " + strLoop + ": " + controlDevice.AddressOnLink.Value.ToString(I18NManager.CurrentCulture);
                                        }
                                        else
                                        {
                                            deviceName = enclosure.DisplayPathWithoutDeviceName + enclosure.DisplayName + ",  " + strLoop + ": " + controlDevice.AddressOnLink.Value.ToString(I18NManager.CurrentCulture);
                                        }

                                        break;
                                    }
                                }

                                break;
                            case EnclosureDeviceType.Eliteserver:
                            case EnclosureDeviceType.ExternalPhotoSensor:
                            case EnclosureDeviceType.ExternalPhotoSensorSW:
                            case EnclosureDeviceType.PAR38PhotoSensorModule:
                            case EnclosureDeviceType.QuantumDynetGateway:
                            case EnclosureDeviceType.BIOS:
                            case EnclosureDeviceType.DIN3XNDividerModule:
                            case EnclosureDeviceType.DIN6XNDividerModule:
                            case EnclosureDeviceType.Q4B4:
                            case EnclosureDeviceType.Q4B4TwoProto:
                            case EnclosureDeviceType.DIN12XNDividerModule:
                            case EnclosureDeviceType.DIN12XNQuantumDividerModule:
                            case EnclosureDeviceType.QTTouchEnclosures:
                            case EnclosureDeviceType.QTSynergies:
                                // get all the serial numbers if available
                                string serialNumberString = GetQSDeviceSerialNumberDisplayString(domainObject);
                                if (isAreaNumberVisible)
                                {
                                    deviceName = enclosure.DisplayPathWithoutDeviceNameWithAreaNumber + enclosure.DisplayName + serialNumberString;
                                }
                                else
                                {
                                    deviceName = enclosure.DisplayPathWithoutDeviceName + enclosure.DisplayName + serialNumberString;
                                }

                                break;
                            // These types name the device after a switch leg rather than the
                            // enclosure, with the enclosure's serial number appended.
                            case EnclosureDeviceType.QSM:
                            case EnclosureDeviceType.BIOSLoop:
                            case EnclosureDeviceType.ESNModule:
                            case EnclosureDeviceType.ESN:
                            case EnclosureDeviceType.BIOSModule:
                                // get all the serial numbers if available
                                SwitchLegController controlLoop = enclosure.GetSwitchLegControllers()[0];
                                string controlLoopSerialNumber = GetQSDeviceSerialNumberDisplayString(domainObject);
                                if (isAreaNumberVisible)
                                {
                                    deviceName = enclosure.DisplayPathWithoutDeviceNameWithAreaNumber + controlLoop.AssignedSwitchLeg.Name + controlLoopSerialNumber;
                                }
                                else
                                {
                                    deviceName = enclosure.DisplayPathWithoutDeviceName + controlLoop.AssignedSwitchLeg.Name + controlLoopSerialNumber;
                                }

                                break;
                            // Relay and low-voltage loops combine the first switch leg
                            // controller's assigned switch leg name with the address of the first
                            // address-taking link node.
                            case EnclosureDeviceType.DimmingRelayLoop:
                            case EnclosureDeviceType.LowVoltageLoop:
                                // Read before the loop, so an enclosure with no switch leg
                                // controller fails here even if no node takes up an address.
                                SwitchLegController eqController = enclosure.GetSwitchLegControllers()[0];
                                foreach (LinkNode controlDevice in enclosure.GetLinkNodes())
                                {
                                    if (controlDevice.LinkNodeInfo.TakesUpAddressOnLink)
                                    {
                                        if (isAreaNumberVisible)
                                        {
                                            deviceName = enclosure.DisplayPathWithoutDeviceNameWithAreaNumber + eqController.AssignedSwitchLeg.Name + ",  " + strLoop + ": " + controlDevice.AddressOnLink.Value.ToString(I18NManager.CurrentCulture);
                                        }
                                        else
                                        {
                                            deviceName = enclosure.DisplayPathWithoutDeviceName + eqController.AssignedSwitchLeg.Name + ",  " + strLoop + ": " + controlDevice.AddressOnLink.Value.ToString(I18NManager.CurrentCulture);
                                        }

                                        // Stopping here means only the first address-taking node
                                        // supplies the loop number.
                                        break;
                                    }
                                }

                                break;
                            // DALI-type loops and the load server are named the same way as the
                            // serial-number groups above.
                            case EnclosureDeviceType.DALILoop:
                            case EnclosureDeviceType.EcoSysLoop:
                            case EnclosureDeviceType.EcoSysESN:
                            case EnclosureDeviceType.QuantumLoadServer:
                            case EnclosureDeviceType.ModIVDALi4Port:
                            case EnclosureDeviceType.ModIVDALi2Port:
                                string enclosureSerialNumber = GetQSDeviceSerialNumberDisplayString(domainObject);

                                if (isAreaNumberVisible)
                                {
                                    deviceName = enclosure.DisplayPathWithoutDeviceNameWithAreaNumber + enclosure.DisplayName + enclosureSerialNumber;
                                }
                                else
                                {
                                    deviceName = enclosure.DisplayPathWithoutDeviceName + enclosure.DisplayName + enclosureSerialNumber;
                                }

                                break;
                            // Unlisted enclosure device types return the empty string.
                            default:
                                break;
                        }

                        break;
                    }
            }

            return deviceName;
        }

        /// <summary>
        /// Method to get the serial number display string
        /// </summary>
        /// <param name="domainObject">DomainObject</param>
        /// <returns>The string to display</returns>
        private static string GetQSDeviceSerialNumberDisplayString(DomainObjectBase domainObject)
        {
            // Object types other than the three handled cases leave this empty, so the method then
            // returns " ()".
            string serialNumberString = string.Empty;

            switch (domainObject.ObjectType)
            {
                case ObjectType.SwitchLegController:
                    ControlStationDevice csDevice = (ControlStationDevice)domainObject;
                    // A serial number of zero is treated as not yet set and shown as the localized
                    // NotInitialized text instead of a number.
                    if (csDevice.SerialNumber == 0)
                    {
                        serialNumberString = stringManager.GetString(I18NStringKey.NotInitialized);
                    }
                    else
                    {
                        // X8 writes the serial as eight uppercase hex digits with leading zeros;
                        // for example 6699 becomes 00001A2B. The localized DeviceSerialNumber text
                        // receives it as its single format argument.
                        serialNumberString = stringManager.GetString(I18NStringKey.DeviceSerialNumber, new object[] { csDevice.SerialNumber.ToString("X8") });
                    }

                    break;
                // Motorized shades follow the same zero-means-not-initialized rule with the slider
                // device's serial number.
                case ObjectType.MotorizedShade:
                    SliderControlStationDevice switchLeg = (SliderControlStationDevice)domainObject;
                    if (switchLeg.SerialNumber == 0)
                    {
                        serialNumberString = stringManager.GetString(I18NStringKey.NotInitialized);
                    }
                    else
                    {
                        serialNumberString = stringManager.GetString(I18NStringKey.DeviceSerialNumber, new object[] { switchLeg.SerialNumber.ToString("X8") });
                    }

                    break;
                // Enclosure devices follow the same rule with the enclosure device's own serial
                // number.
                case ObjectType.EnclosureDevice:
                    EnclosureDevice enclosure = (EnclosureDevice)domainObject;
                    if (enclosure.SerialNumber == 0)
                    {
                        serialNumberString = stringManager.GetString(I18NStringKey.NotInitialized);
                    }
                    else
                    {
                        serialNumberString = stringManager.GetString(I18NStringKey.DeviceSerialNumber, new object[] { enclosure.SerialNumber.ToString("X8") });
                    }

                    break;
            }

            // The leading space and brackets are added here, so every caller concatenates the
            // result directly after a display name.
            return " (" + serialNumberString + ")";
        }

        /// <summary>
        /// This function will return the device/link type to enable us to display in the report dynamically
        /// </summary>
        /// <param name="domainObject">Device domain object</param>
        /// <returns>device type or link type</returns>
        public static string GetDeviceTypeName(DomainObjectBase domainObject)
        {
            // Returns a label for every input; no branch returns null or an empty string.
            switch (domainObject.ObjectType)
            {
                // Links get a single space, not an empty string.
                case ObjectType.Link:
                    return " ";
                case ObjectType.ProcessorSystem:
                    return stringManager.GetString(I18NStringKey.ProcessorSystem);
                case ObjectType.Processor:
                    return stringManager.GetString(I18NStringKey.NodeTree14V1ServerDeviceProcessor);
                case ObjectType.SwitchLegController:
                    ControlStationDevice csDevice = (ControlStationDevice)domainObject;
                    // Control-station devices with class Unknown fall back to a generic condensed
                    // label. Both forms append the model description in brackets, for example
                    // label then " (" plus the description and ")".
                    if (csDevice.ModelInfo.ControlStationDeviceInfo.DeviceClassType == DeviceClass.Unknown)
                    {
                        return stringManager.GetString(I18NStringKey.ControlStationDeviceCondensed) + " (" + csDevice.ModelInfo.Description + ")";
                    }

                    return BelridorEnum.GetValueString(csDevice.ModelInfo.ControlStationDeviceInfo.DeviceClassType, TextFlavor.AbbreviatedText) + " (" + csDevice.ModelInfo.Description + ")";
                case ObjectType.MotorizedShade:
                    SliderControlStationDevice switchLeg = (SliderControlStationDevice)domainObject;
                    // Motorized shades use the same two forms, read from the slider device's model
                    // info.
                    if (switchLeg.ModelInfo.ControlStationDeviceInfo.DeviceClassType == DeviceClass.Unknown)
                    {
                        return stringManager.GetString(I18NStringKey.ControlStationDeviceCondensed) + " (" + switchLeg.ModelInfo.Description + ")";
                    }

                    return BelridorEnum.GetValueString(switchLeg.ModelInfo.ControlStationDeviceInfo.DeviceClassType, TextFlavor.AbbreviatedText) + " (" + switchLeg.ModelInfo.Description + ")";
                case ObjectType.EnclosureDevice:
                    EnclosureDevice enclosure = (EnclosureDevice)domainObject;
                    switch (enclosure.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
                    {
                        // Low-voltage switch controllers and the space-conditioning module share
                        // one fixed label with no model description.
                        case EnclosureDeviceType.SwitchedLBMLoop:
                        case EnclosureDeviceType.SwitchedLBMLoopSessile:
                        case EnclosureDeviceType.DIN24XSpaceConditioningModule:
                            return stringManager.GetString(I18NStringKey.LowVoltageSwitchControllerCondensed);
                        // Load decoder and DALI CTS labels also append the model description in
                        // brackets.
                        case EnclosureDeviceType.LoadDecoder:
                            return stringManager.GetString(I18NStringKey.LoadDecoderCondensed) + " (" + enclosure.ModelInfo.Description + ")";
                        case EnclosureDeviceType.DaliCts:
                            return stringManager.GetString(I18NStringKey.DALiCTSCondensed) + " (" + enclosure.ModelInfo.Description + ")";
                        case EnclosureDeviceType.BallastLoop:
                            return stringManager.GetString(I18NStringKey.BallastLoopControllerCondensed);
                        case EnclosureDeviceType.DimmingRelayLoop:
                            return stringManager.GetString(I18NStringKey.DimmingRelayControllerCondensed);
                        // All DALI-type loop variants are labelled with the DALILoop enum text,
                        // not their own type's text.
                        case EnclosureDeviceType.DALILoop:
                        case EnclosureDeviceType.ModIVDALi4Port:
                        case EnclosureDeviceType.ModIVDALi2Port:
                            return BelridorEnum.GetValueString(EnclosureDeviceType.DALILoop);
                        case EnclosureDeviceType.DIN24XDimmerModule:
                            return BelridorEnum.GetValueString(EnclosureDeviceType.DIN24XDimmerModule);
                        // These types are labelled by the abbreviated text of the model's device
                        // class rather than by enclosure type.
                        case EnclosureDeviceType.DimmingLoop:
                        case EnclosureDeviceType.IntellipakHub:
                        case EnclosureDeviceType.IntellipakQL:
                            return BelridorEnum.GetValueString(enclosure.ModelInfo.EnclosureDeviceInfo.DeviceClassType, TextFlavor.AbbreviatedText);
                        // The remaining known types are labelled with the text of their own
                        // EnclosureDeviceType.
                        case EnclosureDeviceType.QSM:
                        case EnclosureDeviceType.BIOSLoop:
                        case EnclosureDeviceType.CCOModule:
                        case EnclosureDeviceType.Processor:
                        case EnclosureDeviceType.QTouchEnclosures:
                        case EnclosureDeviceType.MasterPhotoSensorModule:
                        case EnclosureDeviceType.LowVoltageLoop:
                        case EnclosureDeviceType.EcoSysLoop:
                        case EnclosureDeviceType.Eliteserver:
                        case EnclosureDeviceType.ExternalPhotoSensor:
                        case EnclosureDeviceType.ExternalPhotoSensorSW:
                        case EnclosureDeviceType.PAR38PhotoSensorModule:
                        case EnclosureDeviceType.QuantumLoadServer:
                        case EnclosureDeviceType.ESNModule:
                        case EnclosureDeviceType.ESN:
                        case EnclosureDeviceType.BIOSModule:
                        case EnclosureDeviceType.DIN3XNDividerModule:
                        case EnclosureDeviceType.DIN6XNDividerModule:
                        case EnclosureDeviceType.EcoSysESN:
                        case EnclosureDeviceType.Q4B4:
                        case EnclosureDeviceType.Q4B4TwoProto:
                        case EnclosureDeviceType.Q6B6Eclipse:
                        case EnclosureDeviceType.Q10B10Eclipse:
                        case EnclosureDeviceType.DIN12XNDividerModule:
                        case EnclosureDeviceType.DIN12XNQuantumDividerModule:
                        case EnclosureDeviceType.QTTouchEnclosures:
                        case EnclosureDeviceType.QTSynergies:
                        case EnclosureDeviceType.QuantumDynetGateway:
                        case EnclosureDeviceType.BIOS:
                        case EnclosureDeviceType.QSPanel:
                            return BelridorEnum.GetValueString(enclosure.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType);
                        // Unlisted enclosure device types and every other object type share the
                        // LoopDevice label.
                        default:
                            return stringManager.GetString(I18NStringKey.LoopDevice);
                    }

                default:
                    return stringManager.GetString(I18NStringKey.LoopDevice);
            }
        }

        /// <summary>
        /// Method to return sensor type name (Used in InstalledSensorsReport)
        /// </summary>
        /// <param name="objectType">Device Object Type</param>
        /// <returns>Sensor Type name</returns>
        public static string GetSensorTypeName(ObjectType objectType)
        {
            // Maps sensor and phantom-button object types to labels. Any other object type,
            // including ones that are not sensors, gets the occupancy sensor help text.
            switch (objectType)
            {
                case ObjectType.WallSensor:
                    return stringManager.GetString(I18NStringKey.WallSensorCondensedDevice);
                case ObjectType.CeilingSensor:
                    return stringManager.GetString(I18NStringKey.CeilingSensor);
                case ObjectType.WallSwitchSensor:
                    return stringManager.GetString(I18NStringKey.WallSwitchSensor);
                case ObjectType.KeypadSensor:
                    return stringManager.GetString(I18NStringKey.KeypadSensor);
                case ObjectType.PhantomButton:
                    return stringManager.GetString(I18NStringKey.PhantomButtonCondensed);
                case ObjectType.PhantomKeypadButton:
                    // The PhantomKeypadButton type is labelled with the SelectLowerBuildingButton
                    // string.
                    return stringManager.GetString(I18NStringKey.SelectLowerBuildingButton);
                case ObjectType.PhantomQTouchButton:
                    return stringManager.GetString(I18NStringKey.PhantomQTouchButton);
                default:
                    return stringManager.GetString(I18NStringKey.OccupancySensorHelpText);
            }
        }

        /// <summary>
        /// Method to convert sensor status enum to string (Used in InstalledSensorsReport)
        /// </summary>
        /// <param name="sensorStatus">Sensor status</param>
        /// <returns>Sensor status string</returns>
        public static string GetSensorStatusString(SensorStatus sensorStatus)
        {
            return BelridorEnum.GetValueString(sensorStatus);
        }

        /// <summary>
        /// This function is used to get the address of the device in a loop
        /// </summary>
        /// <param name="domainObject">EnclosureDevice domain object</param>
        /// <returns>Address</returns>
        public static string GetAddressInLoop(DomainObjectBase domainObject)
        {
            // Only relay and low-voltage loops have an address here; every other input returns an
            // empty string.
            string address = string.Empty;
            if (domainObject.ObjectType == ObjectType.EnclosureDevice)
            {
                EnclosureDevice enclosure = (EnclosureDevice)domainObject;
                EnclosureDeviceType enclType = enclosure.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType;
                if (enclType == EnclosureDeviceType.DimmingRelayLoop || enclType == EnclosureDeviceType.LowVoltageLoop)
                {
                    // The first link node that takes up an address supplies the value, and .Value
                    // throws if that node has no address.
                    foreach (LinkNode controlDevice in enclosure.GetLinkNodes())
                    {
                        if (controlDevice.LinkNodeInfo.TakesUpAddressOnLink)
                        {
                            address = controlDevice.AddressOnLink.Value.ToString(I18NManager.CurrentCulture);
                            break;
                        }
                    }
                }
            }

            // Single-character addresses are passed through the localized TwoDigitValue format;
            // empty strings and addresses of two or more digits are returned unchanged. Example:
            // address 7 goes through the format, address 12 does not.
            if (address.Length == 1)
            {
                address = stringManager.GetString(I18NStringKey.TwoDigitValue, new object[] { address });
            }

            return address;
        }

        /// <summary>
        /// This function is used to get the Assigned LOOP value 
        /// </summary>
        /// <param name="ballast">Ballast Domain object</param>
        /// <returns>Loop Number of the Ballast</returns>
        public static string GetAssignedLoop(EnclosureDevice ballast)
        {
            // The loop number comes from the ballast's communications master device, which must be
            // set. Masters of any other type return an empty string.
            string loop = string.Empty;

            switch (ballast.CommunicationsMasterDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
            {
                // For ballast loops the address of the master's first Dynet3Link node is the loop
                // number. If that node has no address the search stops there and the result stays
                // empty; later nodes are not tried.
                case EnclosureDeviceType.BallastLoop:
                    foreach (LinkNode deviceLinkNode in ballast.CommunicationsMasterDevice.GetLinkNodes())
                    {
                        if (deviceLinkNode.LinkType == LinkType.Dynet3Link)
                        {
                            if (!deviceLinkNode.AddressOnLink.HasValue)
                            {
                                break;
                            }

                            loop = deviceLinkNode.AddressOnLink.Value.ToString();
                            break;
                        }
                    }

                    break;
                // DALI-type masters number the loop from the NumberInGroup of the owner node on
                // the ballast's link to the master, not from an address.
                case EnclosureDeviceType.DALILoop:
                case EnclosureDeviceType.EcoSysLoop:
                case EnclosureDeviceType.EcoSysESN:
                case EnclosureDeviceType.ModIVDALi4Port:
                case EnclosureDeviceType.ModIVDALi2Port:
                    // LinkToCommunicationsMasterDevice and its owner node are dereferenced without
                    // checks, so a ballast under these masters needs both.
                    loop = ballast.LinkToCommunicationsMasterDevice.GetOwnerLinkNode().LinkNodeInfo.NumberInGroup.ToString();
                    break;
            }

            return loop;
        }

        /// <summary>
        /// This function is used to get the Ballasts present in the Link for the given Device LinkNode
        /// </summary>
        /// <param name="deviceLinkNode">Device LinkNode</param>
        /// <returns>Dictionary of Loop Number(Key) and Ballast LinkNode(Value)</returns>
        public static Dictionary<uint, LinkNode> GetBallastsOnLink(LinkNode deviceLinkNode)
        {
            // Builds a map from zero-based position to link node for every other node on the same
            // link as the given device node.
            Dictionary<uint, LinkNode> ballastsOnLinkDictionary = new Dictionary<uint, LinkNode>();
            foreach (LinkNode linkNode in deviceLinkNode.LinkAssignedTo.GetAssignedLinkNodes())
            {
                // The device's own node is skipped, so only the other nodes on the link are
                // collected.
                if (!deviceLinkNode.Equals(linkNode))
                {
                    // uint.MaxValue marks a node without an address, so a node whose address
                    // really is uint.MaxValue is skipped the same way.
                    uint nullValue = uint.MaxValue;
                    if (linkNode.AddressOnLink.HasValue)
                    {
                        nullValue = linkNode.AddressOnLink.Value;
                    }

                    if (nullValue != uint.MaxValue)
                    {
                        // Keys are the address minus one, so address 1 becomes key 0 and address
                        // 64 key 63. Dictionary.Add throws ArgumentException if two nodes on the
                        // link share an address.
                        ballastsOnLinkDictionary.Add(nullValue - 1, linkNode);
                    }
                }
            }

            return ballastsOnLinkDictionary;
        }

        /// <summary>
        /// Method to calculate ESN Component Number
        /// </summary>
        /// <param name="info">Connection Detail</param>
        /// <returns>ESN Component Number</returns>
        public static ushort GetSensorComponentNumberForESN(SensorConnectionDetailInfo info)
        {
            // The component number is the last decimal digit of the offset: offset 23 gives 3 and
            // offset 40 gives 0. Math.DivRem supplies the remainder, and the quotient is
            // discarded.
            long rem = 0;
            Math.DivRem((long)info.ComponentNumberOffset, 10, out rem);
            return (ushort)rem;
        }

        /// <summary>
        /// Get the Sensor type number for Ecosys ESN
        /// </summary>
        /// <param name="info">SensorConnectionDetailInfo</param>
        /// <returns>the sensor type number</returns>
        public static ushort GetSensorComponentNumberForESNEco(SensorConnectionDetailInfo info)
        {
            // The remainder starts at zero, so a sensor whose default type has neither flag group
            // set returns 0.
            long rem = 0;
            // Handheld occupancy sensors use the last decimal digit of the offset; for example
            // offset 17 gives 7.
            if ((info.DefaultSensorType & SensorTypes.OccupancyHandheld) == SensorTypes.OccupancyHandheld)
            {
                Math.DivRem((long)info.ComponentNumberOffset, 10, out rem);
            }

            // Dual-tech and ultrasonic sensors count in sixes: offset 14 gives 2. This test runs
            // after the handheld one, so when both flag groups are set the modulo-6 value replaces
            // the modulo-10 value.
            if ((info.DefaultSensorType & SensorTypes.OccupancyDualTech) == SensorTypes.OccupancyDualTech || (info.DefaultSensorType & SensorTypes.UltraSonic) == SensorTypes.UltraSonic)
            {
                Math.DivRem((long)info.ComponentNumberOffset, 6, out rem);
            }

            return (ushort)rem;
        }

        /// <summary>
        /// Method to calculate QSM Component Number
        /// </summary>
        /// <param name="info">Connection Detail</param>
        /// <returns>QSM Component Number</returns>
        public static ushort GetSensorConnectionDiplayNumberForQSM(SensorConnectionDetailInfo info)
        {
            long rem = 0;
            // Numbers 0 to 4 are returned as they are, since their remainder by 10 is the number
            // itself.
            if (info.SensorConnectionNumber < 5u)
            {
                Math.DivRem((long)info.SensorConnectionNumber, 10, out rem);
            }
            else
            {
                // From 5 upward the number is shifted up by one before its last digit is taken, so
                // 5 shows as 6 and 8 as 9.
                Math.DivRem((long)(info.SensorConnectionNumber + 1u), 10, out rem);
                // A zero remainder shows as 10 instead: 9 gives 10, and 19 also gives 10 because
                // only the last digit is kept.
                if (rem == 0)
                {
                    rem = 10;
                }
            }

            return (ushort)rem;
        }

        /// <summary>
        ///  Return the digits before the decimal point
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>Whole number value</returns>
        private static int whole(double value)
        {
            // The cast truncates toward zero, so 3.7 gives 3 and -3.7 gives -3.
            return (int)value;
        }

        /// <summary>
        /// Return the digits after the decimal point
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>fractional number value</returns>
        private static double fraction(double value)
        {
            // Because whole truncates toward zero, the fraction keeps the sign of the input: 3.7
            // gives about 0.7 and -3.7 about -0.7.
            return value - whole(value);
        }

        /// <summary>
        /// Method to calculate new fabric thickness and tube diameter values if the shades open/close limits are altered
        /// </summary>
        /// <param name="selectedShadeRuntimeDomainObject">Selected shade runtime domain object</param>
        /// <param name="openLimit">Altered open limit value</param>
        /// <param name="calibrationPoint">Calibration Point value (will remain constant)</param>
        /// <param name="closeLimit">Altered close limit value</param>
        /// <param name="calculatedFabricThickness">Out parameter for calculated fabric thickness</param>
        /// <param name="calculatedTubeDiameter">Out parameter for calculated tube diameter</param>
        public static void CalculateShadeSpeedAlignmentSettings(SwitchLegControllerRuntimeDomainObject selectedShadeRuntimeDomainObject, double openLimit, double calibrationPoint, double closeLimit, out int calculatedFabricThickness, out double calculatedTubeDiameter)
        {
            // The open encoder position is the constant 32768 and the close position comes from
            // the runtime object, so only the close limit varies between shades.
            int openEncoderPosition = 32768;
            int closedEncoderPosition = selectedShadeRuntimeDomainObject.ShadeCloseLimit;
            // Math.Abs makes the count positive whichever side of 32768 the close limit lies. If
            // ShadeCloseLimit equals 32768 the count is zero, both revolution values are zero and
            // both final denominators are zero.
            double totalCountPerSpeedCardRevolution = Math.Abs(openEncoderPosition - closedEncoderPosition);
            // Dividing the count by ShadePosSensorEdgesPerRev gives the revolutions from open to
            // closed. Example: 10000 counts at 1000 edges per revolution give 10.0.
            double shadeDistancePosition1 = totalCountPerSpeedCardRevolution / selectedShadeRuntimeDomainObject.ShadePosSensorEdgesPerRev;
            // t is the triangular number of the whole revolutions plus the leftover fraction;
            // whole(n)*(whole(n)-1) is integer arithmetic before the division by 2d. Example: 10.0
            // revolutions give 10*9/2 + 0 = 45, and 10.4 give 45.4.
            double t = (whole(shadeDistancePosition1) * (whole(shadeDistancePosition1) - 1) / 2d + fraction(shadeDistancePosition1));
            // The distance between the supplied open and close limits pairs with the full
            // revolution count in the first equation.
            double totalDistanceRevelationPosition1 = openLimit - closeLimit;
            // The calibration point is taken as half the revolutions. Example: 10000 counts at
            // 1000 edges give 5.0, and the next line gives t1 = 5*4/2 + 0 = 10.
            double shadeDistancePosition2 = totalCountPerSpeedCardRevolution / 2 / selectedShadeRuntimeDomainObject.ShadePosSensorEdgesPerRev;
            double t1 = (whole(shadeDistancePosition2) * (whole(shadeDistancePosition2) - 1) / 2d + fraction(shadeDistancePosition2));
            // The distance from the close limit to the calibration point pairs with the half
            // revolution count in the second equation.
            double totalDistanceRevelationPosition2 = calibrationPoint - closeLimit;
            // The two equations have the form distance = revolutions·a + t·b and are solved for b
            // by Cramer's rule; b / (2π) · 1000 is then truncated to an int. Example: with n1 10,
            // t 45, n2 5 and t1 10 the denominator is 10·10 − 45·5 = −125.
            calculatedFabricThickness = (int)(((totalDistanceRevelationPosition2 * shadeDistancePosition1 - totalDistanceRevelationPosition1 * shadeDistancePosition2) / (t1 * shadeDistancePosition1 - t * shadeDistancePosition2)) / (2 * Math.PI) * 1000);
            // The same system solved for a; a / (2π) · 2, which equals a / π, is rounded to two
            // decimals. In the example above the denominator is 5·45 − 10·10 = 125, the negation
            // of the thickness denominator, so both results rest on the same determinant.
            calculatedTubeDiameter = Math.Round(((totalDistanceRevelationPosition2 * t - totalDistanceRevelationPosition1 * t1) / (shadeDistancePosition2 * t - shadeDistancePosition1 * t1)) / (2 * Math.PI) * 2, 2);
        }

        /// <summary>
        /// Get the value from  Advanced Shade Type XML file provided
        /// </summary>
        /// <param name="rollerType">Roller Type</param>
        /// <param name="deviceProduct">Product Value</param>
        /// <param name="IHASettingsParameter">IHASettingsParameter to fetch</param>
        /// <returns>Value</returns>
        public static double GetIHASettingsValue(int rollerType, uint deviceProduct, string IHASettingsParameter)
        {
            // Opens the file named in configuration inside the configured folder on every call.
            // The using block disposes the reader on both return paths, and a missing or
            // unreadable file throws instead of falling back to the defaults.
            using (XmlTextReader textReader = new XmlTextReader(Path.Combine(GulliverCoreConfiguration.Instance.IHASupportedShadeTypesFolderPath, GulliverConfiguration.Instance.IHASupportedShadeTypesFilename)))
            {
                // A null XmlResolver keeps the reader from fetching external DTDs or entities that
                // the file refers to.
                textReader.XmlResolver = null;
                while (textReader.Read())
                {
                    // The search is a forward-only scan: first a Product element whose text
                    // matches, then a RollerType element after it, then the requested element
                    // after that.
                    if (textReader.NodeType == XmlNodeType.Element && textReader.Name == "Product")
                    {
                        // Read moves to the element's first child. The value is compared only if
                        // that child is a text node; otherwise the element is passed over.
                        textReader.Read();
                        // The text is read as hexadecimal after removing every "0x", so "0x1A" and
                        // "1A" both equal 26. Text that is not hex makes uint.Parse throw
                        // FormatException, which leaves the method.
                        if (textReader.NodeType == XmlNodeType.Text && uint.Parse(textReader.Value.Replace("0x", string.Empty), NumberStyles.HexNumber) == deviceProduct)
                        {
                            // Once a product matches, the nested loops keep reading forward in the
                            // same reader to the end of the file rather than to the end of that
                            // Product element. Reaching the end ends every loop and leads to the
                            // default value.
                            while (textReader.Read())
                            {
                                if (textReader.NodeType == XmlNodeType.Element && textReader.Name == "RollerType")
                                {
                                    textReader.Read();
                                    // Roller types are parsed from hex in the same way but
                                    // compared as signed ints.
                                    if (textReader.NodeType == XmlNodeType.Text && int.Parse(textReader.Value.Replace("0x", string.Empty), NumberStyles.HexNumber) == rollerType)
                                    {
                                        while (textReader.Read())
                                        {
                                            // The parameter is matched by element name, so the
                                            // argument must equal the XML element name exactly,
                                            // case included.
                                            if (textReader.NodeType == XmlNodeType.Element && textReader.Name == IHASettingsParameter)
                                            {
                                                textReader.Read();
                                                if (textReader.NodeType == XmlNodeType.Text)
                                                {
                                                    double value = 0;
                                                    // Only digits and one decimal point are accepted, in
                                                    // the invariant culture: "12.5" gives 12.5, while
                                                    // "-3" or " 12" fail. On failure TryParse leaves
                                                    // value at 0, and that 0 is returned instead of the
                                                    // default value.
                                                    double.TryParse(textReader.Value, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value);
                                                    return value;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Reached when the scan ends without finding a text value inside a matching
                // parameter element that follows a matching roller type and product.
                return RuntimeUtilities.GetDefaultIHASettingsValue(IHASettingsParameter);
            }
        }

        /// <summary>
        /// Determines the default values for the IHA shade fabric properties
        /// </summary>
        /// <param name="IHASettingsParameter">IHASettings parameter</param>
        /// <returns>the value sent back as a double</returns>
        private static double GetDefaultIHASettingsValue(string IHASettingsParameter)
        {
            // Fallback bounds for the four known parameter names; the match is exact and
            // case-sensitive.
            double value;
            switch (IHASettingsParameter)
            {
                case "MaxThickness":
                    value = 152;
                    break;
                case "MinThickness":
                    value = 0;
                    break;
                case "MaxDiameter":
                    value = 114.3;
                    break;
                case "MinDiameter":
                    value = 32.41;
                    break;
                // Any other parameter name falls back to 0, the same as MinThickness.
                default:
                    value = 0;
                    break;
            }

            return value;
        }

        /// <summary>
        /// Method to check if childDevices have unaddressed ballasts or not
        /// </summary>
        /// <param name="domainObject">DomainObject</param>
        /// <returns>True if childDevices have unaddressed ballasts</returns>
        private static bool CheckIfObjectHaveUnaddressedBallast(DomainObjectBase domainObject)
        {
            // Walks down recursively from the given object and stops at the first unaddressed
            // ballast, since each Any stops at its first true result.
            bool containsUnaddressedBallast = false;

            switch (domainObject.ObjectType)
            {
                // Areas with child areas recurse into those children; only an area without
                // children looks at its own enclosures.
                case ObjectType.Area:
                    Area area = (Area)domainObject;
                    if (area.GetAllChildAreas(false).Count > 0)
                    {
                        containsUnaddressedBallast = area.GetAllChildAreas(false).Any(childArea => CheckIfObjectHaveUnaddressedBallast(childArea));
                    }
                    else
                    {
                        containsUnaddressedBallast = area.GetEnclosures().Any(childEnclosure => CheckIfObjectHaveUnaddressedBallast(childEnclosure));
                    }

                    break;
                case ObjectType.Enclosure:
                    Enclosure enclosure = (Enclosure)domainObject;
                    // Within an enclosure only devices flagged IsProcessor are followed.
                    containsUnaddressedBallast = enclosure.GetEnclosureDevices().Any(childEnclosureDevice => childEnclosureDevice.IsProcessor && CheckIfObjectHaveUnaddressedBallast(childEnclosureDevice));
                    break;
                case ObjectType.ProcessorSystem:
                    ProcessorSystem processorSystem = (ProcessorSystem)domainObject;
                    // A processor system checks each of its assigned processors through the
                    // Processor case.
                    containsUnaddressedBallast = processorSystem.GetAssignedProcessors().Any(assignedProcessor => CheckIfObjectHaveUnaddressedBallast(assignedProcessor));
                    break;
                case ObjectType.Processor:
                    Processor processor = (Processor)domainObject;
                    // Processors follow only link nodes on Dynet3Link or on the link types
                    // accepted by the extension check, recursing into the link each node is
                    // assigned to.
                    containsUnaddressedBallast = processor.GetLinkNodes().Any(childLinkNode => (childLinkNode.LinkType == LinkType.Dynet3Link || childLinkNode.LinkType.IsQSOrMyRoomPlusQSLink()) && CheckIfObjectHaveUnaddressedBallast(childLinkNode.LinkAssignedTo));
                    break;
                case ObjectType.EnclosureDevice:
                    EnclosureDevice enclosureDevice = (EnclosureDevice)domainObject;
                    // Ballast-controlling devices follow their ballast-type link nodes into the
                    // links. Relay and low-voltage loops answer directly from their child nodes'
                    // IsBallastAddressed flags, and any other device type returns false.
                    if (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsBallastControllingDevice())
                    {
                        containsUnaddressedBallast = enclosureDevice.GetLinkNodes().Any(childLoopNode => childLoopNode.LinkType.IsLinkTypeBallast() && CheckIfObjectHaveUnaddressedBallast(childLoopNode.LinkAssignedTo));
                    }
                    else if (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DimmingRelayLoop || enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.LowVoltageLoop)
                    {
                        containsUnaddressedBallast = enclosureDevice.ChildLinkNodes.Any(ln => !ln.IsBallastAddressed);
                    }

                    break;
                case ObjectType.Link:
                    Link link = (Link)domainObject;
                    // On ballast links, and on Dynet3Link and the other accepted links, non-owner
                    // nodes whose parent is an EnclosureDevice are checked through the
                    // EnclosureDevice case. Skipping the owner node keeps the walk from turning
                    // back to the device that owns the link.
                    if (link.LinkInfo.LinkType.IsLinkTypeBallast())
                    {
                        containsUnaddressedBallast = link.GetAssignedLinkNodes().Any(assignedLinkNode => !assignedLinkNode.LinkNodeInfo.IsLinkOwner && assignedLinkNode.BelridorParent is EnclosureDevice && CheckIfObjectHaveUnaddressedBallast(assignedLinkNode.BelridorParent));
                    }
                    else if (link.LinkInfo.LinkType == LinkType.Dynet3Link || link.LinkInfo.LinkType.IsQSOrMyRoomPlusQSLink())
                    {
                        containsUnaddressedBallast = link.GetAssignedLinkNodes().Any(assignedLinkNode => !assignedLinkNode.LinkNodeInfo.IsLinkOwner && assignedLinkNode.BelridorParent is EnclosureDevice && CheckIfObjectHaveUnaddressedBallast(assignedLinkNode.BelridorParent));
                    }

                    break;
            }

            // Object types without a case return false, and so does a link of any other type.
            return containsUnaddressedBallast;
        }
    }
}
