/*
 * Chooses which areas, domain objects, link nodes and links take part in BLEAP export and import.
 * A device qualifies when its BLEAP link node is assigned to a link that it does not own. A smart
 * lamp qualifies when it has any link. Areas, control stations and enclosures are kept when
 * something they contain qualifies.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.BLEActivation;

/// <summary>
/// This is an extension class for filtering some objects and associated links which shouldn't be in the ble.*2 export/import
/// </summary>
[BelridorLogging()]
internal static class BleapExportFilter
{
	/// <summary>
	/// An area is kept when it is visible and any of its leaf areas holds a qualifying smart lamp
	/// or device.
	/// </summary>
	internal static IEnumerable<Area> GetFilteredAreas(IEnumerable<Area> areas)
	{
		return areas.Where(area => IsVisibleArea(area) &&
			area.GetAllLeafAreas(true).Any(lArea => lArea.GetSmartLamps().Any(lamp => IsSmartLampFiltered(lamp)) ||
				lArea.GetAllDevices().Any(device => IsDeviceFiltered(device))));
	}

	internal static bool IsVisibleArea(Area area)
	{
		// For these product types, level-2 areas appear only when they are leaves; any other level
		// or product is always visible.
		if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && area.HierarchyLevel == 2)
		{
			return area.IsLeaf;
		}
		return true;
	}

	internal static IEnumerable<IDomainObject> GetFilteredDomainObjects(IEnumerable<IDomainObject> domainObjects)
	{
		IEnumerable<IDomainObject> filteredDomainObjects = new List<IDomainObject>();
		if (domainObjects.Any())
		{
			IDomainObject firstChild = domainObjects.First();
			// The first element decides the branch for the whole sequence, and OfType silently
			// drops elements of other types. Cases are tried top to bottom, so ChromaZone is
			// tested before Zone.
			switch (firstChild)
			{
				case ChromaZone:
					filteredDomainObjects = domainObjects.OfType<ChromaZone>().
						Where(zone => zone.GetLinksAssignedTo().Any(link => link.GetOwnerLinkNode() is PegasusLinkNode));
					break;

				case Zone:
					// A zone needs both an enclosure device and a link owned by a PegasusLinkNode.
					filteredDomainObjects = domainObjects.OfType<Zone>()
						.Where(zone => zone.GetDevicesAssignedTo().Any(device => device is EnclosureDevice) &&
							zone.GetLinksAssignedTo().Any(link => link.GetOwnerLinkNode() is PegasusLinkNode));
					break;

				case ControlStation:
					filteredDomainObjects = domainObjects.OfType<ControlStation>()
						.Where(controlStation => controlStation.ObservableControlStationDevices.Any(device => IsDeviceFiltered(device)));
					break;

				case Enclosure:
					filteredDomainObjects = domainObjects.OfType<Enclosure>()
						.Where(enclosure => enclosure.ObservableEnclosureDevices.Any(device => IsDeviceFiltered(device) && !device.GetAssignedZones().Any()));
					break;

				case DomainDeviceBase:
					filteredDomainObjects = domainObjects.OfType<DomainDeviceBase>().Where(device => IsDeviceFiltered(device));
					break;

				case SmartLamp:
					filteredDomainObjects = domainObjects.OfType<SmartLamp>().Where(lamp => IsSmartLampFiltered(lamp));
					break;

				// An unsupported first element, or a null one, leaves the result empty.
				case not null:
					Log.LogInformation("DomainObject [{DomainObjectId}] of type [{DomainObjectType}] is not supported in BLEAP.", firstChild.Id, firstChild.ObjectType);
					break;
			}
		}
		// An empty input gives an empty sequence; otherwise names are sorted ascending with
		// AlphaNumericStringComparer.
		return filteredDomainObjects.OrderBy(domainObject => domainObject.Name, new AlphaNumericStringComparer(inAscendingOrder: true));
	}

	private static bool IsSmartLampFiltered(SmartLampBase smartLamp)
	{
		return smartLamp.GetLinksAssignedTo().Any();
	}

	private static bool IsDeviceFiltered(DomainDeviceBase device)
	{
		// The device qualifies only with a link node that is assigned to a link whose owner it is
		// not.
		var isDeviceFiltered = device.BleapLinkNode != null && device.BleapLinkNode.LinkAssignedTo != null && !device.BleapLinkNode.LinkNodeInfo.IsLinkOwner;
		if (isDeviceFiltered)
		{
			if (device is EnclosureDevice && device.GetAssignedZones().Any())
			{
				return device.GetAssignedZones().Any();
			}
		}
		return isDeviceFiltered;
	}

	internal static IEnumerable<PegasusLinkNode> GetFilteredLinkNodes(IEnumerable<PegasusLinkNode> linkNodes)
	{
		List<PegasusLinkNode> filteredLinkNodes = new List<PegasusLinkNode>();
		// Only non-owner link nodes that have links are considered. Those whose parent is a device
		// must also pass IsDeviceFiltered, and any others are kept.
		foreach (var linkNode in linkNodes.Where(linkNode => !linkNode.LinkNodeInfo.IsLinkOwner && linkNode.GetLinksAssignedTo().Any()))
		{
			if (linkNode.BelridorParent is DomainDeviceBase device)
			{
				if (IsDeviceFiltered(device))
				{
					filteredLinkNodes.Add(linkNode);
				}
			}
			else
			{
				filteredLinkNodes.Add(linkNode);
			}
		}
		return filteredLinkNodes;
	}


	internal static IEnumerable<PegasusLink> GetFilteredLinks(IEnumerable<PegasusLink> links)
	{
		var filteredLinks = new List<PegasusLink>();
		foreach (var link in links)
		{
			foreach (var activatable in link.GetAssignedActivatables())
			{
				// Once a link is added, its remaining activatables are skipped, so each link
				// appears at most once. A link with no activatables is never added. For example,
				// activatables [lamp, device] add the link on the lamp alone.
				if (filteredLinks.Contains(link))
				{
					break;
				}
				if (activatable is DomainDeviceBase device)
				{
					if (IsDeviceFiltered(device))
					{
						filteredLinks.Add(link);
					}
				}
				else
				{
					filteredLinks.Add(link);
				}
			}
		}
		return filteredLinks;
	}

	/// <summary>
	/// LogT gives the logger a category type, because a static class cannot be used as a type
	/// argument.
	/// </summary>
	private static Microsoft.Extensions.Logging.ILogger<LogT> Log => BelridorLogging<LogT>.Log;
	private class LogT { }
}
