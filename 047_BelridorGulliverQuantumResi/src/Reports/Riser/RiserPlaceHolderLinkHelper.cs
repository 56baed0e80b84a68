/*
 * Computes static riser state from the current project: whether placeholder links are needed,
 * whether a power panel is present, and which link types the riser shows. Refresh is the only
 * place these properties are set, so it must run before they are read. In placeholder mode, the
 * link types come from each visible device's connection info through GetPlaceHolderLinkType.
 * Otherwise they come from the project's existing links.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public static class RiserPlaceHolderLinkHelper
    {
        public static bool CreatePlaceHolderLinks { get; private set; }
        /// <summary>
        /// Null whenever real links are used; only computed in placeholder mode.
        /// </summary>
        public static bool? ProjectContainsPanel { get; private set; }

        public static IEnumerable<LinkType> SupportedLinkTypes { get; private set; }

        public static void Refresh()
        {
            Project project = Project.Fetch();

            // Placeholder mode is chosen when no canvas-supported link in any domain has an
            // assigned node whose parent is something other than a Processor, so links touching
            // only processors count as unwired.
            CreatePlaceHolderLinks = !project.GetDomains()
                .SelectMany(domain => domain.GetLinks()).Any(link => link.LinkInfo.LinkType.IsCanvasConnectionSupported() && link.GetAssignedLinkNodes().Any(ln => !(ln.BelridorParent is Processor)));

            List<Area> templateAndNonTemplatedAreas = project.GetRootArea().GetAllTemplatesAndNonTemplatedAreas();
            // These are deferred LINQ queries, so the areas are walked again each time devices,
            // controlStations or sensors is enumerated below.
            var devices = templateAndNonTemplatedAreas.SelectMany(area => area.GetEnclosures()).Where(device => RiserUtility.CanShowDeviceInRiser(device));
            var controlStations = templateAndNonTemplatedAreas.SelectMany(area => area.GetControlStations()).Where(device => RiserUtility.CanShowDeviceInRiser(device));
            var sensors = templateAndNonTemplatedAreas.SelectMany(area => area.GetSensors()).Where(device => RiserUtility.CanShowDeviceInRiser(device));

            if (CreatePlaceHolderLinks)
            {
                ProjectContainsPanel = devices.Any(enclosure => enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel());
                SupportedLinkTypes = GetPlaceHolderLinkTypes(devices, controlStations, sensors);
            }
            else
            {
                ProjectContainsPanel = null;
                // Distinct is deferred, so this query runs against ObservableLinks when
                // SupportedLinkTypes is read, unless the ToList below copies it first.
                SupportedLinkTypes = project.GetRootAreaParent().ObservableLinks.Select(link => link.LinkInfo.LinkType).Distinct();
            }

            if (devices.Any(e => RiserUtility.IsCCXorKNETConnectableDevice(e)) ||
                controlStations.Any(cs => RiserUtility.IsCCXorKNETConnectableDevice(cs)))
            {
                 List <LinkType> linkType = SupportedLinkTypes.Where(t => t != LinkType.SmartBridgeWireLink).ToList();
                 linkType.Add(LinkType.SmartBridgeWireLink);  
                   SupportedLinkTypes = linkType;
            }
        }

        private static IEnumerable<LinkType> GetPlaceHolderLinkTypes(
            IEnumerable<Enclosure> enclosures,
            IEnumerable<ControlStation> controlStations,
            IEnumerable<Sensor> sensors)
        {
            // Union drops duplicate ConnectionInfo objects before mapping, and a device whose
            // connections match no rule contributes LinkType.None.
            var info = enclosures.Select(d => ((IGraphicalDomainObject)d.DefaultAssignedGraphicalObject).ConnectionInfo).Union(
                     controlStations.Select(d => ((IGraphicalDomainObject)d.DefaultAssignedGraphicalObject).ConnectionInfo)).Union(
                     sensors.Select(d => ((IGraphicalDomainObject)d.DefaultAssignedGraphicalObject).ConnectionInfo)).Select(
                     info => GetPlaceHolderLinkType(info));

            return info.Distinct();
        }

        /// <summary>
        /// Takes candidates in priority order: the first canvas-supported processor-wired link,
        /// else PowCommLink if any processor link is a PegasusLink, else every canvas-supported
        /// connectable type. The candidates then collapse to one type, with QS or MyRoom first,
        /// then power panel, DeviceBusLink and PowCommLink. For example, {PowCommLink,
        /// DeviceBusLink} gives DeviceBusLink, and an empty set gives None.
        /// </summary>
        public static LinkType GetPlaceHolderLinkType(ConnectionInfo connectionInfo)
        {
            var result = LinkType.None;
            IEnumerable<LinkType> linkConnections = null;

            Link link = connectionInfo.GetProcessorWiredLinkConnections().OfType<Link>().FirstOrDefault(l => l.LinkInfo.LinkType.IsCanvasConnectionSupported());
            if (link != null)
            {
                linkConnections = new List<LinkType>() { link.LinkInfo.LinkType };
            }
            else if (connectionInfo.GetAllProcessorLinkConnections().OfType<PegasusLink>().Any())
            {
                linkConnections = new List<LinkType>() { LinkType.PowCommLink };
            }
            else
            {
                linkConnections = connectionInfo.ConnectableConnectionTypes.OfType<LinkConnection>().Where(conn => conn.LinkType.IsCanvasConnectionSupported()).Select(conn => conn.LinkType);
            }

            if (linkConnections.Any())
            {
                if (linkConnections.Any(type => type.IsMyRoomOrQSLink()))
                {
                    result = LinkType.QSLink;
                }
                else if (linkConnections.Any(type => type.IsPowerPanelLink()))
                {
                    result = LinkType.ContactClosure;
                }
                else if (linkConnections.Any(type => type == LinkType.DeviceBusLink))
                {
                    result = LinkType.DeviceBusLink;
                }
                else if (linkConnections.Any(type => type == LinkType.PowCommLink))
                {
                    result = LinkType.PowCommLink;
                }
            }
            return result;
        }
    }
}
