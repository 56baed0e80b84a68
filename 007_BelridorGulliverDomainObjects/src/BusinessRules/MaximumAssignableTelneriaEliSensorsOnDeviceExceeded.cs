/*
 * Guards design commands so that an emergency-lighting (TELNERIA-ELI) sensor is never linked to more
 * devices than its limit allows. ValidateRule acts only when the configured product type passes
 * IsQuantumOrStandAloneOrMyRoomProduct, then picks one branch by command type. Most branches build
 * a projected sensorCount and compare it with a limit chosen per enclosure. Link commands instead
 * pick a link node and link for a separate power-panel check on an Ethernet digital link.
 * Reconnections are checked in both directions by IsReconnectionValid. A breach never returns
 * false; it throws PreValidationException carrying a string key and the error code set in the
 * constructor.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This rule is to check if the total assignable TELNERIA-ELI sensor count(including already assigned) exceeds 32.
    /// </summary>
    internal class MaximumAssignableTelneriaEliSensorsOnDeviceExceeded : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Default device cap per TELNERIA-ELI sensor. The link checks and reconnection checks always
        /// use this value, even on hub enclosures.
        /// </summary>
        private const int MaxNumberOfTelneriaEliSensors = 32;

        /// <summary>
        /// Constant for storing Error Message StringID, when associate DBIs to TELNERIA ELI
        /// </summary>
        private const int TelneriaELIErrorMessageStringID = 29863;
        /// <summary>
        /// Constant for storing Error Message StringID, when associate Powerpanel to TELNERIA ELI with specific DBI count
        /// </summary>
        private const int PowerPanelErrorMessageStringID = 29864;

        /// <summary>
        /// Constant for storing Error Message StringID
        /// </summary>
        private const int TelneriaELIErrorMessageStringIDForViveHub = 36572;

        /// <summary>
        /// Maximum number of sensors on vivehub
        /// </summary>
        private const int MaxNumberOfTelneriaEliSensorsOnViveHub = 4;

        private MaximumAssignableTelneriaEliSensorsOnDeviceExceeded(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Every PreValidationException thrown by this rule carries this error code, whichever
            // message key it uses.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.TELNERIA_ELI_DEVICE_EXCEEDED_SENSORS_ON_DEVICE;
        }

        /// <summary>
        /// Create is the only way to build the rule, because the constructor is private; the
        /// arguments pass through unchanged.
        /// </summary>
        public static MaximumAssignableTelneriaEliSensorsOnDeviceExceeded Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaximumAssignableTelneriaEliSensorsOnDeviceExceeded(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Counts enclosure devices whose model has EnclosureDeviceInfo of type DALI; devices
        /// without that info are skipped. Callers halve the result with integer division, so 5 DALI
        /// devices give 2 loops.
        /// </summary>
        private int GetDBILoopCount(Enclosure enclosure)
        {
            return enclosure.GetEnclosureDevices().Count(device => device.ModelInfo.EnclosureDeviceInfo != null && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DALI);
        }

        /// <summary>
        /// Checks a swap in both directions. The second sensor is checked only if the first passes,
        /// and a null sensor on either side passes.
        /// </summary>
        private bool IsReconnectionValid(Sensor firstSensor, Sensor secondSensor,
                                         DomainObjectBase firstDevice, DomainObjectBase secondDevice)
        {
            bool isReconnectionValid = true;

            isReconnectionValid = CanAssignSensor(firstSensor, firstDevice, secondDevice);

            if (isReconnectionValid)
            {
                isReconnectionValid = CanAssignSensor(secondSensor, secondDevice, firstDevice);
            }

            return isReconnectionValid;
        }

        /// <summary>
        /// Projects the sensor's device count after moving: the current count, minus the source
        /// enclosure's TELNERIA-ELI associations, plus the target's. It applies only to a TELNERIA-ELI sensor
        /// moving between two 120V QS DIN-rail panels and returns true otherwise. Example: 30
        /// assigned, source 2 and target 4 gives 32, which passes; a target of 5 gives 33, which
        /// fails.
        /// </summary>
        private bool CanAssignSensor(Sensor sensor, DomainObjectBase sourceDevice, DomainObjectBase targetDevice)
        {
            bool result = true;
            if (sensor != null && sensor.SensorInfo.SensorTypes == SensorTypes.TELNERIA_ELI)
            {
                Enclosure sourceEnclosure = sourceDevice as Enclosure;
                if (sourceEnclosure != null && sourceEnclosure.Is120VQSDinRailPanel)
                {
                    Enclosure targetEnclosure = targetDevice as Enclosure;
                    if (targetEnclosure != null && targetEnclosure.Is120VQSDinRailPanel)
                    {
                        if (sensor.GetDeviceCountAssignedToTelneriaELI() - sourceEnclosure.GetDeviceSensorAssociationCollection(SensorTypes.TELNERIA_ELI).Count() + targetEnclosure.GetDeviceSensorAssociationCollection(SensorTypes.TELNERIA_ELI).Count() > MaxNumberOfTelneriaEliSensors)
                            result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Assigned DSA count
        /// </summary>
        /// <param name="enclosure"></param>
        /// <returns></returns>
        private int GetAssignedDeviceSensorAssociationCount(Enclosure enclosure)
        {
            int count = 0;

            switch (enclosure.ModelInfo.EnclosureInfo.EnclosureType)
            {
                case EnclosureType.DALI_SCENE_CONTROLLER:
                    if (!enclosure.IsTelneriaEliAssigned)
                        count = GetDBILoopCount(enclosure) / 2;
                    break;
                case EnclosureType.PowerPanel:
                    count = enclosure.GetDeviceSensorAssociationCollectionHavingUnassignedSensors(SensorTypes.TELNERIA_ELI).Count();
                    break;
                default:
                    count = 1;
                    break;
            }

            return count;
        }
        /// <summary>
        /// Energy Tri-Pak hub enclosures get the limit of 4 and their own message key. Every other
        /// enclosure gets 32 and the default key.
        /// </summary>
        private (int, I18NStringKey) GetMaxLimitAndErrorDetailsForProc(Enclosure enclosure)
        {
            if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsEnergyTriPakHub())
            {
                return (MaxNumberOfTelneriaEliSensorsOnViveHub, (I18NStringKey)TelneriaELIErrorMessageStringIDForViveHub);
            }
            return (MaxNumberOfTelneriaEliSensors, (I18NStringKey)TelneriaELIErrorMessageStringID);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isValid = true;
            LinkNode lnToCompare = null;
            Link linkToCompare = null;
            int deviceAssignedCount = 1;
            // These defaults stay in force unless the AssignItemCommand branch finds an enclosure
            // and swaps in its limit and key.
            int maxNumberOfTelneriaEliSensors = MaxNumberOfTelneriaEliSensors;
            I18NStringKey errorMessageStringKey = (I18NStringKey)TelneriaELIErrorMessageStringID;
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {

                // Stays 0 in branches that compute nothing, so the final comparison then passes.
                int sensorCount = 0;
                if (target is Sensor && command is AssignItemCommand)
                {
                    AssignItemCommand assignItemCommand = (AssignItemCommand)command;
                    Sensor sensorToCheck = target as Sensor;
                    DeviceSensorAssociation dsa = (assignItemCommand.Child as DeviceSensorAssociation);
                    if (sensorToCheck != null && dsa != null && sensorToCheck.SensorInfo.SensorTypes == SensorTypes.TELNERIA_ELI)
                    {
                        sensorCount = sensorToCheck.GetDeviceCountAssignedToTelneriaELI();
                        // The association's grandparent decides the added count. Example: a sensor
                        // with 30 devices plus a power panel with 3 unassigned associations gives
                        // 33 > 32 and throws. On a hub, 3 assigned plus the default 1 gives 4,
                        // which is not above 4 and passes.
                        if (dsa.BelridorParent.BelridorParent is Enclosure enclosure)
                        {
                            sensorCount += GetAssignedDeviceSensorAssociationCount(enclosure);
                            var maxLimitAndError = GetMaxLimitAndErrorDetailsForProc(enclosure);
                            maxNumberOfTelneriaEliSensors = maxLimitAndError.Item1;
                            errorMessageStringKey = maxLimitAndError.Item2;
                        }
                        else
                        {
                            sensorCount++;
                        }
                    }
                }
                else if ((command as ChangeModelInfoCommand) != null)
                {
                    ModelInfo newModelInfo = ((command as ChangeModelInfoCommand)?.NewModelInfo);
                    // Only a DALI scene controller is checked, and only when the new model has
                    // more DALI loops. The count uses the first TELNERIA-ELI sensor assigned to any of
                    // its DALI devices. Example: 4 DALI devices become 8, so loops go from 2 to 4;
                    // a sensor at 30 reaches 32 and passes, while one at 31 reaches 33 and throws.
                    if (target is Enclosure enclosure && (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.DALI_SCENE_CONTROLLER))
                    {
                        var dalis = enclosure.GetEnclosureDevices().Where(device => device.ModelInfo.EnclosureDeviceInfo != null && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DALI);
                        int dbiLoopCount = GetDBILoopCount(enclosure) / 2;
                        int newdbiLoopCount = newModelInfo.ContainedModelInfoList.Count(modelInfo => (modelInfo.HeldModelInfo.EnclosureDeviceInfo != null && modelInfo.HeldModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DALI)) / 2;
                        if (dbiLoopCount < newdbiLoopCount)
                        {
                            Sensor telneriaEliChildSensor = dalis.SelectMany(device => device.GetAssignedSensors(SensorTypes.TELNERIA_ELI)).FirstOrDefault();
                            if (telneriaEliChildSensor != null)
                            {
                                sensorCount = telneriaEliChildSensor.GetDeviceCountAssignedToTelneriaELI();
                                sensorCount += newdbiLoopCount - dbiLoopCount;
                            }
                        }
                    }
                }
                else if ((command as AddNewComponentCommand) != null)
                {
                    if (target is Enclosure enclosure)
                    {
                        // With no associated emergency-lighting sensor, sensorCount stays 0 and
                        // the add passes.
                        Sensor telneriaEliChildSensor = enclosure.GetAssociatedEmergencyLightingInterfaceSensor();
                        if (telneriaEliChildSensor != null)
                        {
                            sensorCount = telneriaEliChildSensor.GetDeviceCountAssignedToTelneriaELI();
                            ModelInfo modelInfo = ((AddNewComponentCommand)command).ModelInfo;
                            // count the preassigned device sensor associations
                            sensorCount += modelInfo.DeviceSensorAssociationInfoList.Count(deviceSensorAssociation => deviceSensorAssociation.SensorTypes == SensorTypes.TELNERIA_ELI);

                        }
                    }
                }
                else if ((command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink) && target is LinkNode)
                {
                    // The command parameters are read as an object array whose second element is
                    // the Link.
                    lnToCompare = target as LinkNode;
                    linkToCompare = ((object[])command.CommandParameters)[1] as Link;
                }
                else if (command is AssignToLinkCommand && target is Enclosure)
                {
                    Enclosure enclosure = (Enclosure)target;
                    // Uses the first non-owner link node of any device in the enclosure.
                    // deviceAssignedCount is the number of its devices for this link type that
                    // already have a link node to the communications master.
                    lnToCompare = enclosure.GetEnclosureDevices().SelectMany(device => device.ChildLinkNodes).FirstOrDefault(ln => !ln.LinkNodeInfo.IsLinkOwner);
                    linkToCompare = ((AssignToLinkCommand)command).Link;
                    deviceAssignedCount = enclosure.GetEnclosureDevicesForLink(linkToCompare.LinkInfo.LinkType).Count(ed => ed.LinkNodeToCommunicationsMasterDevice != null);
                }
                else if (command is UpdatePowerPanelModelSolutionCommand cmd && target is Enclosure)
                {
                    PowerPanelModelSolution solution = ((UpdatePowerPanelModelSolutionCommand)command).PowerPanelModelSolution;
                    Enclosure enclosure = (Enclosure)target;
                    // Applies only when a solution is given and the enclosure is assigned as a
                    // single unit. Without a link owner, lnToCompare stays null and the link check
                    // below is skipped.
                    if (solution != null && enclosure.ShouldBeAssignedAsSingleUnit())
                    {
                        EnclosureDevice linkOwner = enclosure.GetEnclosureDevicesForLink(LinkType.DIGITAL_LINK_ETHERNET).FirstOrDefault();
                        if (linkOwner != null)
                        {
                            lnToCompare = linkOwner.GetLinkNodes().First(ln => !ln.LinkNodeInfo.IsLinkOwner);
                            linkToCompare = lnToCompare.LinkAssignedTo;
                        }
                        // Devices the new solution adds: for example, 10 contained models against
                        // 6 current devices gives 4.
                        deviceAssignedCount = PowerPanelCalculator.Instance.ContainedModelInfoList[solution.ContainedModelInfoListId].Count() - enclosure.ObservableEnclosureDevices.Count;
                    }
                }
                else if (command is ReconnectDeviceSensorAssociationCommand)
                {
                    ReconnectDeviceSensorAssociationCommand reconnectDeviceSensorAssociationCommand = command as ReconnectDeviceSensorAssociationCommand;
                    // Each device argument is the parent of the connection owner. This branch
                    // returns here, so the shared checks below never run for reconnections.
                    isValid = IsReconnectionValid((Sensor)reconnectDeviceSensorAssociationCommand.SensorToReconnect,
                                                     reconnectDeviceSensorAssociationCommand.TargetConnection.AssociatedSensor,
                                                     ((DomainDeviceBase)reconnectDeviceSensorAssociationCommand.SourceConnection.ConnectionOwner).BelridorParent,
                                                     ((DomainDeviceBase)reconnectDeviceSensorAssociationCommand.TargetConnection.ConnectionOwner).BelridorParent);
                    if (!isValid)
                    {
                        throw new PreValidationException((I18NStringKey)TelneriaELIErrorMessageStringID, this.businessRulesErrorCodeEnum);
                    }
                    return isValid;
                }
                // The link check runs only for a DIGITAL_LINK_ETHERNET link whose node belongs to
                // an EnclosureDevice. When it runs, the sensorCount comparison is skipped.
                if (linkToCompare != null && lnToCompare != null && lnToCompare.BelridorParent is EnclosureDevice
                    && linkToCompare.LinkInfo.LinkType == LinkType.DIGITAL_LINK_ETHERNET)
                {
                    EnclosureDevice enclosureDevice = (EnclosureDevice)lnToCompare.BelridorParent;
                    if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.POWER_PANEL)
                    {
                        // Only nodes with an address count toward the link. Example: 20 addressed
                        // nodes leave room for 12, so a sensor with 13 devices throws.
                        int linkNodesCount = linkToCompare.GetAssignedLinkNodes().Count(node => node.AddressOnLink.HasValue);
                        if (enclosureDevice.Sensor.GetDeviceCountAssignedToTelneriaELI() > (MaxNumberOfTelneriaEliSensors - linkNodesCount))
                        {
                            throw new PreValidationException((I18NStringKey)TelneriaELIErrorMessageStringID, this.businessRulesErrorCodeEnum);
                        }
                    }
                    else
                    {
                        // Each power panel already on the link must have room for the incoming
                        // devices. Example: a panel sensor at 30 leaves room for 2, so assigning 3
                        // throws with the power-panel message.
                        foreach (var enclosureDevice1 in linkToCompare.DevicesOnLink.OfType<EnclosureDevice>().Where(device => device.EnclosureDeviceType == EnclosureDeviceType.POWER_PANEL))
                        {
                            int countDevcount = enclosureDevice1.Sensor.GetDeviceCountAssignedToTelneriaELI();
                            if (deviceAssignedCount > (MaxNumberOfTelneriaEliSensors - countDevcount)) throw new PreValidationException((I18NStringKey)PowerPanelErrorMessageStringID, this.businessRulesErrorCodeEnum);
                        }
                    }
                }
                else if (sensorCount > maxNumberOfTelneriaEliSensors)
                {
                    throw new PreValidationException(errorMessageStringKey, this.businessRulesErrorCodeEnum);
                }
            }

            // Reached only when no check threw, so the rule returns true whenever it returns.
            return isValid;
        }

    }
}
