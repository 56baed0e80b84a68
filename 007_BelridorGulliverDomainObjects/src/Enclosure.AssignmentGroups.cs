/*
 * Lists what can be connected to a panel and builds the panel's numbered assignment groups.
 * GetConnectables picks child modules, processors and network switches according to the kind of
 * panel. The cloud-sync and project-map accessors create their detail objects on first request and
 * clear them on delete. GenerateAssignmentGroups walks child modules in position order and
 * dispatches on each module's device type. For each module it either opens a new group or adds to
 * one shared across modules, filling it through a helper that numbers assignments by running
 * count, output number or link node. The finished list is cut to the panel's maximum load count
 * and returned read-only.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using I18N = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class that represents Device Dimming Enclosure in the designer.
    /// </summary>
    public partial class Enclosure : ProjectDomainObjectBase, IFinishedGood, IDeviceTemplateUser, ILinkConnectionOwner, IAutoAssociatedController, IBelridorCloudSyncable, IMyProjectSyncable
    {
        #region Public Properties

        /// <summary>
        /// This method will generate the connectables of the enclosure
        /// </summary>
        /// <returns>List Of Connectables</returns>
        public IEnumerable<IConnectable> GetConnectables()
        {
            // Only the DIN rail branch fills this list in place. The other two branches replace it
            // with a new list, and network switch connectables are appended to whichever list
            // results.
            var connectables = new List<IConnectable>();

            // Three layouts are handled: a DIN rail panel, a panel without a processor, and a
            // processor panel. Only the DIN rail branch filters modules by kind before collecting.
            if (IsLVDinRailPanel)
            {
                // Wire landing boards contribute nothing here. The remaining modules are visited
                // in ascending position, so connectables come out in the modules' position order.
                foreach (var device in ChildEnclosureDevices.Where(d => !d.ModelInfo.IsWireLandingBoard()).OrderBy(device => device.Position))
                {
                    // A power supply for a QS panel is the only module whose inclusion depends on
                    // the processor flag. On a processor panel its connectables are left out,
                    // while every other module passing the filter above is added.
                    if (device.ModelInfo.IsPowerSupplyForQSPanel())
                    {
                        if (!IsProcessor)
                        {
                            connectables.AddRange(device.GetConnectables());
                        }
                    }
                    else
                    {
                        connectables.AddRange(device.GetConnectables());
                    }
                }
            }
            else if (!IsProcessor)
            {
                // Without a processor every child module counts, wire landing boards included.
                // Modules are ordered by position, and each one's connectables are flattened into
                // one list.
                connectables = ChildEnclosureDevices.OrderBy(device => device.Position).SelectMany(ed => ed.GetConnectables()).ToList();
            }
            else
            {
                // Panel can have both Pre cci design and also CCI design. CCI design will have Processors embended with the panel
                // Lets add all LightShadeControllers first
                connectables = ChildEnclosureDevices.Where(ed => ed.IsQSShadePowerSupply).SelectMany(ed => ed.GetConnectables()).ToList();
                // Processors are added as connectables themselves, and only those whose connection
                // types include power over ethernet. Shade power supply connectables come first
                // because they are collected before this line, and they are not ordered by
                // position.
                connectables.AddRange(ObservableProcessors.Where(proc => proc.ConnectionTypes.Contains(ConnectionType.PowerOverEthernet)));
            }

            // Runs for all three layouts, so switch entries always follow the module and processor
            // entries.
            ObservablePoESwitches.ForEach(poeSwitch => connectables.AddRange(poeSwitch.GetConnectables()));
            // A new list is built on every call, so a panel with no matching modules, processors
            // or switches yields an empty list.
            return connectables;
        }

        /// <summary>
        /// Deletes the stored sync details and clears the field. Calling it when nothing is stored
        /// does nothing.
        /// </summary>
        public void DeleteCloudSyncableObjectDetails()
        {
            if (cloudSyncableObjectDetails != null)
            {
                cloudSyncableObjectDetails.Delete();

                // Clearing the reference after Delete lets GetCloudSyncableObjectDetails build a
                // new object on its next call instead of handing out the deleted one.
                cloudSyncableObjectDetails = null;
            }
        }
        /// <summary>
        /// Creates the details on first request, keyed by this panel's Id and its object type cast
        /// to ushort. Later calls return the same instance until DeleteCloudSyncableObjectDetails
        /// clears it.
        /// </summary>
        public CloudSyncableObjectDetails GetCloudSyncableObjectDetails()
        {
            if (cloudSyncableObjectDetails == null)
            {
                cloudSyncableObjectDetails = new CloudSyncableObjectDetails(Id, (ushort)ObjectType, null, null);
            }

            return cloudSyncableObjectDetails;
        }

        /// <summary>
        /// Uses the same delete-then-clear pairing as the sync details, here for the project item
        /// map.
        /// </summary>
        public void DeleteMyProjectItemsToDomainObjectMap()
        {
            if (myProjectItemsToDomainObjectMap != null)
            {
                myProjectItemsToDomainObjectMap.Delete();

                myProjectItemsToDomainObjectMap = null;
            }
        }

        /// <summary>
        /// Returns the cached map or builds one from Id and object type. The map is kept until
        /// DeleteMyProjectItemsToDomainObjectMap clears it.
        /// </summary>
        public MyProjectItemsToDomainObjectMap GetMyProjectItemsToDomainObjectMap()
        {
            if (myProjectItemsToDomainObjectMap == null)
            {
                myProjectItemsToDomainObjectMap = new MyProjectItemsToDomainObjectMap(Id, (ushort)ObjectType);
            }

            return myProjectItemsToDomainObjectMap;
        }

        #endregion Public Properties

        #region Private Classes

        /// <summary>
        /// This class is used to generate the assignment group list under an enclosure
        /// </summary>
        private static class AssignmentGroupGenerator
        {
            #region Public Methods

            /// <summary>
            /// This method will generate the assignment group list of an enclosure
            /// With the enclosure listed alphabetically by position, generate the 
            /// collection of assignment groups in the assignment order.
            /// </summary>
            public static ReadOnlyCollection<EnclosureAssignmentGroup> GenerateAssignmentGroups(Enclosure enclosure)
            {
                // Groups are appended in the order modules are visited, so list order is
                // assignment order. The first entry is the only one the capacity trim at the end
                // acts on.
                var returnList = new List<EnclosureAssignmentGroup>();
                // These four groups are shared. The first module of the matching kind creates the
                // group and adds it to the list, and later modules of that kind add their
                // assignments to the same group instead of opening another.
                EnclosureAssignmentGroup rpmAssignmentGroup = null;
                EnclosureAssignmentGroup enclosureDeviceAssignmentGroup = null;
                EnclosureAssignmentGroup qs4ShadeAssignmentGroup = null;
                EnclosureAssignmentGroup xppwrAssignmentGroup = null;
                // Set from each kept module's position before the switch. Only the RPM case reads
                // it, passing it as the RPM number on every assignment of that module.
                int switchLegIndex;

                // Reset to zero at the start of each circuit selector case, so it never carries
                // over between modules.
                int digitalLinkIndex = 0;
                // Counts DigitallyControlledLampingCard modules across the whole panel, giving
                // each card's group a rising number. The first card gets 1 and the second gets 2,
                // whatever other modules lie between them.
                int switchLegControllerIndex = 0;

                // Process devices in assignment order
                foreach (EnclosureDevice enclosureDevice in enclosure.ChildEnclosureDevices.OrderBy(device => device.Position))
                {
                    // Modules whose model has no enclosure device info are skipped below, because
                    // the switch needs a device type from it.
                    EnclosureDeviceInfo enclosureDeviceInfo = enclosureDevice.ModelInfo.EnclosureDeviceInfo;

                    // A QS4 shade module is also skipped whenever the panel holds any circuit
                    // distributor module. The Any check scans all children, so the outcome is the
                    // same for every shade on the panel.
                    if (enclosureDeviceInfo == null ||
                        (enclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QS4_Shade_t10 && (enclosure.ChildEnclosureDevices.Any(d => d.EnclosureDeviceType == EnclosureDeviceType.CircuitDistributorModule))))
                    {
                        continue;
                    }
                    // Position is converted to an int for every kept module, although only the RPM
                    // case uses it.
                    switchLegIndex = Convert.ToInt32(enclosureDevice.Position);
                    switch (enclosureDeviceInfo.EnclosureDeviceType)
                    {
                        case EnclosureDeviceType.CircuitSelector:
                            // This continue moves on to the next module of the foreach, not just
                            // out of the switch. A modular panel's circuit selector therefore
                            // produces no group at all.
                            if (enclosure.IsModularPanel)
                            {
                                //A Modular RPM in a Panel doesn't need a Switch Leg Controller assignment groups
                                continue;
                            }

                            digitalLinkIndex = 0;
                            // Only the first link node of the circuit selector link type opens a
                            // group, because the break ends the scan. The counter goes from 0 to
                            // 1, so each circuit selector's group name ends in 1, and the helper
                            // then fills that one group from all such link nodes.
                            foreach (var linkNode in enclosureDevice.ChildLinkNodes)
                            {
                                if (linkNode.LinkType == LinkType.CircuitSelectorRACLinkType)
                                {
                                    digitalLinkIndex++;
                                    // 1919 - Color the dmx output based on the link assigned to it rather than group
                                    // If the group is orange then the device colored orange inside the enclosure
                                    // Only one assignment group can be colored at one time.
                                    // If RPM then the assignent group name should start with RPM Port x     X=Digital Link number
                                    var rpmAssignmentGroup1 = new EnclosureAssignmentGroup($"{ModelInfoController.GetController().GetEnumValueDescription(EnclosureDeviceType.CircuitSelector)} {digitalLinkIndex.ToString(I18N.I18NManager.InvariantCulture)}",
                                    EnclosureDeviceType.CircuitSelector, EnclosureAssignmentGroupType.SwitchLegController);
                                    returnList.Add(rpmAssignmentGroup1);
                                    GenerateCircuitSelectorHarrierCardAssignments(enclosureDevice, rpmAssignmentGroup1);
                                    break;
                                }
                            }
                            break;

                        case EnclosureDeviceType.DigitallyControlledLampingCard:
                            // Incremented before the name is built, so card numbering starts at 1.
                            switchLegControllerIndex++;
                            //If DBI, the assignment group names start with DBI Port x: x = number of link in enclosure(excluding switch leg controllers)
                            var assignmentGroup = new EnclosureAssignmentGroup($"{ModelInfoController.GetController().GetEnumValueDescription(EnclosureDeviceType.DigitallyControlledLampingCard)} {switchLegControllerIndex.ToString(I18N.I18NManager.InvariantCulture)}",
                                EnclosureDeviceType.DigitallyControlledLampingCard, EnclosureAssignmentGroupType.Link);
                            returnList.Add(assignmentGroup);
                            // Adds one Link assignment per ESN_ECO link node of the card, each
                            // named by the address on its assigned link.
                            GenerateDBIAssignments(enclosureDevice, assignmentGroup);
                            break;
                            //Intentional fall through
                        case EnclosureDeviceType.eSN_Eco:
                        case EnclosureDeviceType.AdaptiveInterfaceCard:
                            // Universal eSN DALI modules of these two types get no group. Others
                            // get one Link group per EcoSystemLinkType node.
                            if (enclosureDevice.DeviceClassType.IsUniversalEsnDali())
                            {
                                continue;
                            }
                            GenerateAssignmentsOnBasisOfLinkType(enclosureDevice, returnList, I18N.I18NStringKey.Link, LinkType.EcoSystemLinkType);
                            break;

                        case EnclosureDeviceType.WAAC:
                            // A WAAC module gets one Link group per breaker bus link node.
                            GenerateAssignmentsOnBasisOfLinkType(enclosureDevice, returnList, I18N.I18NStringKey.Link, LinkType.BreakerBusLink);
                            break;

                        //Intentional fall throughs - General purpose dimmer enclosures
                        case EnclosureDeviceType.T_2_1P_H:
                        case EnclosureDeviceType.T_2_1P_D:
                        case EnclosureDeviceType.T_2_1P_HD:
                        case EnclosureDeviceType.T_4_1P:
                        case EnclosureDeviceType.T_8_1PS:
                        case EnclosureDeviceType.T_8_3P:
                        case EnclosureDeviceType.SP_8_P_C2:
                        case EnclosureDeviceType.RP_8_3:
                        case EnclosureDeviceType.SP_12_1P:
                        case EnclosureDeviceType.Q7800LG:
                        case EnclosureDeviceType.GP_8:
                        case EnclosureDeviceType.SWL_2A:
                        case EnclosureDeviceType.SWL_2AB:
                            // Every type listed above shares this handler. Each module gets its
                            // own group, named by its device type description, and its switch leg
                            // controllers are numbered from 1 in iteration order, so numbering
                            // restarts for each module.
                            var generalPurposeAssignmentGroup = new EnclosureAssignmentGroup(ModelInfoController.GetController().GetEnumValueDescription(enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType),
                                enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType,
                                EnclosureAssignmentGroupType.SwitchLegController);
                            returnList.Add(generalPurposeAssignmentGroup);
                            GenerateEsnZeroToTenVoltSwitchAssignments(enclosureDevice, generalPurposeAssignmentGroup);
                            break;

                        //Intentional fall throughs - Maestro Assignments
                        case EnclosureDeviceType.MRF2_CASET:
                        case EnclosureDeviceType.MRFX_CASET:
                            // The case assembly device class is grouped by its parallel device
                            // link nodes, and other modules of these two types by their ESN_ECO
                            // link nodes. Both label their groups with the Maestro link string.
                            if (enclosureDeviceInfo.DeviceClassType == DeviceClassType.MA_CaseAssembly)
                            {
                                GenerateAssignmentsOnBasisOfLinkType(enclosureDevice, returnList, I18N.I18NStringKey.MaestroLink, LinkType.MAParallelDeviceLinkType);
                            }
                            else
                            {
                                GenerateAssignmentsOnBasisOfLinkType(enclosureDevice, returnList, I18N.I18NStringKey.MaestroLink, LinkType.ESN_ECO);
                            }
                            break;

                        case EnclosureDeviceType.T_3B_SIO:
                        case EnclosureDeviceType.T_12_SHO:
                        case EnclosureDeviceType.T_16_SHO:
                        case EnclosureDeviceType.T_15_SHO:
                        case EnclosureDeviceType.T_5E_SHO:
                        case EnclosureDeviceType.T_10E_SHO:
                            // The link type to group on is taken from the module's first digital
                            // link. A module of these types must have at least one digital link,
                            // otherwise First throws InvalidOperationException.
                            GenerateAssignmentsOnBasisOfLinkType(enclosureDevice, returnList, I18N.I18NStringKey.DigitalLink, enclosureDevice.GetDigitalLinks().First().LinkInfo.LinkType);
                            break;

                        //Intentional fallthroughs, note SC-3E and higher are handled with SC-3E_1
                        case EnclosureDeviceType.SC_2E_1:
                        case EnclosureDeviceType.SC_3E_0:
                        case EnclosureDeviceType.SC_3E_1:
                            // The branch follows the module's own model enclosure type, not the
                            // panel. On T_16_SHO_Discrete the module gets one switch leg
                            // controller group named by its model number base and typed SC_3E_1
                            // for all three cases.
                            if (enclosureDevice.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.T_16_SHO_Discrete)
                            {
                                var enclosureDeviceAssignment = new EnclosureAssignmentGroup(enclosureDevice.ModelInfo.BelridorModelNumberBase, EnclosureDeviceType.SC_3E_1, EnclosureAssignmentGroupType.SwitchLegController);
                                returnList.Add(enclosureDeviceAssignment);
                                // Assignments here take each controller's own output number rather
                                // than a running count.
                                GenerateEnclosureAssignments(enclosureDevice, enclosureDeviceAssignment);
                            }
                            else
                            {
                                // Otherwise one Link group with the quantum processor link label
                                // is created per processor QS link node. These groups are added
                                // with no assignments in them.
                                foreach (LinkNode linkNode in enclosureDevice.ChildLinkNodes)
                                {
                                    if (linkNode.LinkType.IsProcessorQSLinkType())
                                    {
                                        var enclosureDeviceAssignment = new EnclosureAssignmentGroup(I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18N.I18NStringKey.QuantumProcessorLink),//QProK Processor link
                                            enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType,
                                            EnclosureAssignmentGroupType.Link);
                                        returnList.Add(enclosureDeviceAssignment);
                                    }
                                }
                            }
                            break;

                        //SwtchLegController and Group assignments are identical, can't be both at the same time.
                        case EnclosureDeviceType.CircuitDistributorModule:
                            // All circuit distributor modules share one group created on first
                            // encounter. GenerateEnclosureDeviceAssignments numbers from the
                            // group's current count, so two modules with four controllers each
                            // give channels 1 to 8.
                            if (enclosureDeviceAssignmentGroup == null)
                            {
                                enclosureDeviceAssignmentGroup = new EnclosureAssignmentGroup(ModelInfoController.GetController().GetEnumValueDescription(EnclosureDeviceType.CircuitDistributorModule),
                                    EnclosureDeviceType.CircuitDistributorModule,
                                    EnclosureAssignmentGroupType.SwitchLegController);
                                returnList.Add(enclosureDeviceAssignmentGroup);
                            }
                            GenerateEnclosureDeviceAssignments(enclosureDevice, enclosureDeviceAssignmentGroup);
                            break;

                        case EnclosureDeviceType.QS4_Shade_t10:
                            // Shades share one group the same way. This case is reached only when
                            // the panel has no circuit distributor module, because of the skip
                            // above.
                            if (qs4ShadeAssignmentGroup == null)
                            {
                                qs4ShadeAssignmentGroup = new EnclosureAssignmentGroup(ModelInfoController.GetController().GetEnumValueDescription(EnclosureDeviceType.QS4_Shade_t10),
                                    EnclosureDeviceType.QS4_Shade_t10,
                                    EnclosureAssignmentGroupType.SwitchLegController);
                                returnList.Add(qs4ShadeAssignmentGroup);
                            }
                            GenerateEnclosureDeviceAssignments(enclosureDevice, qs4ShadeAssignmentGroup);
                            break;

                        case EnclosureDeviceType.XP_PowerPanel:
                        case EnclosureDeviceType.XP_PowerPanel_CCI:
                            // Both XP power panel variants feed one group, which is labelled and
                            // typed as XP_PowerPanel even when it is first created by the CCI
                            // variant.
                            if (xppwrAssignmentGroup == null)
                            {
                                xppwrAssignmentGroup = new EnclosureAssignmentGroup(ModelInfoController.GetController().GetEnumValueDescription(EnclosureDeviceType.XP_PowerPanel),
                                    EnclosureDeviceType.XP_PowerPanel,
                                    EnclosureAssignmentGroupType.SwitchLegController);
                                returnList.Add(xppwrAssignmentGroup);
                            }
                            GenerateXPPowerPanelAssignments(enclosureDevice, xppwrAssignmentGroup);
                            break;
                        case EnclosureDeviceType.O96:
                            var o96AssignmentGroup = new EnclosureAssignmentGroup(ModelInfoController.GetController().GetEnumValueDescription(EnclosureDeviceType.O96),
                                EnclosureDeviceType.O96,
                                EnclosureAssignmentGroupType.Link);
                            returnList.Add(o96AssignmentGroup);
                            GenerateO96Assignments(enclosureDevice, o96AssignmentGroup);
                            break;

                        case EnclosureDeviceType.DigitalInputBox:
                            // Each of the fixed-output cases from here on gets a private group per
                            // module and is filled by GenerateEnclosureAssignments using the
                            // controllers' output numbers.
                            var dbiAssignmentGroup = new EnclosureAssignmentGroup(enclosureDevice.ModelInfo.BelridorModelNumberBase,
                                EnclosureDeviceType.DigitalInputBox,
                                EnclosureAssignmentGroupType.SwitchLegController);
                            returnList.Add(dbiAssignmentGroup);
                            GenerateEnclosureAssignments(enclosureDevice, dbiAssignmentGroup);
                            break;

                        case EnclosureDeviceType.AA:
                            var aaAssignmentGroup = new EnclosureAssignmentGroup(enclosureDevice.ModelInfo.BelridorModelNumberBase,
                            EnclosureDeviceType.AA,
                            EnclosureAssignmentGroupType.SwitchLegController);
                            returnList.Add(aaAssignmentGroup);
                            GenerateEnclosureAssignments(enclosureDevice, aaAssignmentGroup);
                            break;

                        case EnclosureDeviceType.ETH_llo4_t6:
                        case EnclosureDeviceType.ETH_llo4:
                            // The group's device type is read from the module info, so the two ETH
                            // variants keep their distinct types.
                            var ethLlo4AssignmentGroup = new EnclosureAssignmentGroup(enclosureDevice.ModelInfo.BelridorModelNumberBase,
                                enclosureDeviceInfo.EnclosureDeviceType,
                                EnclosureAssignmentGroupType.SwitchLegController);
                            returnList.Add(ethLlo4AssignmentGroup);
                            GenerateEnclosureAssignments(enclosureDevice, ethLlo4AssignmentGroup);
                            break;

                        case EnclosureDeviceType.Maestro_Repeater:
                            var maestroRepeaterAssignmentGroup = new EnclosureAssignmentGroup(enclosureDevice.ModelInfo.BelridorModelNumberBase,
                                EnclosureDeviceType.Maestro_Repeater,
                                EnclosureAssignmentGroupType.SwitchLegController);
                            returnList.Add(maestroRepeaterAssignmentGroup);
                            GenerateEnclosureAssignments(enclosureDevice, maestroRepeaterAssignmentGroup);
                            break;

                        case EnclosureDeviceType.DigitalSwitchBox:
                            var dswAssignmentGroup = new EnclosureAssignmentGroup(enclosureDevice.ModelInfo.BelridorModelNumberBase,
                                EnclosureDeviceType.DigitalSwitchBox,
                                EnclosureAssignmentGroupType.SwitchLegController);
                            returnList.Add(dswAssignmentGroup);
                            GenerateEnclosureAssignments(enclosureDevice, dswAssignmentGroup);
                            break;

                        case EnclosureDeviceType.DigitalRelayBox:
                            var relayBoxAssignmentGroup = new EnclosureAssignmentGroup(enclosureDevice.ModelInfo.BelridorModelNumberBase,
                                EnclosureDeviceType.DigitalRelayBox,
                                EnclosureAssignmentGroupType.SwitchLegController);
                            returnList.Add(relayBoxAssignmentGroup);
                            GenerateEnclosureAssignments(enclosureDevice, relayBoxAssignmentGroup);
                            break;

                        case EnclosureDeviceType.Rpm:
                            // RPM modules share one group. Each module passes its position as the
                            // RPM number, so assignments from different modules stay distinct even
                            // when output numbers repeat.
                            if (rpmAssignmentGroup == null)
                            {
                                rpmAssignmentGroup = new EnclosureAssignmentGroup(ModelInfoController.GetController().GetEnumValueDescription(EnclosureDeviceType.Rpm),
                                    EnclosureDeviceType.Rpm,
                                    EnclosureAssignmentGroupType.SwitchLegController);
                                returnList.Add(rpmAssignmentGroup);
                            }
                            GenerateRPMAssignments(enclosureDevice, rpmAssignmentGroup, switchLegIndex);
                            break;

                        case EnclosureDeviceType.AblDMX512:
                            // The DMX group is named from the localized Dmx512 string rather than
                            // from the enum description.
                            var dmxAssignmentGroup = new EnclosureAssignmentGroup(I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18N.I18NStringKey.Dmx512),
                                EnclosureDeviceType.AblDMX512,
                                EnclosureAssignmentGroupType.SwitchLegController);
                            returnList.Add(dmxAssignmentGroup);
                            GenerateDMXAssignments(enclosureDevice, dmxAssignmentGroup);
                            break;

                        case EnclosureDeviceType.ContactClosureOutput:
                            // Unlike the other fixed-output cases, the contact closure output
                            // group is named by its enum description instead of the model number
                            // base.
                            var ccoAssignmentGroup = new EnclosureAssignmentGroup(ModelInfoController.GetController().GetEnumValueDescription(EnclosureDeviceType.ContactClosureOutput),
                                EnclosureDeviceType.ContactClosureOutput,
                                EnclosureAssignmentGroupType.SwitchLegController);
                            returnList.Add(ccoAssignmentGroup);
                            GenerateEnclosureAssignments(enclosureDevice, ccoAssignmentGroup);
                            break;

                        case EnclosureDeviceType.ABL:
                            // An ABL module gets one Port group per ATIO bus link node.
                            GenerateAssignmentsOnBasisOfLinkType(enclosureDevice, returnList, I18N.I18NStringKey.Port, LinkType.ATIOBusLinkType);
                            break;

                        case EnclosureDeviceType.RGB8_Tri:
                            //The RGB8 Tri has two link types, set it to the common one for this set of assignments.
                            GenerateAssignmentsOnBasisOfLinkType(enclosureDevice, returnList, I18N.I18NStringKey.Port, LinkType.DMXLinkType);
                            break;
                    }
                }

                //if it is series I panel, remove extra assignment rows according to their control capacities
                if (enclosure.IsGenericPanel && returnList.Count > 0)
                {
                    // The count guard above keeps First from throwing on an empty list. Only the
                    // first group is trimmed: with a capacity of 40 and 48 assignments,
                    // RemoveRange(40, 8) keeps entries 0 to 39, and later groups are left as they
                    // are.
                    int assignmentCapacity = enclosure.PowerPanelModelSolution.MaximumLoadsSupported;
                    if (returnList.First().AssignmentList.Count > assignmentCapacity)
                    {
                        returnList.First().AssignmentList.RemoveRange(assignmentCapacity, returnList.First().AssignmentList.Count - assignmentCapacity);
                    }
                }

                // AsReadOnly wraps the list so callers cannot add or remove groups, although each
                // group's assignment list is still a mutable list.
                return returnList.AsReadOnly();
            }

            /// <summary>
            /// This method will generate assignments for circuit selector (Harrier Card)
            /// </summary>
            /// <param name="circuitSelector">RPM 490 CS (Harrier Card)</param>
            /// <param name="circuitSelectorAssignmentGroup">assignment group to which the assignments needs to be added</param>
            private static void GenerateCircuitSelectorHarrierCardAssignments(EnclosureDevice circuitSelector, EnclosureAssignmentGroup circuitSelectorAssignmentGroup)
            {
                // Output channels run on across every circuit selector link node and every
                // assigned module, starting at 1 and never restarting inside one call.
                int outputChannel = 1;
                foreach (LinkNode linkNode in circuitSelector.ChildLinkNodes)
                {
                    if (linkNode.LinkType == LinkType.CircuitSelectorRACLinkType)
                    {
                        // For each circuit selector link node, walks all link nodes assigned to
                        // the same link and keeps only those that take up an address on it.
                        foreach (var digitalLinkNode in linkNode.LinkAssignedTo.GetAssignedLinkNodes())
                        {
                            if (digitalLinkNode.LinkNodeInfo.TakesUpAddressOnLink)
                            {
                                // The explicit cast requires the addressed node's parent to be an
                                // EnclosureDevice. Each of that module's switch leg controllers
                                // becomes one channel, so two modules with 3 and 4 controllers
                                // give channels 1 to 7.
                                foreach (SwitchLegController switchLegController in ((EnclosureDevice)(digitalLinkNode.BelridorParent)).ChildSwitchLegControllers)
                                {
                                    circuitSelectorAssignmentGroup.AssignmentList.Add(new SwitchLegControllerEnclosureGroupAssignment(outputChannel, switchLegController));
                                    outputChannel++;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// This method would generate assignments for DBI.
            /// </summary>
            /// <param name="dbi">DBI which needs to be assigned</param>
            /// <param name="dbiAssignmentGroup">assignment group to which the assignments needs to be added</param>
            private static void GenerateDBIAssignments(EnclosureDevice dbi, EnclosureAssignmentGroup dbiAssignmentGroup)
            {
                // Link nodes of other types add nothing, so a card with no ESN_ECO node leaves its
                // group empty.
                foreach (LinkNode linkNode in dbi.ChildLinkNodes)
                {
                    if (linkNode.LinkType == LinkType.ESN_ECO)
                    {
                        dbiAssignmentGroup.AssignmentList.Add(new LinkEnclosureGroupAssignment(
                           LinkEnclosureGroupAssignment.LinkGroupAssignmentNameFormat.AddressOnLink, linkNode.LinkAssignedTo));
                    }
                }
            }

            /// <summary>
            /// This method will generate assignments for eSN_Eco.
            /// </summary>
            /// <param name="esnEco">eSN_Eco</param>
            /// <param name="esnEcoAssignmentGroup">assignment group to which the assignments needs to be added</param>
            private static void GenerateESNEcoSystemAssignments(EnclosureDevice esnEco, EnclosureAssignmentGroup esnEcoAssignmentGroup)
            {
                foreach (LinkNode linkNode in esnEco.ChildLinkNodes)
                {
                    if (linkNode.LinkType == LinkType.ESN_ECO)
                    {
                        esnEcoAssignmentGroup.AssignmentList.Add(new LinkEnclosureGroupAssignment(
                           LinkEnclosureGroupAssignment.LinkGroupAssignmentNameFormat.AddressOnLink, linkNode.LinkAssignedTo));
                    }
                }
            }

            /// <summary>
            /// Generate Assignment group for a device that is treat by the model as switch leg controller
            /// </summary>
            private static void GenerateEnclosureDeviceAssignments(EnclosureDevice enclosureDevice, EnclosureAssignmentGroup enclosureAssignmentGroup)
            {
                // Numbering uses the group's current count plus one. When the group is shared, the
                // next module continues where the previous one stopped instead of restarting at 1.
                foreach (SwitchLegController switchLegController in enclosureDevice.ChildSwitchLegControllers)
                {
                    enclosureAssignmentGroup.AssignmentList.Add(new SwitchLegControllerEnclosureGroupAssignment(enclosureAssignmentGroup.AssignmentList.Count + 1, switchLegController));
                }
            }

            /// <summary>
            /// Generate Assignment group for XP Power Panel and XP Power Panel CCI
            /// </summary>
            /// <param name="xpPowerPanel">XP Power Panel</param>
            /// <param name="xpPowerPanelAssignmentGroup">XP Power Panel Assignment Group</param>
            private static void GenerateXPPowerPanelAssignments(EnclosureDevice xpPowerPanel, EnclosureAssignmentGroup xpPowerPanelAssignmentGroup)
            {
                // Uses the same count-based numbering on the shared XP group. A first panel with
                // 24 controllers fills 1 to 24, and a second continues at 25.
                foreach (SwitchLegController switchLegController in xpPowerPanel.ChildSwitchLegControllers)
                {
                    xpPowerPanelAssignmentGroup.AssignmentList.Add(new SwitchLegControllerEnclosureGroupAssignment(xpPowerPanelAssignmentGroup.AssignmentList.Count + 1, switchLegController));
                }
            }

            /// <summary>
            /// Generate Assignment group for esn_GP_SW-FILT_t6
            /// </summary>
            /// <param name="esnZeroToTenSwitch">ESN-ZeroToTenVoltSwitch</param>
            /// <param name="esnZeroToTenSwitchAssignmentGroup">esnZeroToTenSwitch Assignment Group</param>
            private static void GenerateEsnZeroToTenVoltSwitchAssignments(EnclosureDevice esnZeroToTenSwitch, EnclosureAssignmentGroup esnZeroToTenSwitchAssignmentGroup)
            {
                // The general purpose group is new for each module, so count-based numbering runs
                // from 1 to the module's controller count.
                foreach (SwitchLegController switchLegController in esnZeroToTenSwitch.ChildSwitchLegControllers)
                {
                    esnZeroToTenSwitchAssignmentGroup.AssignmentList.Add(new SwitchLegControllerEnclosureGroupAssignment(esnZeroToTenSwitchAssignmentGroup.AssignmentList.Count + 1, switchLegController));
                }
            }

            /// <summary>
            /// Generate Assignment group for DMX-SHO
            /// </summary>
            /// <param name="dmxDevice">DMX</param>
            /// <param name="dmxAssignmentGroup">DMXAssignmentGroup</param>
            private static void GenerateDMXAssignments(EnclosureDevice dmxDevice, EnclosureAssignmentGroup dmxAssignmentGroup)
            {
                // The DMX group is also per module, and numbering follows the order of
                // ChildSwitchLegControllers rather than output numbers.
                foreach (SwitchLegController switchLegController in dmxDevice.ChildSwitchLegControllers)
                {
                    dmxAssignmentGroup.AssignmentList.Add(new SwitchLegControllerEnclosureGroupAssignment(dmxAssignmentGroup.AssignmentList.Count + 1, switchLegController));
                }
            }

            /// <summary>
            /// Generate Assignment group for O96
            /// </summary>
            /// <param name="omx96">O96</param>
            /// <param name="omx96AssignmentGroup">O96 Assignment Group</param>
            private static void GenerateO96Assignments(EnclosureDevice omx96EnclosureDevice, EnclosureAssignmentGroup omx96AssignmentGroup)
            {
            }

            /// <summary>
            /// Generate Assignment group for DBI, eSN_Ecosystem, XP_Power_Panel, SC-2,
            ///  SC-2-black, SC-2-brown, SC-2-ivory, SC-2-titanium, SC-2-white,
            /// SC-2-custom, SC-2-custom-black, SC-2-custom-brown/// <param name="enclosureDevice">Enclosure Device</param>
            /// <param name="assignmentGroup">Assignment Group</param>
            private static void GenerateEnclosureAssignments(EnclosureDevice enclosureDevice, EnclosureAssignmentGroup assignmentGroup)
            {
                // Output numbers are used as the controller gives them, cast to int, so any gaps
                // or repeats in them pass straight into the assignments.
                foreach (SwitchLegController switchLegController in enclosureDevice.ChildSwitchLegControllers)
                {
                    assignmentGroup.AssignmentList.Add(new SwitchLegControllerEnclosureGroupAssignment((int)switchLegController.OutputNumber, switchLegController));
                }
            }

            /// <summary>
            /// Generate assignments for RPM
            /// </summary>
            /// <param name="rpm">RPM</param>
            /// <param name="rpmAssignmentGroup">RPM Assignment Group</param>
            /// <param name="rpmNumber">RPM Number</param>
            private static void GenerateRPMAssignments(EnclosureDevice rpm, EnclosureAssignmentGroup rpmAssignmentGroup, int rpmNumber)
            {
                // The parent is read as an Enclosure so that its panel kind and load capacity can
                // decide which controllers are taken.
                Enclosure rpmEnclosure = rpm.BelridorParent as Enclosure;
                IEnumerable<SwitchLegController> switchLegControllerCollection = rpm.ChildSwitchLegControllers; //get default one
                // When the parent is an XP panel supporting 42 loads and the shared RPM group
                // already holds 40 assignments, only this module's first two controllers are
                // taken, ending the group at 40 + 2 = 42. In every other case all controllers are
                // added.
                if (rpmEnclosure.IsXPPanel && rpmEnclosure.PowerPanelModelSolution.MaximumLoadsSupported == 42 && rpmAssignmentGroup.AssignmentList.Count == 40)
                {
                    /* in case of XPPP with 42 loads (12DO-30R-1A-MM), consider only first two loads */
                    switchLegControllerCollection = rpm.ChildSwitchLegControllers.Take(2);
                }

                foreach (SwitchLegController switchLegController in switchLegControllerCollection)
                {
                    // Each assignment carries the RPM number, which is the module's position,
                    // together with the controller's output number.
                    rpmAssignmentGroup.AssignmentList.Add(new SwitchLegControllerEnclosureGroupAssignment(rpmNumber, (int)switchLegController.OutputNumber, switchLegController));
                }
            }

            /// <summary>
            /// This method should generate the assignments based on the link type.
            /// </summary>
            /// <param name="enclosureDevice">Enclsoure Device</param>
            /// <param name="assignmentGroupList">Assignment group list</param>
            /// <param name="displayNameStringKey">Display Name String Key</param>
            /// <param name="linkType">Link Type</param>
            private static void GenerateAssignmentsOnBasisOfLinkType(EnclosureDevice enclosureDevice, List<EnclosureAssignmentGroup> assignmentGroupList,
                 I18N.I18NStringKey displayNameStringKey, LinkType linkType)
            {
                // The counter is local, so numbering restarts at 1 for each module. Two modules
                // with one matching node each both produce a group ending in 1.
                int digitalLinkIndex = 0;
                foreach (LinkNode linkNode in enclosureDevice.ChildLinkNodes)
                {
                    // Each node of the requested type yields its own Link group holding exactly
                    // one assignment, for the link assigned to that node. Three matching nodes
                    // give groups numbered 1, 2 and 3, and a module with no matching node adds no
                    // group.
                    if (linkNode.LinkType == linkType)
                    {
                        digitalLinkIndex++;
                        var assignmentGroup = new EnclosureAssignmentGroup($"{I18N.BelridorI18NReader.GetReader().GetInstance().GetString(displayNameStringKey)} {digitalLinkIndex.ToString(I18N.I18NManager.InvariantCulture)}",
                        enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType, EnclosureAssignmentGroupType.Link);

                        assignmentGroupList.Add(assignmentGroup);

                        assignmentGroup.AssignmentList.Add(new LinkEnclosureGroupAssignment(
                           LinkEnclosureGroupAssignment.LinkGroupAssignmentNameFormat.AddressOnLink, linkNode.LinkAssignedTo));
                    }
                }
            }

            #endregion Public Methods
        }
        #endregion Private Classes
    }
}
