/*
 * Pre-validation rule for power-over-Ethernet links between panels, processors and switches. It
 * runs both when a port's IsConnectedToBuildingNetwork property is set and when a command adds or
 * assigns a component. Most refusals throw PreValidationException with a specific message key and
 * arguments; a few graph conflicts return false instead. The graph checks treat enclosures as
 * nodes and non-reserved port links (PoEPortAssignedTo or AssignedPoEPortConnectable) as edges,
 * walking them recursively. Command parameters are read as an object array whose second entry is
 * the source port, processor or device.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class CanAssignToPoEPort : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Create takes the domain object type first; this constructor passes it to the base in the
        /// opposite order.
        /// </summary>
        private CanAssignToPoEPort(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
             : base(commandType, domainObjectType, errorMessageStringKey) => businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAssignToPoEPort;

        private CanAssignToPoEPort(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey) => businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAssignToPoEPort;

        public static CanAssignToPoEPort Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) => new CanAssignToPoEPort(domainObjectType, commandType, errorMessageStringKey);

        public static CanAssignToPoEPort Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) => new CanAssignToPoEPort(domainObjectType, propertyName, errorMessageStringKey);

        /// <summary>
        /// Only setting IsConnectedToBuildingNetwork to true is checked; clearing it or setting any
        /// other property passes. Every refusal here throws rather than returning false.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isUpdated = true;

            if (target is PoEPort targetPoEPort && PropertyName == nameof(PoEPort.IsConnectedToBuildingNetwork) && (bool)propertyValue)
            {
                PoESwitch poESwitch = (PoESwitch)targetPoEPort.BelridorParent;
                if (poESwitch.SwitchType.DoesSupportIncomingConnection() == false)
                {
                    throw new PreValidationException(I18NStringKey.CannotConnectToBuildingNetworkModelDoesNotSupport,
                        BusinessRulesErrorCodeEnum.CannotAssignToPoEPort,
                        BelridorEnum.GetValueString(poESwitch.SwitchType));
                }

                // When the switch sits in an enclosure, two checks apply. No other panel of the
                // processor system of that enclosure's first child processor may be on the
                // building network. No panel reachable through the enclosure's port links may be
                // on it either.
                if (poESwitch.BelridorParent is Enclosure poMyRoomPwrSupplyPanel)
                {
                    ProcessorSystem targetProceccorSystem = poMyRoomPwrSupplyPanel.GetChildProcessors()?.FirstOrDefault()?.ProcessorSystemAssignedTo;
                    VerifyIfProcSytemIsConnectedToBuildingNetwork(targetProceccorSystem, poMyRoomPwrSupplyPanel);
                    VerifyIfCircuitIsConnectedToBuildingNetwork(poMyRoomPwrSupplyPanel);
                }

                // A switch may have only one port on the building network; this is checked before
                // the remote-connection test.
                if (poESwitch.GetPoEPorts().Any(Port => Port.IsConnectedToBuildingNetwork))
                {
                    throw new PreValidationException(I18NStringKey.CannotConnectToBuildingNetworkPoESwitchAlreadyConnectedToBuildingNetwork,
                         BusinessRulesErrorCodeEnum.CannotAssignToPoEPort, 
                         ((PoESwitch)targetPoEPort.BelridorParent).GetRemotelyConnectedToBuildingNetworkPanel().Name);
                }

                if (poESwitch.IsRemotelyConnectedToBuildingNetwork)
                {
                    throw new PreValidationException(I18NStringKey.CannotConnectToBuildingNetworkSwitchAlreadyConnectedToBuildingNetwork,
                        BusinessRulesErrorCodeEnum.CannotAssignToPoEPort, poESwitch.BelridorParent.Name,
                        poESwitch.GetRemotelyConnectedToBuildingNetworkPanel().Name);
                }
            }

            return isUpdated;
        }


        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isUpdated = true;

            switch (command)
            {
                // Adding a processor to a DIN-rail panel is checked only when one of its
                // processors is already wired to a switch in another enclosure. The addition is
                // then allowed only while that switch still has a port with AllowMoreConnectable.
                // Any other addition passes.
                case AddNewComponentCommand correctCommand:

                    if (target is Enclosure targetEnclosure)
                    {
                        if (targetEnclosure.IsQSDinRailPanel && correctCommand.ModelInfo.ProcessorInfo != null)
                        {
                            if (targetEnclosure.ObservableProcessors.Any(proc => proc.PoEPortAssignedTo != null))
                            {
                                if (!targetEnclosure.Equals(targetEnclosure.ObservableProcessors.First(proc => proc.PoEPortAssignedTo != null).PoEPortAssignedTo.ParentEnclosure))
                                {
                                    isUpdated = (targetEnclosure.ObservableProcessors.First(proc => proc.PoEPortAssignedTo != null).PoEPortAssignedTo.BelridorParent as PoESwitch).ObservablePoEPorts.Any(port => port.AllowMoreConnectable);
                                }
                            }
                        }
                    }
                    break;

                case AssignItemCommand:
                    // For a processor-system assignment there is nothing to check unless the
                    // processor sits in an enclosure on the building network. In that case no
                    // other panel of that system may also be on it. Any other assignment is
                    // handled as a port connection.
                    if (((object[])command.CommandParameters)[0] is ProcessorSystem targetProceccorSystem)
                    {
                        Processor processorAssigned = ((object[])command.CommandParameters)[1] as Processor;

                        if (processorAssigned is null)
                        {
                            return isUpdated;
                        }

                        if (!(processorAssigned.BelridorParent is Enclosure processorParentEnclosure && processorParentEnclosure.IsConnectedToBuildingNetwork))
                        {
                            return isUpdated;
                        }

                        VerifyIfProcSytemIsConnectedToBuildingNetwork(targetProceccorSystem, processorParentEnclosure);
                    }
                    else
                    {
                        isUpdated = HandlePoEConnection(target as PoEPort, ((object[])command.CommandParameters)[1] as PoEPort, ((object[])command.CommandParameters)[1] as Processor, command);
                    }
                    break;

                default:
                    // The target is taken as the receiving port, and the second parameter as
                    // either the source port or a processor. The as-casts leave the other one
                    // null.
                    isUpdated = HandlePoEConnection(target as PoEPort, ((object[])command.CommandParameters)[1] as PoEPort, ((object[])command.CommandParameters)[1] as Processor, command);
                    break;
            }

            return isUpdated;
        }

        /// <summary>
        /// Follows each switch's first port that has PoEPortAssignedTo to the switch it points to,
        /// stopping at a switch with no such port. Example: A is assigned to B, B to C, and C to
        /// nothing, so the result is C.
        /// </summary>
        private PoESwitch GetRootPoESwitch(PoESwitch poESwitch)
        {
            PoESwitch rootPoESwitch = poESwitch;
            PoEPort outgoingPoEPort = poESwitch.GetPoEPorts().FirstOrDefault(port => port.PoEPortAssignedTo != null);
            if (outgoingPoEPort != null)
            {
                rootPoESwitch = GetRootPoESwitch(outgoingPoEPort.PoEPortAssignedTo.BelridorParent as PoESwitch);
            }

            return rootPoESwitch;
        }

        /// <summary>
        /// Picks the message for an unusable target port and returns it for the caller to throw. A
        /// switch already wired onward gets a message naming its panel and the panel above the far
        /// switch. A reserved or already-fed port gets the reserved-port message. Any other case
        /// gets the reserved-ports-in-panel message.
        /// </summary>
        private PreValidationException GetPreValidationException(PoESwitch poESwitch, PoEPort poEPort)
        {
            PreValidationException exception = null;

            if (poESwitch.GetPoEPorts().Any(port => port.PoEPortAssignedTo != null))
            {
                exception = new PreValidationException(I18NStringKey.CannotConnectToPoEPortInConnectedEnclosure,
                    BusinessRulesErrorCodeEnum.CannotAssignToPoEPort,
                    poESwitch.BelridorParent.Name,
                    poESwitch.GetPoEPorts().First(port => port.PoEPortAssignedTo != null).PoEPortAssignedTo.BelridorParent.BelridorParent.Name);
            }
            else if (poEPort.IsReserved || poEPort.HasIncomingConnection)
            {
                exception = new PreValidationException(I18NStringKey.CannotConnectToPoEPortEmergencyPortReserved, BusinessRulesErrorCodeEnum.CannotAssignToPoEPort);
            }
            else
            {
                exception = new PreValidationException(I18NStringKey.CannotConnectToPoEPortPanelShouldNotContainReservedPorts,
                    BusinessRulesErrorCodeEnum.CannotAssignToPoEPort, poESwitch.BelridorParent.Name);
            }

            return exception;
        }

        /// <summary>
        /// Throws when any panel reachable from sourceEnclosure is on the building network. When
        /// targetEnclosureName is given, it replaces the source name in the message.
        /// </summary>
        private void VerifyIfCircuitIsConnectedToBuildingNetwork(Enclosure sourceEnclosure, string targetEnclosureName = null)
        {
            Enclosure connectedToBldnEnc = GetEnclosureConnectedToNetworkInCircuitRecursive(sourceEnclosure, null);
            if (connectedToBldnEnc != null)
            {
                throw new PreValidationException(I18NStringKey.CannotAddInCircuitConnectedToBuildingNetwork,
                        BusinessRulesErrorCodeEnum.CannotAssignToPoEPort,
                        targetEnclosureName ?? sourceEnclosure.Name,
                        connectedToBldnEnc.Name);
            }
        }

        /// <summary>
        /// Takes the distinct parent panels of the system's processors and ignores the source
        /// enclosure by Id. It throws naming the first remaining panel on the building network; a
        /// null system makes this a no-op.
        /// </summary>
        private void VerifyIfProcSytemIsConnectedToBuildingNetwork(ProcessorSystem targetProcessorSystem, Enclosure sourceEnclosure)
        {
            Enclosure procSysAssignedPnl = targetProcessorSystem?.GetAssignedProcessors().Select(proc => proc.ParentPanel).Distinct().Where(e => e.Id != sourceEnclosure?.Id).FirstOrDefault(e => e.IsConnectedToBuildingNetwork);
            if (procSysAssignedPnl != null)
            {
                throw new PreValidationException(I18NStringKey.CannotConnectProcessorSystemConnectedToPanel,
                BusinessRulesErrorCodeEnum.CannotAssignToPoEPort,
                sourceEnclosure.Name,
                procSysAssignedPnl.Name,
                targetProcessorSystem.Name);
            }
        }

        /// <summary>
        /// Validates linking targetPoEPort with either sourcePoEPort or processor. Hard rule breaks
        /// throw and graph conflicts return false. A null target, or a processor-only link that
        /// passes the checks, returns true.
        /// </summary>
        private bool HandlePoEConnection(PoEPort targetPoEPort, PoEPort sourcePoEPort, Processor processor, ICommand command)
        {
            bool isUpdated = true;

            if (targetPoEPort == null)
            {
                return isUpdated;
            }

            PoESwitch targetPoESwitch = (PoESwitch)targetPoEPort.BelridorParent;

            // A processor from another DIN-rail panel brings its sibling processors along. The
            // target switch needs one free port for each processor in that panel not already on
            // this switch, unwired ones included. Example: with three processors and one already
            // here, two free ports are needed, so one free port throws.
            if (processor != null && processor.ParentPanel.IsQSDinRailPanel && processor.ParentPanel != targetPoESwitch.ParentPanel)
            {
                if (targetPoESwitch.ObservablePoEPorts.Count(port => port.AllowMoreConnectable) < processor.ParentPanel.ObservableProcessors.Count(proc => proc.PoEPortAssignedTo?.BelridorParent != targetPoESwitch))
                {
                    throw new PreValidationException(I18NStringKey.NotEnoughFreeConnectionsForQSDinRail, BusinessRulesErrorCodeEnum.CannotAssignToPoEPort);
                }
            }

            // This switch type accepts processors only in lighting-hub enclosures, and never a
            // control station device.
            if (targetPoESwitch.SwitchType == SwitchType.PhoenixClearConnectXSw1_16_1 &&
                ((processor != null && !Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureTypeExtensionMethods.IsPhoenixLightingHub(processor.ModelInfo.EnclosureInfo.EnclosureType)) || ((object[])command.CommandParameters)[1] is ControlStationDevice))
            {
                throw new PreValidationException(I18NStringKey.DevicesCannotBeConnectedToPhoenixClearConnect, BusinessRulesErrorCodeEnum.CannotAssignToPoEPort);
            }

            // For the same switch type, a source enclosure whose circuit already reaches the
            // building network is refused. The message names the target switch's panel.
            if (targetPoESwitch.SwitchType == SwitchType.PhoenixClearConnectXSw1_16_1)
            {
                if (sourcePoEPort?.ParentEnclosure != null)
                {
                    VerifyIfCircuitIsConnectedToBuildingNetwork(sourcePoEPort.ParentEnclosure, targetPoESwitch.GetAncestorObject(ObjectType.Panel)?.Name);
                }
            }

            // An emergency port accepts only a link whose processor or source enclosure is a type
            // X hub. A missing source enclosure or model info counts as not a hub through the !=
            // true test.
            if (targetPoEPort.IsEmergency && (processor is null || !processor.EnclosureType.IsClearConnectTypeXHub()) && sourcePoEPort?.ParentEnclosure?.ModelInfo?.EnclosureInfo?.EnclosureType.IsClearConnectTypeXHub() != true)
            {
                throw new PreValidationException(I18NStringKey.SwitchCannotBeConnectedBecausePoRTisNotForEmergency,
                                                BusinessRulesErrorCodeEnum.CannotAssignToPoEPort);
            }

            // Switch types that cannot own a connection accept only a link from another port, not
            // a processor directly.
            if (!targetPoESwitch.SwitchType.CanBeConnectionOwner() && sourcePoEPort == null)
            {
                throw new PreValidationException(I18NStringKey.CannotAssignToSwitch,
                                                BusinessRulesErrorCodeEnum.CannotAssignToPoEPort);
            }

            if (sourcePoEPort is null)
            {
                return isUpdated;
            }

            PoESwitch lmRoomPwrSupplySwitch = (PoESwitch)sourcePoEPort.BelridorParent;

            if (lmRoomPwrSupplySwitch.SwitchType.DoesSupportIncomingConnection() == false)
            {
                throw new PreValidationException(I18NStringKey.CannotConnectToBuildingNetworkModelDoesNotSupport,
                    BusinessRulesErrorCodeEnum.CannotAssignToPoEPort,
                    BelridorEnum.GetValueString(lmRoomPwrSupplySwitch.SwitchType));
            }

            // A reserved target port is still usable from a port in the same enclosure. An
            // incoming link or an existing connectable always blocks it.
            if (targetPoEPort.HasIncomingConnection ||
                (targetPoEPort.IsReserved && targetPoEPort.ParentEnclosure != sourcePoEPort.ParentEnclosure) ||
                targetPoEPort.AssignedPoEPortConnectable != null)
            {
                throw GetPreValidationException(targetPoESwitch, targetPoEPort);
            }
            else if (lmRoomPwrSupplySwitch.IsRemotelyConnectedToBuildingNetwork && targetPoESwitch.IsRemotelyConnectedToBuildingNetwork)
            {
                isUpdated = false;
            }
            else if (!sourcePoEPort.IsReserved && IsPOEConnectionCircular(sourcePoEPort.ParentEnclosure, null, targetPoEPort.ParentEnclosure))
            {
                isUpdated = false;
            }
            else if (GetRootPoESwitch(targetPoESwitch).Equals(lmRoomPwrSupplySwitch))
            {
                isUpdated = false;
            }

            return isUpdated;
        }

        /// <summary>
        /// Depth-first search over non-reserved ports. It returns this enclosure when one of its
        /// ports is on the network, or the feeding enclosure when an incoming link comes from a
        /// device on it. Otherwise it follows each port's link into the next enclosure. Passing
        /// item as previousConnectedPort makes the next level skip the port that links straight
        /// back.
        /// </summary>
        private Enclosure GetEnclosureConnectedToNetworkInCircuitRecursive(Enclosure selectedEnclosure, PoEPort previousConnectedPort)
        {
            if (selectedEnclosure is null)
            {
                return null;
            }

            foreach (PoEPort item in selectedEnclosure.ObservablePoESwitches.SelectMany(sw => sw.ObservablePoEPorts).Where(port => !port.IsReserved))
            {
                if (item.IsConnectedToBuildingNetwork)
                {
                    return item.ParentEnclosure;
                }
                else if (item.HasIncomingConnection && item.PoEPortAssignedTo.ParentEnclosure.IsDeviceConnectedToBuildingNetwork())
                {
                    return item.PoEPortAssignedTo.ParentEnclosure;
                }

                if ((item.PoEPortAssignedTo ?? item.AssignedPoEPortConnectable) is PoEPort outgoingPort 
                    && outgoingPort != previousConnectedPort 
                    && GetEnclosureConnectedToNetworkInCircuitRecursive(outgoingPort.ParentEnclosure, item) is Enclosure connectedEnclosure)
                {
                    return connectedEnclosure;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same traversal and returns true once targetEnclosure is reached. The start
        /// enclosure is compared first, so two ports in the same enclosure count as circular.
        /// </summary>
        private bool IsPOEConnectionCircular(Enclosure currentEnclosure, PoEPort previousPoePort, Enclosure targetEnclosure)
        {
            if (currentEnclosure is null)
            {
                return false;
            }

            if (currentEnclosure == targetEnclosure)
            {
                return true;
            }

            foreach (PoEPort item in currentEnclosure.ObservablePoESwitches.SelectMany(sw => sw.ObservablePoEPorts).Where(port => !port.IsReserved))
            {
                if ((item.PoEPortAssignedTo ?? item.AssignedPoEPortConnectable) is PoEPort outgoingPort 
                    && outgoingPort != previousPoePort
                    && IsPOEConnectionCircular(outgoingPort.ParentEnclosure, item, targetEnclosure))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
