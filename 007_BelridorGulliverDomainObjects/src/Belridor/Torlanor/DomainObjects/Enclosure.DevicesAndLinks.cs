/*
 * Keeps an enclosure's devices and links consistent with its model and template. It puts each RPM
 * device's first link node on an owner link of the panel's circuit selector or legacy panel
 * interface, and adds or removes optional harnesses and options. It links a device template and
 * keeps the template's per-floor user counts in step, and it updates the QS panel solution through
 * a command. It also merges the connections of the child enclosure devices, and it can rebuild a
 * link in another link type so that it fits a connectable object.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Enclosure : ProjectDomainObjectBase, IFinishedGood, IDeviceTemplateUser
    {
        /// <summary>
        /// Sets an RPM's address to its Position, e.g. Position 3 gives address 3. First() throws
        /// unless a circuit selector with a link-owner node exists, so callers need one in the
        /// enclosure.
        /// </summary>
        private void AssignRpmOnCircuitSelector(List<EnclosureDevice> rpms)
        {
            // Get first Enclosure Devices (CST)
            LinkNode ownerLinkNode = GetEnclosureDevices().First(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CircuitSelector).ChildLinkNodes.First(linkNode => linkNode.LinkNodeInfo.IsLinkOwner);
            // The owner node is switched to Qwikport before any RPM is assigned, so every RPM
            // lands on a link of that type.
            if (ownerLinkNode.LinkType != LinkType.Qwikport)
            {
                ownerLinkNode.LinkType = LinkType.Qwikport;
            }

            // Assign RPMs to the link node
            rpms.ForEach(rpm =>
            {
                LinkNode linkNode = rpm.ChildLinkNodes[0];
                // An unassigned node is simply assigned. An assigned node is moved only if its
                // address differs from Position; the link it sits on is not compared.
                if (linkNode.LinkAssignedTo == null)
                {
                    //Get first Link Node (CST)
                    ownerLinkNode.LinkAssignedTo.AssignLinkNode(linkNode, rpm.Position);
                }
                else if (linkNode.AddressOnLink != rpm.Position)
                {
                    // The node is unassigned from its current link before it is reassigned, so it
                    // never sits on two links at once.
                    linkNode.LinkAssignedTo?.UnassignLinkNode(linkNode);
                    //Get first Link Node (CST)
                    ownerLinkNode.LinkAssignedTo.AssignLinkNode(linkNode, rpm.Position);
                }
            });
        }

        /// <summary>
        /// Spreads RPMs, in Position order, over the link-owner nodes of the first legacy panel
        /// interface device. Up to six go on each link, and addresses are offset by the count of
        /// RPMs on earlier links.
        /// </summary>
        private void AssignRpmOnLegacyPanelInterface(List<EnclosureDevice> rpms)
        {
            // Counts down the free places on the current link. When it reaches zero, the next
            // owner link is taken.
            int maxNoOfRPMOnQPLink = 6;
            // Get first Enclosure Devices (PIK)
            IEnumerable<LinkNode> listOfLinks = GetEnclosureDevices().First(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.LegacyPanelInterface).ChildLinkNodes.Where(linkNode => linkNode.LinkNodeInfo.IsLinkOwner);
            // An enumerator is used so that the loop can step to the next owner link part-way
            // through; the first MoveNext puts it on the first owner link.
            System.Collections.Generic.IEnumerator<LinkNode> listOfRPMEnumerator = listOfLinks.GetEnumerator();
            listOfRPMEnumerator.MoveNext();
            LinkNode linkOfLegacyPanelInterface = listOfRPMEnumerator.Current;
            int maxrpmInCurrentLink = 0;
            rpms.OrderBy(rpm => rpm.Position).ForEach(rpm =>
            {
                LinkNode linkNode = rpm.ChildLinkNodes[0];
                // Example: positions 1 to 6 get addresses 1 to 6 on the first link. For position 7
                // the counter is zero, so the enumerator advances, the offset becomes 6, and the
                // RPM gets address 1 on the second link.
                if (maxNoOfRPMOnQPLink == 0)
                {
                    listOfRPMEnumerator.MoveNext();
                    linkOfLegacyPanelInterface = listOfRPMEnumerator.Current;
                    maxrpmInCurrentLink += 6;
                    maxNoOfRPMOnQPLink = 6;
                }
                // The address on the current link is Position minus the offset of earlier links.
                var linkOfCurrentRPM = rpm.Position - maxrpmInCurrentLink;
                if (linkNode.LinkAssignedTo == null)
                {
                    linkOfLegacyPanelInterface.LinkAssignedTo.AssignLinkNode(linkNode, (uint)linkOfCurrentRPM);
                }
                else if (!(linkNode.AddressOnLink == linkOfCurrentRPM && linkNode.LinkAssignedTo == linkOfLegacyPanelInterface.LinkAssignedTo))
                {
                    linkNode.LinkAssignedTo?.UnassignLinkNode(linkNode);
                    linkOfLegacyPanelInterface.LinkAssignedTo.AssignLinkNode(linkNode, (uint)linkOfCurrentRPM);
                }
                // Decremented after every RPM, whether or not it was moved, so the count follows
                // Position order.
                maxNoOfRPMOnQPLink--;
            });
        }

        /// <summary>
        /// Reduces many supply voltages to a few canonical value strings: 120 V types, including
        /// 208 V and 220 V 50 Hz, give the 120 VAC 60 Hz string, and 230/240 V types give 230 VAC
        /// 50 Hz. The two 100 V types keep their own strings, and any other value gives an empty
        /// string.
        /// </summary>
        private static string GetVoltageString(VoltageTypes inputVoltage)
        {
            var voltageString = string.Empty;

            switch (inputVoltage)
            {
                case VoltageTypes.V120VAC:
                case VoltageTypes.V120VAC_60Hz:
                case VoltageTypes.V220VAC_50Hz:
                case VoltageTypes.V120V_60Hz:
                case VoltageTypes.V208V_60Hz:
                    voltageString = BelridorEnum.GetValueString(VoltageTypes.V120VAC_60Hz);
                    break;
                case VoltageTypes.V230VAC:
                case VoltageTypes.V50V_60Hz:
                case VoltageTypes.V240V_60Hz:
                case VoltageTypes.V230VAC_50Hz:
                    voltageString = BelridorEnum.GetValueString(VoltageTypes.V230VAC_50Hz);
                    break;
                case VoltageTypes.V100V_60Hz:
                    voltageString = BelridorEnum.GetValueString(VoltageTypes.V100V_60Hz);
                    break;
                case VoltageTypes.V100V_50Hz:
                    voltageString = BelridorEnum.GetValueString(VoltageTypes.V100V_50Hz);
                    break;

                default:
                    voltageString = string.Empty;
                    break;
            }
            return voltageString;
        }

        /// <summary>
        /// Acts only on AthenaQuantumPanel enclosures; any other enclosure type, or a missing
        /// EnclosureInfo, leaves the devices unchanged.
        /// </summary>
        private void AddDeleteWireHarnessToModules(bool addModuleHarnessDevice, AvailableOptionalModelType availableOptionalModelType)
        {
            if(ModelInfo.EnclosureInfo != null )
            {
                if (ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.AthenaQuantumPanel)
                {
                    if (addModuleHarnessDevice)
                    {
                        // Adding goes to every child device that supports the option type, with
                        // that device's own option model info.
                        foreach (EnclosureDevice enclosureDevice in GetDevicesWhichSupportWireHarness(availableOptionalModelType))
                        {
                            enclosureDevice.AddNewAvailableOption(enclosureDevice.GetAvailableOptionModelInfo(availableOptionalModelType));
                        }
                    }
                    else
                    {
                        //Delete Module harness from all devices in Enclosure
                        foreach (EnclosureDevice deviceWithHarness in ChildEnclosureDevices.Where(enclosureDevice => enclosureDevice.ContainWireHarness(availableOptionalModelType)))
                        {
                            deviceWithHarness.ChildAvailableOptions.FirstOrDefault(availableOption => ((ModelInfoObjectBase)availableOption.AvailableOptionalModelInfo).Id == deviceWithHarness.ModelInfo.GetAvailableOptionModelInfoId(availableOptionalModelType)).Delete();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Filters child enclosure devices by whether they support the given option type; the
        /// sequence is lazy and is evaluated again on each enumeration.
        /// </summary>
        public IEnumerable<EnclosureDevice> GetDevicesWhichSupportWireHarness(AvailableOptionalModelType availableOptionalModelType)
        {
            return ChildEnclosureDevices.Where(enclosureDevice => enclosureDevice.DoesSupportAvailableOption(availableOptionalModelType));
        }

        /// <summary>
        /// Adds or removes an option on the enclosure itself rather than on its devices.
        /// </summary>
        private void AddDeleteAvailableOption(bool addAvailableOption, AvailableOptionalModelType availableOptionalModelType)
        {

            if (addAvailableOption)
            {
                IModelInfoController controller = ModelInfoController.GetController();
                // .Value throws if the enclosure's model has no option id for this type, so adding
                // requires the model to define one.
                uint modelInfoId = ModelInfo.GetAvailableOptionModelInfoId(availableOptionalModelType).Value;
                AddNewAvailableOption(controller.GetModelInfo(modelInfoId));
            }
            else
            {
                // Matches the existing option by comparing its model info Id with the id the model
                // gives for this option type.
                var availableOption = ChildAvailableOptions.First(availableOption => ((ModelInfoObjectBase)availableOption.AvailableOptionalModelInfo).Id == ModelInfo.GetAvailableOptionModelInfoId(availableOptionalModelType));
                if (availableOption != null)
                {
                    availableOption.Delete();
                }
            }
        }

        /// <summary>
        /// Gives the association framework the getter, the setter, the unassign method and the
        /// loader. The unassign delegate is chosen now: the framework's null delegate if no
        /// template is linked yet, otherwise the current template's method.
        /// </summary>
        public void SetAssociationCallback(AssociationCallbackMethods<IDeviceTemplateUser, DeviceTemplateReadOnly> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(GetAssociatedTemplate,
                                                SetAssociatedTemplate,
                                                AssociatedTemplate == null ? callbackMethods.NullUnassignDelegate : AssociatedTemplate.UnassignTemplateUser,
                                                LoadAssociatedTemplate);
        }

        #region Poe switch mehtods

        /// <summary>
        /// PoE switches come from the enclosure's own model info and from the held model info of
        /// each contained model, so switches in sub-assemblies are created as well.
        /// </summary>
        private void CreateChildPoESwitches()
        {
            CreateChildPoESwitchesFromModelInfo(modelInfo);
            foreach (ContainedModelInfo containedmodelInfo in modelInfo.ContainedModelInfoList)
            {
                CreateChildPoESwitchesFromModelInfo(containedmodelInfo.HeldModelInfo);
            }
        }

        /// <summary>
        /// Null model info, or model info without PoE switch data, adds nothing.
        /// </summary>
        private void CreateChildPoESwitchesFromModelInfo(ModelInfo modelInfo)
        {
            if (modelInfo != null && modelInfo.PoESwitchInfo != null)
            {
                ChildPoESwitches.AddNewPoESwitch(modelInfo.PoESwitchInfo);
            }
        }

        #endregion

        #region Associate with Template Methods

        /// <summary>
        /// Does nothing if the template is unchanged, so repeated calls neither mark the object
        /// dirty nor change the floor counts again.
        /// </summary>
        private void SetAssociatedTemplate(DeviceTemplateReadOnly newDeviceTemplateReadOnly)
        {
            if (AssociatedTemplate != newDeviceTemplateReadOnly)
            {
                DeviceTemplateReadOnly oldTemplate = AssociatedTemplate;
                // Read before the assignment below: only an enclosure that had no template gets
                // its contained models and switch-leg controllers recalculated.
                bool isNew = AssociatedTemplate == null;
                AssociatedTemplate = newDeviceTemplateReadOnly;

                // Recalculation also requires the new template to have a power panel solution;
                // clearing the template never triggers it.
                if (newDeviceTemplateReadOnly?.GetProperty<PowerPanelModelSolution>(Parameter.PowerPanelModelSolution) != null && isNew)   
                {
                    RecalculateContainedModelAndSwitchLegControllers();
                }

                RaisePropertyChangeAndMarkDirty(nameof(AssociatedTemplate));

                // Per-floor user counts are moved only when the enclosure has a default parent
                // floor: the old template loses one and the new template gains one on that floor's
                // Id.
                GraphicalSheet defaultParentFloor = DefaultParentFloor;
                if (defaultParentFloor != null)
                {
                    oldTemplate?.TemplateUsersCountOnFloors.Decrement(defaultParentFloor.Id);
                    if(newDeviceTemplateReadOnly != null)
                    {
                        AssociatedTemplate.TemplateUsersCountOnFloors.Increment(defaultParentFloor.Id);
                    }
                    
                }
            }
        }

        /// <summary>
        /// Loading sets the template without raising a change, marking dirty, recalculating or
        /// touching floor counts. It suits restoring state that is already counted.
        /// </summary>
        private void LoadAssociatedTemplate(DeviceTemplateReadOnly newAssociatedTemplate)
        {
            if (AssociatedTemplate != newAssociatedTemplate)
            {
                AssociatedTemplate = newAssociatedTemplate;
            }
        }

        GraphicalSheet ITemplateUser.ParentFloorPlan { get { return DefaultParentFloor; } }

        #endregion

        #region QSPanel Methods
        /// <summary>
        /// Recalculates only for a new enclosure whose template has a QS panel solution; existing
        /// enclosures keep their components.
        /// </summary>
        internal void RecalculateContainedComponentsinQSPanel(DeviceTemplateReadOnly template)
        {
            QSPanelSolution qsPanelSolution = template?.GetProperty<QSPanelSolution>(Parameter.QSPanelSolution);
            if (qsPanelSolution != null && IsNew)
            {
                // Dominion panels are rebuilt from the template's custom control data, and all
                // other panels from its model number.
                if (ModelInfo.EnclosureInfo?.EnclosureType == EnclosureType.DominionQuantumPanel)
                {
                    RecalculateContainedComponentsInQSPanelDomestic(qsPanelSolution, template.GetProperty<List<uint>>(Parameter.CustomControlData));
                }
                else
                {
                    RecalculateContainedComponentsInQSPanel(qsPanelSolution, template.GetProperty<string>(Parameter.ModelNumber));
                }
            }
        }

        /// <summary>
        /// Runs the change as a command. A PreValidationException goes to onError if one is given;
        /// otherwise it is rethrown with its original stack.
        /// </summary>
        public void UpdateQSPanelSolution(QSPanelPropertyChangeArguments propertyChangedArguments, Action<PreValidationException> onError = null)
        {
            try
            {
                UpdateQSPanelSolutionCommand command = new UpdateQSPanelSolutionCommand(this, propertyChangedArguments);
                command.Execute();
            }
            catch (PreValidationException validationException)
            {
                if (onError != null)
                {
                    onError(validationException);
                }
                else
                {
                    throw;
                }
            }
        }

        internal void UpdateQSPanelSolutionInternal(QSPanelPropertyChangeArguments propertyChangedArguments)
        {
            // The whole solution is recalculated from the enclosure and the changed property
            // before the panel type side effects below.
            QSPanelSolution = QSPanelSolutionCalculator.Instance.GetQSPanelSolutionWithNewProperties(this, propertyChangedArguments);

            // Only a panel type change adds or removes devices; other property changes just
            // replace the solution.
            if (propertyChangedArguments.ChangedProperty == QSPanelProperty.PanelType)
            {
                if ((AthenaDinPanelType)propertyChangedArguments.NewValueForChangedProperty == AthenaDinPanelType.Control)
                {
                    AddDefaultWireLandingBoardComponenet();
                }
                else
                {
                    // Switching away from a wire landing board deletes every device whose model is
                    // counted as a control module in a QS panel. ToList copies them first, so
                    // deleting does not change the collection being looped over.
                    ObservableEnclosureDevices.Where(ed => ed.ModelInfo.IsIncludedAsControlModuleInQSPanel()).ToList().ForEach(ed => ed.Delete());
                }

            }
        }

        /// <summary>
        /// Adds the first wire landing board offered by the current solution, but only if none is
        /// present, so calling it again does not create duplicates.
        /// </summary>
        private void AddDefaultWireLandingBoardComponenet()
        {
            ModelInfo qsInput = QSPanelSolution.AvailableComponents.FirstOrDefault(mInfo => mInfo.IsWireLandingBoard());

            if (qsInput != null)
            {
                if (!ObservableEnclosureDevices.Any(ed => ed.ModelInfo.IsWireLandingBoard()))
                {
                    AddNewComponentInternal(qsInput);
                }
            }
        }

        #endregion


        /// <summary>
        /// Checked only when the model has enclosure device info or its enclosure type is a device
        /// container; otherwise the result is false.
        /// </summary>
        public bool HasNonSmartESN
        {
            get
            {
                if (ModelInfo.EnclosureDeviceInfo != null || ModelInfo.EnclosureInfo.EnclosureType.IsDeviceContainer())
                {
                    return GetEnclosureDevices().Any(ed => ed.EnclosureDeviceType.IsNonSmartESN());
                }
                return false;
            }
        }

        /// <summary>
        /// The template user's Delete runs the enclosure's own Delete.
        /// </summary>
        void ITemplateUser.Delete()
        {
            Delete();
        }

        #region Links

        /// <summary>
        /// Merges the links of all child devices. Distinct removes a link reached through more than
        /// one device.
        /// </summary>
        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            return ChildEnclosureDevices.SelectMany(enclosureDevice => enclosureDevice.GetLinksAssignedTo()).Distinct();
        }

        /// <summary>
        /// Stores the delegate that the auto-associated controller will use for deletion.
        /// </summary>
        void IAutoAssociatedController.RegisterDeleteDelegate(DeleteDelegate deleteMethod)
        {
            deleteDelegate = deleteMethod;
        }

        #endregion

        /// <summary>
        /// True only if the enclosure has devices and all of them are always emergency. The Any
        /// check is needed because All on an empty set returns true.
        /// </summary>
        public bool IsAlwaysEmergency()
        {
            bool isAlwaysEmergency = false;
            if (ChildEnclosureDevices.Any())
            {
                isAlwaysEmergency = ChildEnclosureDevices.All(device => device.IsAlwaysEmergency());
            }
            return isAlwaysEmergency;
        }

        public bool IsLimelightCellularGateway()
        {
            return ObservableEnclosureDevices.Any(device => device.EnclosureDeviceType == EnclosureDeviceType.LimelightCellularGateway);
        }

        /// <summary>
        /// Non-Athena panels give false. If no child device offers a model for this harness type,
        /// the result is true; otherwise the first device that offers one decides.
        /// </summary>
        private bool HasWireHarness(AvailableOptionalModelType availableOptionalModelType)
        {
            bool containsWireHarness = false;
            if (ModelInfo.EnclosureInfo != null && ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.AthenaQuantumPanel)
            {
                EnclosureDevice enclosureDevice = ChildEnclosureDevices.FirstOrDefault(device => device.GetAvailableOptionModelInfo(availableOptionalModelType) != null);
                if (enclosureDevice != null)
                {
                    containsWireHarness = enclosureDevice.ContainWireHarness(availableOptionalModelType);
                }
                else
                {
                    containsWireHarness = true;
                }
            }
            return containsWireHarness;
        }

        #region IConnectionOwner Methods
        public ConnectionResult GetConnections(ConnectionType connectionType)
        {
            return GetConnectionsInternal(connectionType, false);
        }

        public ConnectionResult GetAllConnections(ConnectionType connectionType)
        {
            return GetConnectionsInternal(connectionType, true);
        }

        /// <summary>
        /// The connection provider is chosen from the type and this enclosure. With no provider, an
        /// empty result with IncompatibleConnection is returned instead of null.
        /// </summary>
        private ConnectionResult GetConnectionsInternal(ConnectionType connectionType, bool getAll)
        {

            IConnectionProvider provider = ConnectionProviderFactory.Instance.GetConnectionProvider(connectionType, this);
            if (provider != null)
            {
                if (getAll)
                {
                    return provider.GetAllConnections(this, connectionType);
                }
                else
                {
                    return provider.GetConnections(this, connectionType);
                }
            }
            else
            {
                return new ConnectionResult(new List<IConnection>(), ConnectionErrorCode.IncompatibleConnection);
            }
        }

        internal ConnectionResult GetConnectionForChildDevice(ConnectionType connectionType)
        {
            return GetConnectionForChildDeviceInternal(ed => ed.GetConnections(connectionType));
        }

        internal ConnectionResult GetAllConnectionForChildDevice(ConnectionType connectionType)
        {
            return GetConnectionForChildDeviceInternal(ed => ed.GetAllConnections(connectionType));
        }

        /// <summary>
        /// Joins the connections of all child devices through the given delegate. With no children,
        /// the result is empty with IncompatibleConnection.
        /// </summary>
        private ConnectionResult GetConnectionForChildDeviceInternal(Func<EnclosureDevice, ConnectionResult> getConnectionDelegate)
        {
            var result = new List<IConnection>();
            ConnectionErrorCode connectionErrorCode = ConnectionErrorCode.Unknown;
            if (ChildEnclosureDevices.Count > 0)
            {
                foreach (var ed in ChildEnclosureDevices)
                {
                    ConnectionResult result1 = getConnectionDelegate(ed);
                    result.AddRange(result1.Connections);
                    // Keeps the lowest error code returned, with Unknown meaning none yet;
                    // example: child codes with values 3 and 1 give 1.
                    if (connectionErrorCode == ConnectionErrorCode.Unknown || connectionErrorCode > result1.ConnectionErrorCode)
                    {
                        connectionErrorCode = result1.ConnectionErrorCode;
                    }
                }
                return new ConnectionResult(result, connectionErrorCode);
            }
            else
            {
                return new ConnectionResult(result, ConnectionErrorCode.IncompatibleConnection);
            }
        }

        public IEnumerable<IConnectable> GetProcessorConnectedObjects()
        {
            return ChildEnclosureDevices.SelectMany(ed => ed.GetProcessorConnectedObjects());
        }

        /// <summary>
        /// Unlike the processor variant, this one also includes objects connected to the
        /// enclosure's PoE switches.
        /// </summary>
        public IEnumerable<IConnectable> GetConnectedObjects()
        {
            var returnList = ChildEnclosureDevices.SelectMany(ed => ed.GetConnectedObjects()).ToList();
            returnList.AddRange(ChildPoESwitches.SelectMany(poeSwitch => poeSwitch.GetConnectedObjects()));
            return returnList;
        }

        public GraphicalDomainObjectBase GetAssignedGraphicalObject()
        {
            return DefaultAssignedGraphicalObject;
        }
        #endregion

        /// <summary>
        /// Returns the connection unchanged when it already carries one of the connectable's link
        /// connection types. Otherwise each candidate link type is tried, and the first successful
        /// conversion ends the loop.
        /// </summary>
        public IConnection ConvertToCompatibleConnection(IConnection connection, IConnectable connectable)
        {
            List<LinkConnection> linkConnections = connectable.ConnectionTypes.OfType<LinkConnection>().ToList();
            if (!linkConnections.Any(conn => connection.ConnectionTypes.Contains(conn)))
            {
                foreach (LinkConnection linkConnection in linkConnections)
                {
                    LinkType otherLinkType = linkConnection.LinkType;
                    Link connectionLink = connection as Link;

                    // Only Link connections are converted; any other connection comes back as it
                    // was.
                    if (connectionLink != null)
                    {
                        if (connectionLink.LinkInfo.LinkType != otherLinkType)
                        {
                            // A link with only a processor on it can be moved to a HomeWorks
                            // Athena processor link type by changing its owner node's type in
                            // place, if that node supports the type.
                            if (connectionLink.DevicesOnLink.Any(d => d.IsProcessor) && otherLinkType.IsHomeWorksAthenaProcessorLink() && connectionLink.DevicesOnLink.Count == 1)
                            {
                                LinkNode ownerLinkNode = connectionLink.GetOwnerLinkNode();
                                if (ownerLinkNode != null && ownerLinkNode.IsCompatibleWithLinkType(otherLinkType))
                                {
                                    ownerLinkNode.LinkType = otherLinkType;
                                    connection = ownerLinkNode.LinkAssignedTo;
                                    break;
                                }
                            }
                        }

                        // Checked again because the in-place change above may have failed and left
                        // the type unchanged.
                        if (connectionLink.LinkInfo.LinkType != otherLinkType)
                        {
                            // Links without a processor, moving to a non-processor link type, are
                            // rebuilt as a new link of the target type.
                            if (!connectionLink.DevicesOnLink.Any(d => d.IsProcessor) && !otherLinkType.IsHomeWorksAthenaProcessorLink())
                            {
                                Link link = null;
                                try
                                {
                                    // The area is taken from the first device on the link, so the
                                    // link must have at least one device.
                                    Area area = (Area)connectionLink.DevicesOnLink[0].GetAncestorObject(ObjectType.Area);
                                    // Autosave is held off while the new link is created and
                                    // filled and the old one deleted.
                                    using (AutoSaveManager.Instance.DisableBlock())
                                    {
                                        // Pass selected link type in NewType
                                        link = Project.Fetch().GetDomains().First().AddNewLink(ModelInfoController.GetController().GetLinkInfo(otherLinkType));
                                        // If it is Area Link and link is not assigned to area then assign
                                        if (otherLinkType == LinkType.AreaLink && ((Link)link).AssociatedArea != area)
                                        {
                                            // A new area link is assigned to the devices' area if
                                            // it is not already that area's link.
                                            area.AssignLink(link);
                                        }
                                        // Assignments move to the new link before the old link is
                                        // deleted, so no device is left unassigned.
                                        link.MoveAssignmentsOnLink(connectionLink);
                                        connectionLink.Delete();
                                    }
                                    connection = link;
                                    break;
                                }
                                catch (PreValidationException)
                                {
                                    // On a validation failure the half-built new link is deleted
                                    // before the exception is rethrown; the old link may already
                                    // be gone.
                                    if (link != null)
                                    {
                                        link.Delete();
                                    }
                                    throw;
                                }
                            }
                        }
                    }
                }
            }
            return connection;
        }

        /// <summary>
        /// Does nothing if the enclosure has no assigned graphical object.
        /// </summary>
        public void RefreshGraphicalData()
        {
            var graphicalDomainObject = GetAssignedGraphicalObject();
            if (graphicalDomainObject != null)
            {
                graphicalDomainObject.UpdateGraphicalData(true);
            }
        }

        public void AssignTemplateBasedOnPowerPanelSolution()
        {
            var templateUser = this as IDeviceTemplateUser;
            // Assigns a template only when the product type supports device templates and the
            // model can render on the canvas; the template is looked up from the power panel
            // solution.
            if (TorlanorConfiguration.Instance.ProductType.IsDeviceTemplateSupported() && ModelInfo != null && ModelInfo.CanRenderOnCanvas())
            {
                DeviceTemplateFactory.Instance.GetTemplateBasedOnPowerPanelSolution(PowerPanelModelSolution).AssignTemplateUser(templateUser);
            }
        }
    }
}
