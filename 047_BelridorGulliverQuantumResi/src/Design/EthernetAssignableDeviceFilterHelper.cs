/*
 * Written from its callers (declared nowhere in the first commit): the Ethernet assignment tree of the link
 * assignment screen (LinkAssignableItemsTreeViewModel and its converters), as LinkAssignableDeviceFilterHelper
 * serves the link trees. A device is listed when it can go on an Ethernet node (EthernetModelView.IsAssignableOnEthernet)
 * and, unless assigned items are shown, is on none yet. An area reports true when every listed device is on the
 * selected node, false when none is, and null when some are.
 */
using System.Linq;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public static class EthernetAssignableDeviceFilterHelper
    {
        public static bool DoesDeviceFilter(DeviceModelViewBase device, bool includeAssignedItems)
        {
            return device != null
                && EthernetModelView.IsAssignableOnEthernet(device)
                && (includeAssignedItems || !EthernetModelView.IsAssignedOnEthernet(device));
        }

        public static bool IsAnyDeviceInAreaAvailableForAssignment(AreaModelView areaModelView, bool includeAssignedItems)
        {
            return areaModelView != null
                && areaModelView.AllAssignableOnCommunicationLink.Any(device => DoesDeviceFilter(device, includeAssignedItems));
        }

        public static bool IsDeviceAssignedOnSelectedEthernet(DeviceModelViewBase device, EthernetModelView ethernet)
        {
            return ethernet != null && ethernet.IsAssignedOnThisEthernetNode(device);
        }

        public static bool? AreAllDeviceUnderAreaAssigned(AreaModelView areaModelView, EthernetModelView ethernet, bool includeAssignedItems)
        {
            bool anyAssigned = false;
            bool anyUnassigned = false;
            foreach (DeviceModelViewBase device in areaModelView.AllAssignableOnCommunicationLink.Where(device => DoesDeviceFilter(device, includeAssignedItems)))
            {
                if (IsDeviceAssignedOnSelectedEthernet(device, ethernet))
                {
                    anyAssigned = true;
                }
                else
                {
                    anyUnassigned = true;
                }
            }
            if (anyAssigned && anyUnassigned)
            {
                return null;
            }
            return anyAssigned;
        }
    }
}
