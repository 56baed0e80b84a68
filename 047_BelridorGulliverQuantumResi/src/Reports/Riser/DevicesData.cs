/*
 * Collects the devices a riser diagram needs, grouped by area. It keeps separate maps from area to
 * processors, wireless, limelight, wired and ancillary devices and ancillary model infos, plus a
 * two-level map from each link to its areas and their devices. Builders fill the maps through the
 * Add methods, each of which creates an area's list the first time that area is seen.
 * InitializeForEmptyAreas then gives every area in Areas an empty list in each device map and in
 * every link map that exists at that moment, so Areas and the links must be filled before it is
 * called. The Has methods check for both a missing key and an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    /// <summary>
    /// Device data for Area
    /// </summary>
    public class DevicesData
    {
        /// <summary>
        /// Area list
        /// </summary>
        public IList<ProjectDomainObjectBase> Areas { get; private set; }

        /// <summary>
        /// Area processors
        /// </summary>
        public IDictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>> Processors { get; private set; }

        /// <summary>
        /// Wireless devices key'ed by area
        /// </summary>
        public IDictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>> WirelessDevies { get; private set; }

        /// <summary>
        /// Limelight devices key'ed by area
        /// </summary>
        public IDictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>> LimelightDevices { get; private set; }

        /// <summary>
        /// Ancillary device model info key'ed by area
        /// </summary>
        public IDictionary<ProjectDomainObjectBase, IList<ModelInfo>> AncillaryModelInfos { get; private set; }

        /// <summary>
        /// Ancillary devices key'ed by area
        /// </summary>
        public IDictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>> AncillaryDevices { get; private set; }

        /// <summary>
        /// Wired devices key'ed by area
        /// </summary>
        public IDictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>> WiredDevices { get; private set; }

        /// <summary>
        /// Key -> <see cref="LinkPlaceholder"/>/<see cref="Link"/>  
        /// Value -> Hierarchy of <see cref="ProjectType.Area"/> containing <see cref="ProjectType.Device"/>
        /// Represents device that are part of links.
        /// </summary>
        public IDictionary<IRiserLinkData, IDictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>>> LinkConnectedDevices { get; private set; }

        /// <summary>
        /// Every collection starts empty and non-null, and the private setters keep these same
        /// instances for the object's lifetime, so callers may hold references to them.
        /// </summary>
        public DevicesData()
        {
            Areas = new List<ProjectDomainObjectBase>();
            Processors = new Dictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>>();
            WirelessDevies = new Dictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>>();
            AncillaryModelInfos = new Dictionary<ProjectDomainObjectBase, IList<ModelInfo>>();
            AncillaryDevices = new Dictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>>();
            LimelightDevices = new Dictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>>();
            WiredDevices = new Dictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>>();
            LinkConnectedDevices = new Dictionary<IRiserLinkData, IDictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>>>();
        }

        /// <summary>
        /// Check if the area has wireless devices
        /// </summary>
        /// <param name="areaGDO"></param>
        public bool HasWirelessDevices(ProjectDomainObjectBase areaGDO)
        {
            // Checking the key first avoids the KeyNotFoundException the indexer would throw. An
            // area given an empty list by InitializeForEmptyAreas still returns false.
            return WirelessDevies.ContainsKey(areaGDO) && WirelessDevies[areaGDO].Any();
        }

        /// <summary>
        /// Check if the area has limelight devices
        /// </summary>
        /// <param name="areaGDO"></param>
        /// <returns></returns>
        public bool HasLimelightDevices(ProjectDomainObjectBase areaGDO)
        {
            return LimelightDevices.ContainsKey(areaGDO) && LimelightDevices[areaGDO].Any();
        }

        /// <summary>
        /// Check if the area has wired devices
        /// </summary>
        /// <param name="areaGDO"></param>
        /// <returns></returns>
        public bool HasWiredDevices(ProjectDomainObjectBase areaGDO)
        {
            return WiredDevices.ContainsKey(areaGDO) && WiredDevices[areaGDO].Any();
        }

        /// <summary>
        /// Check if the area has ancillary devices
        /// </summary>
        /// <param name="areaGDO"></param>
        /// <returns></returns>
        public bool HasAncillaryDevices(ProjectDomainObjectBase areaGDO)
        {
            return AncillaryDevices.ContainsKey(areaGDO) && AncillaryDevices[areaGDO].Any();
        }

        /// <summary>
        /// Check if the area has ancillary model info
        /// </summary>
        /// <param name="areaGDO"></param>
        /// <returns></returns>
        public bool HasAncillaryModelInfos(ProjectDomainObjectBase areaGDO)
        {
            return AncillaryModelInfos.ContainsKey(areaGDO) && AncillaryModelInfos[areaGDO].Any();
        }
        /// <summary>
        /// Check if the area has unconnected or wireless devices
        /// </summary>
        /// <param name="areaGDO"></param>
        /// <returns>True if the area has any unconnected or wireless devices; otherwise, false</returns>
        public bool HasUnconnectedOrWirelessDevices(ProjectDomainObjectBase areaGDO)
        {
            // True if any of these five per-area collections has an entry; Processors and
            // link-connected devices are not part of this check.
            return HasWirelessDevices(areaGDO) || HasLimelightDevices(areaGDO) || HasWiredDevices(areaGDO) || HasAncillaryDevices(areaGDO) || HasAncillaryModelInfos(areaGDO);
        }

        internal void InitializeForEmptyAreas()
        {
            // Processors is left out of this padding, so an area with no processor still has no
            // Processors key afterwards.
            Areas.ForEach(
                area =>
                    {
                        // UnConnected devices
                        if (!WirelessDevies.ContainsKey(area))
                        {
                            // Only missing keys are added, so lists already filled by the Add
                            // methods are left untouched and a second call adds nothing.
                            WirelessDevies.Add(area, new List<ProjectDomainObjectBase>());
                        }

                        if (!LimelightDevices.ContainsKey(area))
                        {
                            LimelightDevices.Add(area, new List<ProjectDomainObjectBase>());
                        }

                        if (!WiredDevices.ContainsKey(area))
                        {
                            WiredDevices.Add(area, new List<ProjectDomainObjectBase>());
                        }

                        if (!AncillaryDevices.ContainsKey(area))
                        {
                            AncillaryDevices.Add(area, new List<ProjectDomainObjectBase>());
                        }

                        if (!AncillaryModelInfos.ContainsKey(area))
                        {
                            AncillaryModelInfos.Add(area, new List<ModelInfo>());
                        }

                        // Linked devices
                        LinkConnectedDevices.Values.ForEach(linkedDevices =>
                                                                {
                                                                    if (!linkedDevices.ContainsKey(area))
                                                                    {
                                                                        linkedDevices.Add(area, new List<ProjectDomainObjectBase>());
                                                                    }
                                                                });
                    });
        }

        /// <summary>
        /// Add an area's processor.
        /// </summary>
        /// <param name="area">Area</param>
        /// <param name="device">Processor</param>
        public void AddProcessor(ProjectDomainObjectBase area, ProjectDomainObjectBase device)
        {
            AddDevice(Processors, area, device);
        }

        /// <summary>
        /// Add an area's wireless device.
        /// </summary>
        /// <param name="area">Area</param>
        /// <param name="device">Wireless Device</param>
        public void AddWirelessDevice(ProjectDomainObjectBase area, ProjectDomainObjectBase device)
        {
            AddDevice(WirelessDevies, area, device);
        }

        /// <summary>
        /// Add an area's limelight device.
        /// </summary>
        /// <param name="area">Area</param>
        /// <param name="device">Limelight Device</param>
        public void AddLimelightDevice(ProjectDomainObjectBase area, ProjectDomainObjectBase device)
        {
            AddDevice(LimelightDevices, area, device);
        }

        /// <summary>
        /// Add an area's ancillary model info.
        /// </summary>
        /// <param name="area">Area</param>
        /// <param name="modelInfo">Ancillary Model info</param>
        public void AddAncillaryModelInfo(ProjectDomainObjectBase area, ModelInfo modelInfo)
        {
            // A null model info is ignored entirely, so the area gets no list from this call.
            if (modelInfo != null)
            {
                if (!AncillaryModelInfos.ContainsKey(area))
                {
                    // The same create-on-first-use rule as AddDevice, applied to a ModelInfo list.
                    AncillaryModelInfos[area] = new List<ModelInfo>();
                }
                AncillaryModelInfos[area].Add(modelInfo);
            }
        }

        /// <summary>
        /// Add an area's ancillary device
        /// </summary>
        /// <param name="area">Area</param>
        /// <param name="device">Ancillary Device</param>
        public void AddAncillaryDevice(ProjectDomainObjectBase area, ProjectDomainObjectBase device)
        {
            AddDevice(AncillaryDevices, area, device);
        }

        /// <summary>
        /// Add an area's wired device
        /// </summary>
        /// <param name="area">Area</param>
        /// <param name="device">Wired Device</param>
        public void AddWiredDevice(ProjectDomainObjectBase area, ProjectDomainObjectBase device)
        {
            AddDevice(WiredDevices, area, device);
        }

        public void AddLinkConnectedDevice(Link link, ProjectDomainObjectBase area, ProjectDomainObjectBase device)
        {
            // Finds the existing entry for this exact link. The cast to RiserActualLinkData runs
            // only after the connection type check passes, because && stops at a false first
            // operand. The search is linear over all link keys.
            var linkData = LinkConnectedDevices.Keys.FirstOrDefault(
                data => data.LinkConnecitonType == RiserLinkConnectionType.Actual && ((RiserActualLinkData)data).Link == link);
            if (linkData == null)
            {
                linkData = new RiserActualLinkData(link);
                // On the first device for this link a fresh area map is created, so the link
                // appears once no matter how many devices follow.
                LinkConnectedDevices[linkData] = new Dictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>>();
            }
            // Reuses AddDevice, so the link's inner area map gets the same create-on-first-use
            // list as the per-area maps.
            AddDevice(LinkConnectedDevices[linkData], area, device);
        }

        public void AddLinkConnectedDevice(LinkType linkType, ProjectDomainObjectBase area, ProjectDomainObjectBase device)
        {
            // Placeholder links are shared per LinkType: every device added with the same link
            // type lands under one RiserPlaceholderLinkData key.
            var linkData = LinkConnectedDevices.Keys.FirstOrDefault(data => data.LinkConnecitonType == RiserLinkConnectionType.PlaceHolder && data.LinkType == linkType);
            if (linkData == null)
            {
                linkData = new RiserPlaceholderLinkData(linkType);
                LinkConnectedDevices[linkData] = new Dictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>>();
            }
            AddDevice(LinkConnectedDevices[linkData], area, device);
        }

        /// <summary>
        /// Appends the device to the area's list, creating the list on first use. Duplicates are
        /// not checked, so adding the same device twice lists it twice. A null area throws
        /// ArgumentNullException from the Dictionary's ContainsKey.
        /// </summary>
        private void AddDevice(IDictionary<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>> areaDeviceMap,
                                    ProjectDomainObjectBase area, ProjectDomainObjectBase device)
        {
            if (!areaDeviceMap.ContainsKey(area))
            {
                areaDeviceMap[area] = new List<ProjectDomainObjectBase>();
            }
            areaDeviceMap[area].Add(device);
        }
    }
}
