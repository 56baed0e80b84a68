/*
 * Decides which floor-plan devices may be unassigned and builds the canvas context-menu entries
 * for the current selection. CanUnassign is the central gate: the remove-connection builder walks
 * every object connected to the selected shapes and keeps only connections whose connectable
 * passes it, then maps each one to a ConnectionType through GetConnectionType. The replace and
 * emergency builders return a list of menu items, or null when no submenu should appear. The
 * remove-connection builder returns a submenu only when two or more connection names are found;
 * otherwise it sets RemoveConnectionsCommand.Header and returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public partial class FloorPlanViewModel : ViewModelBase
    {
        /// <summary>
        /// Works in two stages. Processors have their own single rule. Any other device first goes
        /// through a chain of disqualifying checks, and whatever survives is then checked against
        /// sensor parent assignment and processor enclosures.
        /// </summary>
        private bool CanUnassign(IConnectable device)
        {
            var retVal = true;
            // A processor qualifies only when its enclosure supports PoE and its PoE port is
            // assigned to a port that is not reserved. The second-stage checks never run for
            // processors.
            if (device is Processor processor)
            {
                retVal &= processor.EnclosureType.IsPowerOverEthernetSupported()
                    && processor.PoEPortAssignedTo != null
                    && !processor.PoEPortAssignedTo.IsReserved;
            }
            else
            {
                var fixtureAssignment = device as FixtureAssignment;
                // All returns true on an empty sequence, so a fixture assignment with no
                // connections at all is also blocked here.
                if (fixtureAssignment != null
                    && (fixtureAssignment.AssignedFixture.IsStairwellFixture
                    || fixtureAssignment.AssignedFixture.FixtureControllerModelInfo != null
                    || fixtureAssignment.ConnectedTo().All(conn => IsDaylightConnection(conn))))
                {

                    retVal = false;
                }
                else if (fixtureAssignment != null && fixtureAssignment.GetAssociatedReceptacleDevices().Any())
                {
                    // Receptacle control options need special handling because the controller doesn't "connect" to anything, so we cannot
                    // check for that answer.  Instead, we have to check other receptacle devices on the SwitchLeg to see if any of those
                    // are controllers.  If any are receptacle controllers, then the options must remain available.
                    retVal = !(fixtureAssignment.BelridorParent as SwitchLeg).GetFixtureAssignments().Any(fa => fa.GetAssociatedReceptacleDevices().FirstOrDefault()?.ModelInfo.ReceptacleInfo.IsReceptacleController == true);
                }
                else if (device.ConnectedTo().All(conn => conn is PowerSupplyOutput && ((PowerSupplyOutput)conn).IsDeviceSpecificPluginPowerSupplyOutput))
                {
                    // Reached when every connection is a device-specific plug-in power supply
                    // output. Because All is true on empty input, a non-fixture device with no
                    // connections also lands here and is blocked.
                    retVal = false;
                }
                // Let's not allow unassignment from a HVAC thermostat AC device shade or a HVAC thermostat HVACSwitchLegController
                else if(fixtureAssignment != null && (fixtureAssignment.ConnectedTo().Any()))
                {
                    // HVACSwitchLegController
                    if (fixtureAssignment.ConnectedTo().All(conn => conn is HVACSwitchLegController))
                    {
                        // The branch is entered only when all connections are
                        // HVACSwitchLegController, so the first connection's parent stands for all
                        // of them. Only a 230 V thermostat parent blocks unassignment; any other
                        // fixture assignment with connections stays allowed and skips the
                        // remaining else-if checks.
                        ThirdPartyDevice thirdPartyDevice = ((HVACSwitchLegController)fixtureAssignment.ConnectedTo().First()).BelridorParent as ThirdPartyDevice;
                        if (thirdPartyDevice != null && thirdPartyDevice.ModelInfo.IsTwoThirtyVoltsThermostat)
                        {
                            retVal = false;
                        }
                    }
                }
                /* All temperature sensors on a three wire link like V2VB are assigned on the first sensor's connection.  Any condition to disable unassign would require we find that downstream temperature sensor. */
                else if (device is Sensor sensor && sensor.SensorTypes.IsTemperatureSensor())
                {
                    // Only devices whose connections are not all plug-in power supply outputs
                    // reach this check.
                    retVal = false;
                }

                // Only devices that passed the first-stage chain get this further check.
                if (retVal)
                {
                    if (device is Sensor)
                    {
                        // A sensor assigned through its parent's connection cannot be unassigned
                        // on its own.
                        retVal = !((Sensor)device).IsAssignedOnParentConnection;
                    }
                    else
                    {
                        DomainDeviceBase domainDevice = device.GetDeviceFromConnectable();
                        if (domainDevice is not null)
                        {
                            // Ecis are sometimes allowed to be unassigned (OFS Instance), so we need to allow on ECIs as well.
                            var enclosure = domainDevice.BelridorParent as Enclosure;
                            // Blocked only when the owning device's parent is an enclosure flagged
                            // as a processor. A device with no enclosure parent, or a null device
                            // from GetDeviceFromConnectable, stays allowed.
                            retVal = enclosure is null || !enclosure.IsProcessor;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// A null connection gives false. A connection with an empty ConnectionTypes gives true,
        /// because All is true on empty input.
        /// </summary>
        private bool IsDaylightConnection(IConnection connection)
        {
            return connection?.ConnectionTypes.All(conType => conType == ConnectionType.Daylight) ?? false;
        }

        /// <summary>
        /// Same rule as IsDaylightConnection: null gives false, and an empty type list gives true.
        /// </summary>
        private bool IsPowerOverEthernetConnection(IConnection connection)
        {
            return connection?.ConnectionTypes.All(conType => conType == ConnectionType.PowerOverEthernet) ?? false;
        }

        /// <summary>
        /// Both endpoints must belong to graphical items and the shape must have an owner
        /// connection. Every type on that connection must then be a wired link type supported on
        /// the canvas.
        /// </summary>
        private bool IsShapeHaveValidLinkConnection(ConnectionShape shape)
        {
            if (shape.ConnectionSource.ParentGraphicalItem != null && shape.ConnectionDestination.ParentGraphicalItem != null && shape.GetOwnerConnection() != null)
            {
                return shape.GetOwnerConnection().ConnectionTypes.All(conType => conType.IsSupportedWiredLinkConnectionOnCanvas());
            }
            return false;
        }

        /// <summary>
        /// The menu appears only when ELCDs are available and every passed shape belongs to a
        /// fixture. After that, the decision uses the canvas's own selection from
        /// FloorPlanRenderer, not the passed list. The two entries both call SetEmergencyLevel and
        /// differ only in the loadString or fixtureString they carry.
        /// </summary>
        private IEnumerable<CanvasMenuItemViewModel> GenerateSetAsEmergencyCommandForSelectedShapes(IList<IDrawableShape> selectedShapes)
        {
            IList<CanvasMenuItemViewModel> itemList = null;

            // An empty selectedShapes passes the All check, which leaves the decision to the
            // canvas selection.
            if ((Project.Fetch()).AreELCDsAvailable && selectedShapes.All(shape => shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType.IsFixture()))
            {
                var selectedGraphicalItems = FloorPlanRenderer.Instance.GetSelectedGraphicalItems(FloorPlanCanvas);

                bool canShowOption = false;
                foreach (GraphicalObjectBase graphicalObject in selectedGraphicalItems)
                {
                    IGraphicalDomainObject graphicalDomainObject = graphicalObject as IGraphicalDomainObject;

                    if (graphicalDomainObject is not null)
                    {
                        ProjectDomainObjectBase connectedDomainObject = graphicalDomainObject.GetAssociatedDomainObject();

                        if (connectedDomainObject is SwitchLegFixtureAssignment graphicalFixtureAssignment)
                        {
                            // The parent must be a SwitchLeg; any other parent type makes this
                            // cast throw.
                            SwitchLeg parentSwitchleg = (SwitchLeg)graphicalFixtureAssignment.BelridorParent;

                            if (CanSetFixturesAsEmergency(parentSwitchleg, selectedGraphicalItems))
                            {
                                canShowOption = true;
                                break;
                            }
                        }
                        else if (connectedDomainObject is SwitchLegGroup switchlegGroup)
                        {
                            // A group qualifies as soon as any one of its switch legs qualifies.
                            if(switchlegGroup.GetAssociatedSwitchLegs().Any(swl => CanSetFixturesAsEmergency(swl, selectedGraphicalItems)))
                                {
                                canShowOption = true;
                                break;
                            }
                        }
                    }
                } 
                
                if (canShowOption)
                {
                    itemList = new List<CanvasMenuItemViewModel>();
                    var cvm = new CanvasMenuItemViewModel(
                        loadString,
                        SetEmergencyLevel, loadString);
                    itemList.Add(cvm);
                    cvm = new CanvasMenuItemViewModel(
                        fixtureString,
                        SetEmergencyLevel, fixtureString);
                    itemList.Add(cvm);
                }
            }
            // Null means no emergency submenu.
            return itemList;
        }

            /// <summary>
            /// The selection must leave part of the leg unselected. For example, a leg with three
            /// fixtures and two selected gives true. All three selected gives false, and a leg with
            /// a single fixture always gives false.
            /// </summary>
            private bool CanSetFixturesAsEmergency(SwitchLeg swl, IList<GraphicalObjectBase> selectedGraphicalItems)
        {
            return swl.CanHaveMixedEmergencyFixtures
                && swl.GetAssignedGraphicalObjects().Count > 1
                && (swl.GetAssignedGraphicalObjects().Any(go => !selectedGraphicalItems.Contains(go)));
        }

        private IEnumerable<CanvasMenuItemViewModel> GenerateReplaceCommandForSelectedFixtures(IList<IDrawableShape> selectedShapes)
        {
            IList<CanvasMenuItemViewModel> itemList = null;

            // This query is lazy, so every Contains call below enumerates selectedShapes again.
            IEnumerable<GraphicalObjectBase> selectedGraphicalItems = selectedShapes
                .Where(shape => shape.ParentGraphicalItem != null)
                .Select(shape => shape.ParentGraphicalItem);

            bool canShowOption = false;
            foreach (var graphicalDomainObject in selectedGraphicalItems)
            {
                // The option appears when some selected item's load includes a graphical object
                // outside the selection, meaning the load is only partly selected.
                if (GetAssociatedGraphicalObjectsForLoad(graphicalDomainObject).Any(go => !selectedGraphicalItems.Contains(go)))
                {
                    canShowOption = true;
                    break;
                }
            }

            if (canShowOption)
            {
                // Both entries open the same replace view and differ only in the loadString or
                // fixtureString they carry.
                itemList = new List<CanvasMenuItemViewModel>();
                var cvm = new CanvasMenuItemViewModel(
                    loadString,
                    OpenReplaceFixtureItemView, loadString);
                itemList.Add(cvm);
                cvm = new CanvasMenuItemViewModel(
                    fixtureString,
                    OpenReplaceFixtureItemView, fixtureString);
                itemList.Add(cvm);
            }
            return itemList;
        }

        /// <summary>
        /// A fixture yields the graphical objects of its assignment's parent, and a switch-leg
        /// group yields its associated graphical groups. Any other item type gives an empty list,
        /// so it never enables the replace option. The casts assume the object's runtime type
        /// matches its GraphicalItemType.
        /// </summary>
        private List<GraphicalDomainObjectBase> GetAssociatedGraphicalObjectsForLoad(GraphicalObjectBase graphicalObject)
        {
            List<GraphicalDomainObjectBase> graphicals = new List<GraphicalDomainObjectBase>();
            if (graphicalObject.GraphicalItemType == GraphicalItemType.FixtureAssignment)
            {
                graphicals.AddRange(((GraphicalFixtureAssignment)graphicalObject).AssociatedDomainObject.GetGraphicalObjectsOfParent());
            }
            else if (graphicalObject.GraphicalItemType == GraphicalItemType.SwitchLegGroup)
            {
                graphicals.AddRange(((GraphicalSwitchLegGroup)graphicalObject).GetAssociatedGraphicalSwitchLegGroups());
            }

            return graphicals;
        }

        /// <summary>
        /// Builds one menu entry per distinct model number among the selected replaceable devices.
        /// Entries are keyed by model number, so the first template seen for a model wins.
        /// </summary>
        private IEnumerable<CanvasMenuItemViewModel> GenerateReplaceCommandForSelectedDevices(IList<IDrawableShape> selectedShapes)
        {
            var modelNumbers = new Dictionary<string, CanvasMenuItemViewModel>();
            var deviceShapes = selectedShapes
                .Where(shape => shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType.IsDevice());
            var templates = Project.Fetch().ObservableDeviceTemplates
                .Where(templateInPalette => !templateInPalette.ModelInfo.IsObsolete);

            // The project preference is used first, falling back to the system default. Null or
            // false shows the model number, and true shows the toolbox name.
            var showToolboxName = (bool?)Singleton<PreferenceManager>.Instance
                    .GetPreferenceWithFallback(PreferenceInfoType.ToolboxDisplayAttribute,
                    PreferenceTypes.PleiadesProject, PreferenceInfoType.ToolboxDisplayAttribute, PreferenceTypes.SystemDefault);

            // Counts templates seen whose model number was not yet listed. The menu is returned
            // only when this exceeds one.
            int shapeCount = 0;

            foreach (var deviceShape in deviceShapes)
            {
                var graphicalDevice = (IGraphicalDomainObject)deviceShape.ParentGraphicalItem;

                // PoE-capable devices and third-party HVAC devices never get replace entries.
                if (CanReplaceEthernetDevice(graphicalDevice) && !graphicalDevice.IsThirdPartyHVACDevice())
                {
                    foreach (DeviceTemplateReadOnly template in graphicalDevice.GetAssociatedTemplate())
                    {
                        if (template != null && !modelNumbers.ContainsKey(template.ModelNumber))
                        {
                            shapeCount++;
                            // An entry is added only when the non-obsolete palette holds some
                            // template other than this one. When nothing is added, a later
                            // template with the same model number is counted again.
                            if (templates.Any(templateInPalette => templateInPalette != template))
                            {
                                 var modelNumber = (showToolboxName != null && (bool)showToolboxName) ? template.ModelInfo.ToolboxName : template.ModelNumber;
                                 modelNumbers.Add(
                                      template.ModelNumber,
                                      new CanvasMenuItemViewModel(modelNumber,
                                          OpenReplaceCanvasChildItemView,
                                          template));
                            }
                        }
                    }
                }
            }

            // Example: two selected devices of the same model give one entry and shapeCount 1, so
            // the result is null. Two different models give shapeCount 2 and both entries are
            // returned.
            if (modelNumbers.Any() && shapeCount > 1)
            {
                return modelNumbers.Values;
            }
            return null;
        }

        /// <summary>
        /// A null object counts as replaceable; otherwise the object is replaceable only when it
        /// does not support PoE.
        /// </summary>
        private bool CanReplaceEthernetDevice(IGraphicalDomainObject graphicalDomainObject)
        {
            var retVal = true;
            if (graphicalDomainObject != null)
            {
                retVal = !graphicalDomainObject.IsPowerOverEthernetSupported();
            }

            return retVal;
        }

        /// <summary>
        /// Collects a ConnectionType for every removable connection in the selection. A shape whose
        /// exact type is ConnectionShape contributes its owner connection without the CanUnassign
        /// check. Other applicable shapes contribute every connection on their connected objects
        /// that passes CanUnassign and ShouldUnassignConnection.
        /// </summary>
        private IEnumerable<CanvasMenuItemViewModel> GenerateRemoveConnectionCommandForSelectedDevices(IList<IDrawableShape> selectedShapes)
        {
            var connetionTypes = new Dictionary<string, CanvasMenuItemViewModel>();
            var deviceConnections = new List<ConnectionType>();
            foreach (var drawableShape in selectedShapes)
            {
                // This is an exact type comparison, so subclasses of ConnectionShape take the
                // device path below.
                if (drawableShape.GetType() == typeof(ConnectionShape))
                {
                    var con = ((ConnectionShape)drawableShape).GetOwnerConnection();
                    var ownerConnectionType = con != null ? GetConnectionType(con) : null;
                    if (ownerConnectionType != null) deviceConnections.Add(ownerConnectionType);
                    continue;
                }

                if (!RemoveConnectionApplicable(drawableShape)) continue;

                var connectionInfo = ((IGraphicalDomainObject)drawableShape.ParentGraphicalItem).ConnectionInfo;
                if ((drawableShape.SupportedFeatureType & SupportedFeatureType.AllLegConnections) ==
                    SupportedFeatureType.AllLegConnections)
                {
                    // Shapes supporting all leg connections build fresh connection info from the
                    // underlying domain object instead of using the graphical item's own.
                    connectionInfo = new ConnectionInfo(drawableShape.UnderneathDomainObject);
                }

                foreach (var connectable in connectionInfo.GetAllConnectedObjects())
                {
                    // CanUnassign depends only on the connectable but is evaluated once for each
                    // of its connections.
                    connectable.ConnectedTo().Where(conn => CanUnassign(connectable) && ShouldUnassignConnection(connectable, conn))
                        .ForEach(connection =>
                        {
                            if (connection is not null)
                            {
                                var connectionType = GetConnectionType(connection);
                                if (connectionType is not null) deviceConnections.Add(connectionType);
                            }
                        });
                }
            }

            // Types are de-duplicated first. Entries are then keyed by display name, so types that
            // share a name produce a single item, and the first one seen wins.
            foreach (var connectionType in deviceConnections.Distinct())
            {
                string connectionTypeName = BelridorEnum.GetValueString(connectionType.ParentConnectionType);

                // Specialized display strings for Link Types
                if (connectionType is LinkConnection lc)
                {
                    // These three link types show their link-type name instead of the parent
                    // connection-type name.
                    if (lc.LinkType == LinkType.QSWired || lc.LinkType == LinkType.PowPakFCWired || lc.LinkType == LinkType.Ballastconfiguredwithdigitaladdressable)
                    {
                        connectionTypeName = BelridorEnum.GetValueString(lc.LinkType);
                    }
                }

                // When every connection is a DALI link, show the DALI-specific string
                if (deviceConnections.All(conn => conn.ParentConnectionType == ParentConnectionType.DALILink))
                {
                    // When every connection is a DALI link, all types get this same name and
                    // collapse into one entry.
                    connectionTypeName = VisualIdManager.GetManager().GetString(LocalizationStrings.RemoveDaliConnections);
                }

                if (!connetionTypes.ContainsKey(connectionTypeName))
                {
                    connetionTypes.Add(connectionTypeName,
                        new CanvasMenuItemViewModel(connectionTypeName,
                            RemoveConnections,
                            connectionType.ParentConnectionType));
                }
            }

            // Two or more names produce a submenu: the header becomes generic, a Default entry is
            // added or replaced, and the items are sorted by Tag.
            if (connetionTypes.Count > 1)
            {
                RemoveConnectionsCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(LocalizationStrings.ShapeMenuRemoveConnections);
                connetionTypes[BelridorEnum.GetValueString(ParentConnectionType.Default)] = new CanvasMenuItemViewModel(BelridorEnum.GetValueString(ParentConnectionType.Default),
                    RemoveConnections, ParentConnectionType.Default);
                return connetionTypes.Values.OrderBy(menuItem => menuItem.Tag);
            }

            // Otherwise no submenu is returned and only the header changes. For example, two
            // selected devices on the same QS wired link give two collected connections but one
            // name, so the plural header with that name is used.
            if (deviceConnections.Count > 1)
            {
                RemoveConnectionsCommand.Header = VisualIdManager.GetManager().GetString(LocalizationStrings.ShapeMenuRemoveDeviceLinkConnections, connetionTypes.First().Key);
            }
            else if (connetionTypes.Count > 0)
            {
                // Exactly one connection was collected, so the singular header is used.
                RemoveConnectionsCommand.Header = VisualIdManager.GetManager().GetString(LocalizationStrings.ShapeMenuRemoveConnection, connetionTypes.First().Key);
            }
            else
            {
                // Nothing removable was found, so the generic choose header is shown.
                RemoveConnectionsCommand.Header = VisualIdManager.GetManager().GetString(LocalizationStrings.ShapeMenuChooseRemoveConnection);
            }

            return null;
        }

        /// <summary>
        /// A power supply output that powers at least one device that is not a shade enclosure
        /// device reports the first type of the link derived from it, or null when no link exists.
        /// Every other connection reports its own first type, and First throws when that list is
        /// empty.
        /// </summary>
        private ConnectionType GetConnectionType(IConnection connection)
        {
            if (connection is PowerSupplyOutput)
            {
                if (((PowerSupplyOutput)connection).ObservableAssignedPowerDrawnDevices.Any(d => !d.IsShadeEnclosureDevice()))
                {
                    var link = connection.GetLinkFromConnection();
                    return link != null ? link.ConnectionTypes.First() : null;
                }
            }

            return connection.ConnectionTypes.First();
        }
    }
}
