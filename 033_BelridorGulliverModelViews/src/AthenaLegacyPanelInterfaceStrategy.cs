/*
 * Swaps a power panel for its counterpart model with or without a QS interface. If the model has
 * no counterpart, it hands the panel to LegacyPowerPanelUpgradeHelper instead. The swap runs in a
 * fixed order: clone the old model solution and read the emergency flag, feeder, switch legs and
 * link; build a new enclosure from the mapped model in the same Area; apply the settings and
 * switch legs. Only then is the old panel deleted, and its name and link are given to the new
 * panel.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
    public class AthenaLegacyPanelInterfaceStrategy : ILegacyPanelInterfaceStrategy
    {
        public const uint GPPanelModelInfoIdWithInterface = 5260;
        public const uint LPPanelModelInfoIdWithInterface = 5261;
        public const uint XPPanelModelInfoIdWithInterface = 5262;
        public const uint GPPanelModelInfoId = 2611;
        public const uint LPPanelModelInfoId = 2868;
        public const uint XPPanelModelInfoId = 3034;
        public const uint GenericPanelModelInfoId = 3389;
        public const uint GenericPanelWithInterfaceModelInfoId = 5451;
        private const string Panel_Type = "PanelType";
        private const string MaximumLoadsSupported = "MaximumLoadsSupported";
        private const string ModelNumber = "ModelNumber";
       
        /// <summary>
        /// Symmetric lookup that toggles a model between its with-interface and without-interface
        /// forms, e.g. GPPanelModelInfoId maps to GPPanelModelInfoIdWithInterface and that maps
        /// back to GPPanelModelInfoId; a duplicate key would make the static constructor throw.
        /// </summary>
        public static readonly Dictionary<uint, uint> powerPanelConversionMap;

        static AthenaLegacyPanelInterfaceStrategy()
        {
            powerPanelConversionMap = new Dictionary<uint, uint>()
            {
                { GPPanelModelInfoIdWithInterface, GPPanelModelInfoId},
                { LPPanelModelInfoIdWithInterface, LPPanelModelInfoId},
                { XPPanelModelInfoIdWithInterface, XPPanelModelInfoId},
                { GPPanelModelInfoId, GPPanelModelInfoIdWithInterface},
                { LPPanelModelInfoId, LPPanelModelInfoIdWithInterface},
                { XPPanelModelInfoId, XPPanelModelInfoIdWithInterface},
            };
            powerPanelConversionMap.Add(GenericPanelModelInfoId, GenericPanelWithInterfaceModelInfoId);
            powerPanelConversionMap.Add(GenericPanelWithInterfaceModelInfoId, GenericPanelModelInfoId);
        }

        public void ReplacePowerPanelInterfaceWithQSInterface(EnclosureModelView oldPanel)
        {
            // A panel that already has the QS interface is only touched when it is a legacy GP
            // panel holding a GenericQSLinkInterface device; otherwise nothing happens.
            if (!oldPanel.ContainsQSInterfaceForLegacyPanel)
            {
                // Models missing from the map cannot be swapped, so they fall through to the
                // helper in the else branch.
                if (powerPanelConversionMap.Any(d => d.Key == oldPanel.ModelInfo.Id))
                {
                    // The solution is cloned because the old panel is deleted further down and its
                    // settings are still needed afterwards.
                    PowerPanelModelSolution oldPowerPanelSolution = oldPanel.PowerPanelModelSolution.CloneInternal();
                    Enclosure oldPowerPanel = oldPanel.DomainObject as Enclosure;
                    bool isEmergency = oldPowerPanel.IsEmergency;
                    string feeder = oldPowerPanel.Feeder;
                    oldPowerPanel.ObservableEnclosureDevices.OrderBy(d => d.Position);
                    // Switch legs must be detached before the old panel is deleted; the returned
                    // lists are reapplied to the new panel below.
                    var allSwitchLegsList = UnassignAllSwitchleg(oldPowerPanel);

                    ModelInfo newPanelModelInfo = ModelInfo.Fetch(powerPanelConversionMap[oldPanel.ModelInfo.Id]);
                    var template = DeviceTemplateFactory.Instance.GetTemplate(newPanelModelInfo, true);
                    // The old panel's parent must be an Area, since the new enclosure is added
                    // through it.
                    Area belridorParent = oldPowerPanel.BelridorParent as Area;
                    var newPowerPanel = belridorParent.AddNewEnclosure(template);
                    UpdatePowerPanelModel(newPowerPanel, oldPowerPanelSolution, isEmergency, feeder);
                    AssignAllSwitchleg(newPowerPanel, allSwitchLegsList);

                    // The link is taken first from the link node of the GenericQSLinkInterface
                    // device and otherwise from the first QS link the panel is assigned to, and it
                    // must be read before Delete.
                    LinkNode? linkNode = oldPowerPanel.GetEnclosureDevices()?.FirstOrDefault(d => d.EnclosureDeviceType == EnclosureDeviceType.GenericQSLinkInterface)?.LinkNodeOnCommunicationsMasterDevice;
                    Link? previousLink = linkNode?.LinkAssignedTo ?? oldPowerPanel.GetLinksAssignedTo().FirstOrDefault(l => l.IsQSLink);

                    // The name is read before Delete so the new panel can take it over once the
                    // old one is gone.
                    string deletedPanelName = oldPanel.Name;
                    oldPowerPanel.Delete();

                    newPowerPanel.Name = deletedPanelName;

                    if (previousLink != null)
                    {
                        previousLink.AssignEnclosure(newPowerPanel);
                    }
                }
                else
                {
                    LegacyPowerPanelUpgradeHelper.AddQSInterfaceBasedOnContainedModelInfo(oldPanel);
                }
            }
            else if (oldPanel.IsLegacyGPPanel)
            {
                if (oldPanel.DeviceModelViewCollection.Any(d => d.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.GenericQSLinkInterface))
                    LegacyPowerPanelUpgradeHelper.AddQSInterfaceBasedOnContainedModelInfo(oldPanel);
            }
        }

        /// <summary>
        /// Capture information from leg devices.This logic will be used to re-map oldOverridingLegAssignment
        /// and oldSwitchLegsList to legCollection contained in new panel. This method unassign oldSwitchLegs if
        /// old panel is not  a LegacyPanelIcare() because at that time it is unable to delete 
        /// assigned switchleg on leg collection.
        /// </summary>
        public static List<List<SwitchLeg>> UnassignAllSwitchleg(Enclosure enclosure)
        {
            // Devices are chosen by panel kind. For panels that are neither GP nor
            // LegacyPanelIcare, the GenericQSLinkInterface devices are used if there are any, and
            // otherwise every device. For all other panels, only the Leg devices are used.
            List<EnclosureDevice> leglist = null;

            if (!enclosure.IsGPPanel &&
                enclosure.PowerPanelModelSolution?.PanelType != PanelType.LegacyPanelIcare)
            {
                leglist = enclosure.ObservableEnclosureDevices.Any(d => d.EnclosureDeviceType == EnclosureDeviceType.GenericQSLinkInterface) ?
               enclosure.ObservableEnclosureDevices.Where(d => d.EnclosureDeviceType == EnclosureDeviceType.GenericQSLinkInterface).ToList() :
               enclosure.ObservableEnclosureDevices.ToList();
            }
            else
            {
                leglist = enclosure.ObservableEnclosureDevices.Where(d => d.EnclosureDeviceType == EnclosureDeviceType.Leg).ToList();
            }

            return leglist.UnassignAllSwitchLegs();

        }

        /// <summary>
        /// This method updates power panel model solution information that is being used in our project.
        /// </summary>
        public static void UpdatePowerPanelModel(Enclosure powerPanel, PowerPanelModelSolution oldPowerPanelSolution, bool isEmergency, string feeder)
        {
            // Generic panels only carry over type, load count and model number, then return, so
            // the emergency flag and feeder passed in are not applied to them.
            if (powerPanel.IsGenericPanel)
            {
                UpdatePropertyForGenericPanel(powerPanel, oldPowerPanelSolution);
                return;
            }

            powerPanel.SetProperty("IsEmergencyController", isEmergency);
            powerPanel.Feeder = feeder;

            PowerPanelModelSolution powerPanelModelSolution = powerPanel.PowerPanelModelSolution;
            // Each property is pushed only when the new template's value differs from the old one,
            // with the old panel's value passed as the new value.
            if (powerPanel.PowerPanelModelSolution.PanelType != oldPowerPanelSolution.PanelType)
            {
                UpdatePowerPanelModelSolution(powerPanel, PowerPanelProperty.PanelType, oldPowerPanelSolution.PanelType, powerPanelModelSolution.PanelType);
            }
            if (powerPanelModelSolution.ModelNumber != oldPowerPanelSolution.ModelNumber)
            {
                UpdatePowerPanelModelSolution(powerPanel, PowerPanelProperty.ModelNumber, oldPowerPanelSolution.ModelNumber, powerPanelModelSolution.ModelNumber);
            }
        }

        /// <summary>
        /// Capture information from leg devices.This logic will be used to re-map oldOverridingLegAssignment
        /// and oldSwitchLegsList to legCollection contained in new panel.
        /// </summary>
        public static void AssignAllSwitchleg(Enclosure enclosure, List<List<SwitchLeg>> switchLegsList)
        {
            IEnumerable<EnclosureDevice> leglist = null;
            // The new panel's devices are picked with the same GP and LegacyPanelIcare tests used
            // when unassigning, but here the non-GP case takes every device without filtering for
            // link interfaces.
            if (!enclosure.IsGPPanel &&
                enclosure.PowerPanelModelSolution?.PanelType != PanelType.LegacyPanelIcare)
            {
                leglist = enclosure.ObservableEnclosureDevices;
            }
            else
            {
                leglist = enclosure.ObservableEnclosureDevices.Where(d => d.EnclosureDeviceType == EnclosureDeviceType.Leg);
            }
            leglist.AssignAllSwitchLegs(switchLegsList);
        }

        /// <summary>
        /// This method is used to update the properties of a generic panel that differ from the old solution.
        /// </summary>
        private static void UpdatePropertyForGenericPanel(Enclosure newPowerPanel, PowerPanelModelSolution oldPowerPanelSolution)
        {
            // Each property is set by name through SetProperty, and only where the template
            // default differs from the old panel.
            if (newPowerPanel.PowerPanelModelSolution.PanelType != oldPowerPanelSolution.PanelType)
            {
                newPowerPanel.SetProperty(Panel_Type, oldPowerPanelSolution.PanelType);
            }
            if (newPowerPanel.PowerPanelModelSolution.MaximumLoadsSupported != oldPowerPanelSolution.MaximumLoadsSupported)
            {
                newPowerPanel.SetProperty(MaximumLoadsSupported, oldPowerPanelSolution.MaximumLoadsSupported);
            }
            if (newPowerPanel.PowerPanelModelSolution.ModelNumber != oldPowerPanelSolution.ModelNumber)
            {
                newPowerPanel.SetProperty(ModelNumber, oldPowerPanelSolution.ModelNumber);
            }
        }

        /// <summary>
        /// Callers pass the value carried over from the old panel as newValue and the new panel's
        /// current value as oldValue.
        /// </summary>
        private static void UpdatePowerPanelModelSolution(Enclosure powerPanel, PowerPanelProperty powerPanelProperty, object newValue, object oldValue)
        {
            PowerPanelPropertyChangeArguments propertyChangeArguments = new PowerPanelPropertyChangeArguments(powerPanelProperty, newValue, oldValue);
            powerPanel.UpdatePowerPanelModelSolution(propertyChangeArguments);
        }
    }
}
