/*
 * Builds the connection choices shown when a connection is drawn from a source panel to a
 * destination device. Each choice is one ConnectionOptionsOverlayData entry grouping connection
 * types, an owner and connections. There are two paths. LV or QS DIN rail panels get one entry per
 * connection owner on the source enclosure, with DMX devices matched to DMX fixture loads. A QP2
 * with DBIs gets a single merged entry built from a sensor association and a processor-only link.
 * Both paths collect connections by asking the source enclosure for each connection type that the
 * destination's connectables support.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public static class MultipleConnectionOptionsOverlayData
    {
        #region Functions

        public static IList<ConnectionOptionsOverlayData> GetConnectionOverlayData(IGraphicalDomainObject sourceGraphicalDO, IGraphicalDomainObject destinationGraphicalDO)
        {
            var connectionOverlayData = new List<ConnectionOptionsOverlayData>();
            // The panel path is taken when either end is an LV or QS DIN rail panel, unless the
            // destination is an enclosure with an incoming Ethernet connection. A destination that
            // is not an enclosure counts as having none.
            if ((sourceGraphicalDO.IsLVOrQSDinRailPanel() || destinationGraphicalDO.IsLVOrQSDinRailPanel())
                && !((destinationGraphicalDO.GetAssociatedDomainObject() as Enclosure)?.HasIncomingEthernetConnection ?? false))
            {
                connectionOverlayData.AddRange(GetConnectionOverlayDataForQSDinRailPanel(sourceGraphicalDO, destinationGraphicalDO));
            }
            else if(sourceGraphicalDO.IsQP2WithDBIs())
            {
                connectionOverlayData.AddRange(GetConnectionOverlayDataForQP2WithDBIs(sourceGraphicalDO, GetConnectionResultsForQP2WithDBIs(sourceGraphicalDO, destinationGraphicalDO).ToList()));
            }
            // Returns an empty list when neither the panel case nor the QP2 case applies.
            return connectionOverlayData;
        }

        /// <summary>
        /// This overload takes precomputed connection results. Only a QP2-with-DBIs source yields
        /// any entry; every other source gets an empty list.
        /// </summary>
        public static IList<ConnectionOptionsOverlayData> GetConnectionOverlayData(IGraphicalDomainObject sourceGraphicalDO, List<ConnectionResult> connections)
        {
            var connectionOverlayData = new List<ConnectionOptionsOverlayData>();

            if ((sourceGraphicalDO).IsQP2WithDBIs())
            {
                connectionOverlayData.AddRange(GetConnectionOverlayDataForQP2WithDBIs(sourceGraphicalDO, connections));
            }

            return connectionOverlayData;
        }

        /// <summary>
        /// Gets the connection overlay data for the Source QSDin panel for all the connections present between. 
        /// The different types of the connections is then merged such that if a source QSDin has link or qs or uls 
        /// connection it can be sorted into a single list.
        /// </summary>
        private static List<ConnectionOptionsOverlayData> GetConnectionOverlayDataForQSDinRailPanel(IGraphicalDomainObject sourceGraphicalDO, IGraphicalDomainObject destinationGraphicalDO)
        {
            var connections = GetConnection(sourceGraphicalDO, destinationGraphicalDO);

            var connectionOverlayData = new List<ConnectionOptionsOverlayData>();
            // The second OrderBy replaces the first as the primary key, with the descending
            // position kept as the tie-breaker. Groups whose owner has processor info come first,
            // since false sorts before true, and then higher positions come first. For example,
            // non-processor owners at positions 1 and 3 plus a processor owner at 2 give the order
            // 2, 3, 1.
            var connectionGroup = connections.GroupBy(conn => conn.ConnectionOwner).OrderByDescending(group => (group.Key as IPanelComponent).Position).OrderBy(group => (group.Key as IPanelComponent)?.ComponentModelInfo.ProcessorInfo == null);

            bool isdestinationsFixture = ((GraphicalObjectBase)destinationGraphicalDO).GraphicalItemType.IsFixture();

            // These are the distinct load types of fixtures the destination can connect, used in
            // the DMX check below.
            var fixtureLoadTypes = destinationGraphicalDO.ConnectionInfo.GetConnectablesThatCanConnect().OfType<FixtureAssignment>().
                Select(fa => fa.AssignedFixture.LoadType).
                Distinct();
            EnclosureDevice enclosureDevice = null;

            foreach (var group in connectionGroup)
            {
                bool isValid = true;

                if (isdestinationsFixture)
                {
                    enclosureDevice = group.Key as EnclosureDevice;
                    if (enclosureDevice != null)
                    {
                        // A DIN_DMX512 device is offered only if some fixture load is DMX, and DMX
                        // loads are offered only to a DIN_DMX512 device. Owners that are not
                        // enclosure devices, and destinations that are not fixtures, are always
                        // kept.
                        if ((enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.DIN_DMX512 && !fixtureLoadTypes.Any(loadType => loadType.IsDMXLoad())) ||
                            (fixtureLoadTypes.Any(loadType => loadType.IsDMXLoad()) && enclosureDevice.EnclosureDeviceType != EnclosureDeviceType.DIN_DMX512))
                        {
                            isValid = false;
                        }
                    }
                }              

                if (isValid)
                {
                    // Each kept owner becomes one entry with the distinct types of all its
                    // connections.
                    connectionOverlayData.Add(new ConnectionOptionsOverlayData(group.SelectMany(conn => conn.ConnectionTypes).Distinct().ToList(), group.Key, group.ToList(), true));
                }
            }

            return connectionOverlayData;
        }

        /// <summary>
        /// Gets the connection options overlay data for the source QP2 with DBIs.
        /// </summary>
        private static List<ConnectionOptionsOverlayData> GetConnectionOverlayDataForQP2WithDBIs(IGraphicalDomainObject sourceGraphicalDO, List<ConnectionResult> connections)
        {
            var connectionOverlayData = new List<ConnectionOptionsOverlayData>();

            var connOverlayItems = new List<IConnection>();

            // The results are flattened, so the sensor association and link below can come from
            // any connection type's result.
            var cons = connections.SelectMany(c => c.Connections).ToList();
            IConnection connection = cons.OfType<DeviceSensorAssociation>().FirstOrDefault();
            if (connection != null)
            {
                connOverlayItems.Add(connection);
            }

            // Takes the first link whose devices all have a processor enclosure as parent. A link
            // with no devices also qualifies, because Any is false on an empty list.
            connection = cons.OfType<Link>().FirstOrDefault(item => !item.DevicesOnLink.Any(d => !(d.BelridorParent is Enclosure) || !((Enclosure)d.BelridorParent).IsProcessor));
            if (connection != null)
            {
                connOverlayItems.Add(connection);
            }

            if (connOverlayItems.Count > 0)
            {
                // Up to two connections, one sensor association and one link, are merged into one
                // entry owned by the source's domain object.
                connectionOverlayData.Add(new ConnectionOptionsOverlayData(connOverlayItems.SelectMany(conn => conn.ConnectionTypes).Distinct().ToList(), sourceGraphicalDO.GetAssociatedDomainObject() as IConnectionOwner, connOverlayItems));
            }

            if (connection == null && connOverlayItems.Count == 0)
            {
                // This fallback runs only when no sensor association or qualifying link was found.
                // The entry then has null types and carries the raw connection results instead.
                connectionOverlayData.Add(new ConnectionOptionsOverlayData(null, sourceGraphicalDO.GetAssociatedDomainObject() as IConnectionOwner ,connections));
            }

            return connectionOverlayData;
        }

        /// <summary>
        /// Gets the connections for the connectionTypes present between the source and destination graphical object.
        /// </summary>
        private static IEnumerable<IConnection> GetConnection(IGraphicalDomainObject sourceGraphicalDO, IGraphicalDomainObject destinationGraphicalDO)
        {
            // These are the distinct connection types supported by any connectable on the
            // destination. Only these types are requested from the source enclosure.
            var validConnectionTypes = destinationGraphicalDO.ConnectionInfo.GetConnectablesThatCanConnect().SelectMany(conn => conn.ConnectionTypes).Distinct();

            var sourceEnclosure = sourceGraphicalDO.GetAssociatedDomainObject() as Enclosure;

            var connections = new List<IConnection>();

            foreach (var connectionType in validConnectionTypes)
            {
                // The source is assumed to be an Enclosure; the cast gives null otherwise.
                connections.AddRange(sourceEnclosure.GetConnections(connectionType).Connections);
            }

            // Distinct drops a connection that was returned for more than one type, so it is
            // grouped only once.
            return connections.Distinct();
        }

        /// <summary>
        /// Gets the connection results for the given QP2 with DBIs.
        /// </summary>
        private static IEnumerable<ConnectionResult> GetConnectionResultsForQP2WithDBIs(IGraphicalDomainObject sourceGraphicalDO, IGraphicalDomainObject destinationGraphicalDO)
        {
            var validConnectionTypes = destinationGraphicalDO.ConnectionInfo.GetConnectablesThatCanConnect().SelectMany(conn => conn.ConnectionTypes).Distinct();

            var sourceEnclosure = sourceGraphicalDO.GetAssociatedDomainObject() as Enclosure;

            var connections = new List<ConnectionResult>();

            foreach (var connectionType in validConnectionTypes)
            {
                // Unlike GetConnection, this keeps one whole ConnectionResult per type instead of
                // flattening it. The QP2 path flattens these results itself.
                connections.Add(sourceEnclosure.GetConnections(connectionType));
            }

            return connections.Distinct();
        }

        #endregion
    }
}
