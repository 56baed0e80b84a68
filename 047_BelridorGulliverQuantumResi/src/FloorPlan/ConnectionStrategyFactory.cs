/*
 * Decides how a wire drawn between two floor-plan devices gets turned into a model connection.
 * There are two independent entry points. GetConnectionCreator looks at the source and destination
 * shapes and picks a creator: merge links, new link, T-tap, multiple connection, power-supply or
 * direct. GetDirectConnectionStrategy maps a connection type, plus the owner and connectable owner
 * on each end, to a strategy object. The private helpers are predicates used by
 * GetConnectionCreator, apart from IsAllConnectablesCanGoOnConnectionType, which belongs to the
 * strategy lookup. The only shared state read is the selected connection in the ConnectionData
 * singleton.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// The constructor is private, so code outside the class cannot create instances with new;
    /// callers reach the factory through its Singleton base. The factory keeps no fields of its
    /// own, and every call returns a freshly created creator or strategy.
    /// </summary>
    public class ConnectionStrategyFactory : Singleton<ConnectionStrategyFactory>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionStrategyFactory"/> class.
        /// </summary>
        ConnectionStrategyFactory() { }

        /// <summary>
        /// Method to get the direct connection strategy based on the connection type
        /// </summary>
        /// <param name="connectionType">Type of the connection.</param>
        /// <param name="connectionOwner">The connection owner used to determin if we are connecting
        /// an output to a oblania node or oblania load controller.  In this case we want to always use
        /// our WCS based assignment logic to determine the proper type of link to create between the
        /// 2.</param>
        /// <param name="connectableOwner">The connectable owner is used to determine if we are connecting
        /// to a SwitchLegFixtureAssignment.  In Quantum, when we are connecting to a switch leg we only want
        /// to connection to a zone control UI or switch leg controller</param>
        /// <returns></returns>
        public DirectConnectionStrategyBase GetDirectConnectionStrategy(ConnectionType connectionType, IConnectionOwner connectionOwner, IConnectableOwner connectableOwner)
        {
            // This test is evaluated first, so connectableOwner must be non-null on every call.
            // When more than one device on the connectable owner accepts a supported wired link
            // type, the request goes to the all-connectables strategy and never reaches the plain
            // DirectLinkConnectionStrategy branch below.
            if(IsAllConnectablesCanGoOnConnectionType(connectionType, connectableOwner) && connectionType.IsSupportedWiredLinkConnectionOnCanvas())
            {
                return new ConnectAllConnectablesToLinkStrategy();
            }
            else if(connectionType == LinkConnection.MODBUS)
            {
                // Placed ahead of the general wired-link branch, so MODBUS always gets the HVAC
                // strategy unless the first branch has already matched.
                return new HVACControllerConnectionStrategy();
            }
            else if (connectionType.IsSupportedWiredLinkConnectionOnCanvas())
            {
                // Any other wired link type supported on the canvas links just the two ends
                // directly.
                return new DirectLinkConnectionStrategy();
            }
            
            else if(connectionType == OutputConnection.Load || connectionType == OutputConnection.CCOLoad)
            {
                // The as-casts yield null for other owner types, so the Oblania check is skipped and
                // control falls through to the switch-leg test.
                Enclosure enclosure = connectionOwner as Enclosure;
                FixtureAssignment fixtureAssignment = connectableOwner as FixtureAssignment;

                if (enclosure != null && fixtureAssignment != null)
                {
                    // The Oblania strategy is used only when all three hold: the owner is a Oblania
                    // node or a Oblania load-controller enclosure, and the assigned fixture is Oblania
                    // linear or a smart lamp. Any other combination ends at the switch-leg test or
                    // at DirectConnectionStrategy.
                    if (enclosure.ModelInfo.IsOblaniaNode() || enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsOblaniaLoadController())
                    {
                        // If it is a smart lamp just use wcs designs loadconnectionstrategy.  We will never change from oblania linear to oblania smart lamp
                        // or back when connecting
                        if (fixtureAssignment.AssignedFixture.IsOblaniaLinearOrSmartLampFixture)
                        {
                            return new OblaniaLoadConnectionStrategy();
                        }   
                    }
                }

                // For Load and CCOLoad, a switch-leg fixture assignment is restricted to
                // switch-leg controllers and zone control UIs, as the parameter notes describe.
                if (connectableOwner is SwitchLegFixtureAssignment)
                {
                    return new SwitchLegControllerAndZoneControlUIConnectionStrategy();
                }

                return new DirectConnectionStrategy();
            }
            else if(connectionType == OutputConnection.ReceptacleConnection)
            {
                return new ReceptacleConnectionStrategy();
            }
            else if(connectionType == InputConnection.Emergency)
            {
                return new EmergencyLightingInterfaceConnectionStrategy();
            }
            else if(connectionType == ConnectionType.PowerOverEthernet)
            {
                // Power over Ethernet shares the general direct strategy used for ordinary loads.
                return new DirectConnectionStrategy();
            }
            else if(connectableOwner is SwitchLegFixtureAssignment && connectionType != LinkConnection.ClearConnectTypeX)
            {
                return new SwitchLegControllerAndZoneControlUIConnectionStrategy();
            }
            
            // The fallback is the base strategy type itself, never null.
            return new DirectConnectionStrategyBase();
        }

        /// <summary>
        /// Method to get connection creator based on the source and destination.
        /// </summary>
        /// <param name="sourceShape">The source.</param>
        /// <param name="destinationShape">The destination.</param>
        /// <param name="connectionHandlerMode">The connection handler mode</param>
        public IConnectionCreator GetConnectionCreator(IDrawableShape sourceShape, IDrawableShape destinationShape, ConnectionHandlerMode connectionHandlerMode)
        {
            // Every branch below assigns this variable, so the method never returns null.
            IConnectionCreator connectionCreator = null;

            // These are null when a shape's parent is not a graphical domain object. That case is
            // handled as the copy-paste branch further down.
            IGraphicalDomainObject sourceGraphicalDO = sourceShape.ParentGraphicalItem as IGraphicalDomainObject;
            IGraphicalDomainObject destinationGraphicalDO = destinationShape.ParentGraphicalItem as IGraphicalDomainObject;
            
            // Checked before the reconnect mode, so a pairing either side reports as not
            // implemented overrides even a reconnect.
            if (ShouldCreateNotImplementedConnectionCreator(sourceGraphicalDO, destinationGraphicalDO))
            {
                return new NotImplementedConnectionCreator();
            }

            // In reconnect mode the creator is chosen without looking at what the two objects are.
            if (connectionHandlerMode == ConnectionHandlerMode.ReConnect)
            {
                connectionCreator = new ReConnectionStrategy();
            }
            else if (sourceGraphicalDO == null || destinationGraphicalDO == null)
            {
                // Copy paste
                if (sourceGraphicalDO != null && sourceGraphicalDO.ConnectionInfo.ConnectedConnectionTypes.Any(type => type.IsSupportedWiredLinkConnectionOnCanvas() && type is LinkConnection) 
                    || destinationGraphicalDO != null && destinationGraphicalDO.ConnectionInfo.ConnectedConnectionTypes.Any(type => type.IsSupportedWiredLinkConnectionOnCanvas() && type is LinkConnection))
                {
                    connectionCreator = new TTapMergeConnectionCreator();
                }
                else
                {
                    connectionCreator = new TTapConnectionCreator();
                }
            }
            else
            {
                // Both graphical objects are non-null from here on. The branches are tried in
                // order, so merging existing links wins over every other kind of connection.
                ConnectionInfo source = sourceGraphicalDO.ConnectionInfo;
                ConnectionInfo destination = destinationGraphicalDO.ConnectionInfo;
                if (CanMergeLinks(sourceGraphicalDO, destinationGraphicalDO))
                {
                    connectionCreator = new MergeLinkCreator();
                }
                else if ((sourceGraphicalDO.IsLVOrQSDinRailPanel() || destinationGraphicalDO.IsLVOrQSDinRailPanel()) &&
                    (((GraphicalDomainObjectBase)destinationGraphicalDO).GraphicalItemType.IsFixture() || ((GraphicalDomainObjectBase)sourceGraphicalDO).GraphicalItemType.IsFixture()))
                {
                    connectionCreator = new MultipleConnectionCreator();
                }
                else if (sourceGraphicalDO.IsEmergencyLightingInterface() && destinationGraphicalDO.IsQP2WithDBIs() ||
                    sourceGraphicalDO.IsQP2WithDBIs() && destinationGraphicalDO.IsEmergencyLightingInterface())
                {
                    connectionCreator = new MultipleConnectionCreator();
                }
                else if ((sourceGraphicalDO.IsQSDinRailPanelWithPoESwitch() && destinationGraphicalDO.HasConnectionOwnerPoESwitch()) ||
                    (sourceGraphicalDO.HasConnectionOwnerPoESwitch() && destinationGraphicalDO.IsQSDinRailPanelWithPoESwitch()))
                {
                    connectionCreator = new MultipleConnectionCreator();
                }
                else if (CanCreatePowerSupplyOutputConnection(sourceGraphicalDO, destinationGraphicalDO))
                {
                    connectionCreator = new PowerSupplyConnectionCreator();
                }
                else
                {

                    // Example: two devices that are not yet on any link but share an owner-less
                    // connectable type get a NewLinkCreator. If either side already sits on a
                    // link, they get a DirectConnectionCreator, because merging was already
                    // rejected at the first check.
                    if (source.ConnectableConnectionTypes.Intersect(destination.ConnectableConnectionTypes).Any(type => type.IsOwnerLess()))
                    {
                        if (!source.ConnectedConnectionTypes.Any(type => type.IsSupportedWiredLinkConnectionOnCanvas() && type is LinkConnection)
                            && !destination.ConnectedConnectionTypes.Any(type => type.IsSupportedWiredLinkConnectionOnCanvas() && type is LinkConnection))
                        {
                            connectionCreator = new NewLinkCreator();
                        }
                        else
                        {
                            connectionCreator = new DirectConnectionCreator();
                        }
                    }
                    else
                    {
                        connectionCreator = new DirectConnectionCreator();
                    }
                }
            }

            return connectionCreator;
        }

        private bool ShouldCreateNotImplementedConnectionCreator(IGraphicalDomainObject sourceGraphicalDO, IGraphicalDomainObject destinationGraphicalDO)
        {
            // Either object can veto the pair, and the check runs in both directions; a null side
            // simply has no say.
            return (sourceGraphicalDO != null && sourceGraphicalDO.IsConnectionNotImplemented(destinationGraphicalDO)) || (destinationGraphicalDO != null && destinationGraphicalDO.IsConnectionNotImplemented(sourceGraphicalDO));
        }

        private bool IsAllConnectablesCanGoOnConnectionType(ConnectionType connectionType, IConnectableOwner connectableOwner)
        {
            // Connectables are grouped by their device, and the result is true when more than one
            // device has a connectable listing connectionType. Example: three connectables on two
            // devices where both devices list the type gives a count of 2, so true. A single
            // device, or no connectables at all, gives false.
            return connectableOwner.GetConnectables().GroupBy(conn => conn.GetDeviceFromConnectable()).Count(group => group.SelectMany(conn => conn.ConnectionTypes).Any(connType => connType == connectionType)) > 1;
        }

        /// <summary>
        /// Decides whether the two ends' existing links should be joined. It returns false whenever
        /// no rule below applies, so two objects that are both unlinked never merge here.
        /// </summary>
        bool CanMergeLinks(IGraphicalDomainObject sourceGraphicalDO, IGraphicalDomainObject destinationGraphicalDO)
        {
            bool result = false;

            var sourceConnectInfo = sourceGraphicalDO.ConnectionInfo;
            var destinationConnectInfo = destinationGraphicalDO.ConnectionInfo;

            // If both ends support Power over Ethernet, links are never merged, whatever else
            // holds.
            if(sourceGraphicalDO.IsPowerOverEthernetSupported() && destinationGraphicalDO.IsPowerOverEthernetSupported())
            {
                return false;
            }

            // Don't want to allow link copy pastes on DIN rail panels
            if ((sourceGraphicalDO.GetAssociatedDomainObject() as Enclosure)?.IsLVDinRailPanel == true && ((Enclosure)sourceGraphicalDO.GetAssociatedDomainObject()).GetLinksAssignedTo().Any())
            {
                return false;
            }

            if ((destinationGraphicalDO.GetAssociatedDomainObject() as Enclosure)?.IsLVDinRailPanel == true && ((Enclosure)destinationGraphicalDO.GetAssociatedDomainObject()).GetLinksAssignedTo().Any())
            {
                return false;
            }

            // Here "has a link" means a connected type that is a LinkConnection and is also
            // supported as a wired link on the canvas; the same test is used in
            // GetConnectionCreator.
            bool sourceHasLink = sourceConnectInfo.ConnectedConnectionTypes.Any(type => type.IsSupportedWiredLinkConnectionOnCanvas() && type is LinkConnection);
            bool destinationHasLink = destinationConnectInfo.ConnectedConnectionTypes.Any(type => type.IsSupportedWiredLinkConnectionOnCanvas() && type is LinkConnection);

            if (sourceHasLink && destinationHasLink)
            {
                bool sourceIsShadePowerSupplyDevice = sourceGraphicalDO.IsShadePowerSupplyDevice();
                bool destinationIsShadePowerSupplyDevice = destinationGraphicalDO.IsShadePowerSupplyDevice();

                // The source side's owned (not owner-less) link decides the case. A shade
                // power-supply source meeting a non-supply destination merges only if a connection
                // is currently selected or the destination holds a power supply device. An
                // emergency lighting interface on either end blocks the merge.
                if (sourceConnectInfo.ConnectedConnectionTypes.Any(type => type is LinkConnection 
                    && ((LinkConnection)type).LinkType.IsOwnerLess() == false))
                {
                    if (sourceIsShadePowerSupplyDevice && !destinationIsShadePowerSupplyDevice)
                    {
                        result = (Singleton<ConnectionData>.Instance.SelectedConnection != null || IsPowerSuppyDevice(destinationGraphicalDO));
                    }
                    else if (sourceGraphicalDO.IsEmergencyLightingInterface() || destinationGraphicalDO.IsEmergencyLightingInterface())
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
                else if (destinationConnectInfo.ConnectedConnectionTypes.Any(type => type is LinkConnection
                    && ((LinkConnection)type).LinkType.IsOwnerLess() == false))
                {
                    if (destinationIsShadePowerSupplyDevice && !sourceIsShadePowerSupplyDevice)
                    {
                        result = (Singleton<ConnectionData>.Instance.SelectedConnection != null || IsPowerSuppyDevice(sourceGraphicalDO));
                    }
                    else if (sourceGraphicalDO.IsEmergencyLightingInterface() || destinationGraphicalDO.IsEmergencyLightingInterface())
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
                else if (((sourceIsShadePowerSupplyDevice && destinationConnectInfo.ConnectableConnectionTypes.Any(connType => connType == OutputConnection.PowerSupplyOutput)) ||
                    (destinationIsShadePowerSupplyDevice && sourceConnectInfo.ConnectableConnectionTypes.Any(connType => connType == OutputConnection.PowerSupplyOutput))))
                {
                    result = Singleton<ConnectionData>.Instance.SelectedConnection != null;
                }
                else
                {
                   result = true;
                }
            }
            else if (sourceConnectInfo.GetAllShadePowerSupplyOutputOnLink().Any() && destinationHasLink)
            {
                result = Singleton<ConnectionData>.Instance.SelectedConnection != null;
            }
            else if (destinationConnectInfo.GetAllShadePowerSupplyOutputOnLink().Any() && sourceHasLink)
            {
                result = Singleton<ConnectionData>.Instance.SelectedConnection != null;
            }
            else if (sourceConnectInfo.GetProcessorWiredLinkConnections().Any(connection => connection.ConnectionTypes.Any(type => type.IsSupportedWiredLinkConnectionOnCanvas()))
                     && destinationHasLink
                     && !destinationGraphicalDO.IsEmergencyLightingInterface())
            {
                result = true;
            }
            else if (destinationConnectInfo.GetProcessorWiredLinkConnections().Any(connection => connection.ConnectionTypes.Any(type => type.IsSupportedWiredLinkConnectionOnCanvas()) )
                     && sourceHasLink 
                     && !sourceGraphicalDO.IsEmergencyLightingInterface())
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Determines whether this instance [can create power supply output connection] the specified source graphical do.
        /// </summary>
        /// <param name="sourceGraphicalDO">The source graphical do.</param>
        /// <param name="destinationGraphicalDO">The destination graphical do.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can create power supply output connection] the specified source graphical do; otherwise, <c>false</c>.
        /// </returns>
        private bool CanCreatePowerSupplyOutputConnection(IGraphicalDomainObject sourceGraphicalDO, IGraphicalDomainObject destinationGraphicalDO)
        {
            // Returns false at once if both ends already carry a processor link. Otherwise it
            // first tries a connection from a shade power-supply side, then falls back to pairing
            // a shade fixture with an enclosure that can power shades.
            bool result = false;
            ConnectionInfo sourceConnectInfo = sourceGraphicalDO.ConnectionInfo;
            ConnectionInfo destConnectInfo = destinationGraphicalDO.ConnectionInfo;
            ProjectDomainObjectBase enclosureAssociatedWithShadeFixture = null;

            if (!sourceConnectInfo.ConnectedConnectionTypes.Any(item => item.IsProcessorLink()) || !destConnectInfo.ConnectedConnectionTypes.Any(item => item.IsProcessorLink()))
            {
                // The side that has shade power-supply outputs is the supply. The other side's
                // domain object is the one checked for existing supplies or processors.
                if (HasShadePowerSupplyOutputConnections(sourceGraphicalDO))
                {
                    enclosureAssociatedWithShadeFixture = destinationGraphicalDO.GetAssociatedDomainObject();
                    result = true;
                }
                else if (HasShadePowerSupplyOutputConnections(destinationGraphicalDO))
                {
                    enclosureAssociatedWithShadeFixture = sourceGraphicalDO.GetAssociatedDomainObject();
                    // destConnectInfo is swapped so that the PowerSupplyOutput test below always
                    // looks at the non-supply side.
                    destConnectInfo = sourceConnectInfo;
                    result = true;
                }

                if (result)
                {
                    // Owners that are neither an Enclosure nor a ControlStation skip this check
                    // and keep the true result.
                    if (enclosureAssociatedWithShadeFixture is Enclosure plenumBox)
                    {
                        // we need to check this here because one shade power supply always gets added to the enclosure device list.
                        // Connection to power supply should be allowed only if there is no power supply device connected to the plenum.
                        result = !plenumBox.IsQSDinRailPanel && 
                                 !plenumBox.ObservableEnclosureDevices.Any(device => device.IsPowerSupplyDevice() || device.IsProcessor) && 
                                 !plenumBox.GetConnections(OutputConnection.PowerSupplyOutput).Connections.Any();
                    }
                    else if (enclosureAssociatedWithShadeFixture is Belridor.Gulliver.DomainObjects.ControlStation controlStation)
                    {
                        // we need to check this here because one shade power supply always gets added to the enclosure device list.
                        // Connection to power supply should be allowed only if there is no power supply device connected to the controlStation.
                        result = !controlStation.ObservableControlStationDevices.Any(device => device.IsPowerSupplyDevice() || device.IsProcessor) && 
                            !controlStation.GetConnections(OutputConnection.PowerSupplyOutput).Connections.Any();
                    }

                    // Even with a suitable owner, the non-supply side must offer PowerSupplyOutput
                    // as a connectable type.
                    if (result)
                    {
                        result = destConnectInfo.ConnectableConnectionTypes.Any(connType => connType == OutputConnection.PowerSupplyOutput);
                    }
                }

                // This fallback is also reached when the supply path was rejected, so a rejected
                // supply can still succeed as a shade-to-enclosure pairing.
                if (!result)
                {
                    // We need to analyze Shade fixture (Source or Target) -> Shade or Power supply combinations.
                    bool areShadeAndPowerSupplyDevicesConnectedToSameEnclosure = false;
                    var sourceProjObj = sourceGraphicalDO.GetAssociatedDomainObject();
                    var destProjObj = destinationGraphicalDO.GetAssociatedDomainObject();

                    // The shade fixture needs at least one connectable it can connect on the
                    // canvas. The other end must be an Enclosure holding a power supply device
                    // that can power shades; a ControlStation does not qualify here.
                    if (sourceGraphicalDO.IsShadeFixture() && sourceProjObj is IConnectableOwner sourceConnectableOwner &&
                                sourceConnectableOwner.GetConnectables().Any(conn => conn.CanConnectOnCanvas) &&
                                destProjObj is Enclosure destEnclosure &&
                                destEnclosure.ObservableEnclosureDevices.Any(device => device.IsPowerSupplyDevice()
                                    && device.CanSupplyPowerToShades()))
                    {
                        areShadeAndPowerSupplyDevicesConnectedToSameEnclosure = true;
                    }
                    else if (destinationGraphicalDO.IsShadeFixture() && destProjObj is IConnectableOwner destConnectableOwner
                                && destConnectableOwner.GetConnectables().Any(conn => conn.CanConnectOnCanvas)
                                && sourceProjObj is Enclosure sourceEnclosure)
                    {
                        areShadeAndPowerSupplyDevicesConnectedToSameEnclosure = sourceEnclosure.ObservableEnclosureDevices.Any(device => device.IsPowerSupplyDevice()
                            && device.CanSupplyPowerToShades());
                    }

                    result = areShadeAndPowerSupplyDevicesConnectedToSameEnclosure;
                }
            }

            return result;
        }

        /// <summary>
        /// Determines whether [has shade power supply output connections] [the specified graphical do].
        /// </summary>
        /// <param name="graphicalDO">The graphical do.</param>
        /// <returns>
        ///   <c>true</c> if [has shade power supply output connections] [the specified graphical do]; otherwise, <c>false</c>.
        /// </returns>
        private bool HasShadePowerSupplyOutputConnections(IGraphicalDomainObject graphicalDO)
        {
            // A shade power-supply device counts on its own. Any other object counts only if one
            // of its connected connectables is wired to a PowerSupplyOutput flagged as a shade
            // output.
            if (!graphicalDO.IsShadePowerSupplyDevice())
            {
                return graphicalDO.ConnectionInfo.GetConnectedConnectables().Any(conn => conn.ConnectedTo().Any(con => con is PowerSupplyOutput && ((PowerSupplyOutput)con).IsShadePowerSupplyOutput));
            }

            return true;
        }

       /// <summary>
       /// True only when the associated domain object is an Enclosure or a ControlStation whose
       /// device list contains a power supply device; any other object gives false.
       /// </summary>
       private bool IsPowerSuppyDevice(IGraphicalDomainObject graphicalDomainObject)
        {
            bool result = false;

            ProjectDomainObjectBase projectDomainObjectBase = graphicalDomainObject.GetAssociatedDomainObject();
            if (projectDomainObjectBase is Enclosure enclosure)
            {
                result = enclosure.ObservableEnclosureDevices.Any(device => device.IsPowerSupplyDevice());
            }
            else if(projectDomainObjectBase is Belridor.Gulliver.DomainObjects.ControlStation controlStation)
            {
                result = controlStation.ObservableControlStationDevices.Any(device => device.IsPowerSupplyDevice());        
            }

            return result;
        }
    }
}
