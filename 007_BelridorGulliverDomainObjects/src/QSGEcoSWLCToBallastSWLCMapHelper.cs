/*
 * Finds every control station device of one class type in the project's leaf areas. It pairs the
 * smart switch legs on that device's own controllers with the first switch-leg controller of each
 * device linked beneath it, position by position. The pairing follows the order of the device's
 * controller collection and of the link's assigned nodes, so a change in either order changes
 * which ballast gets which leg.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class QSGEcoSWLCToBallastSWLCMapHelper
    {
        public static void UpateAssignedSWLCOfSmartSwitchlegAssignedOnQSGEco()

        {
            var qSGEcoDevices = Project.Fetch().GetRootArea().GetAllLeafAreas(false).SelectMany(area => area.GetAllControlStationDevices())
                                                                               .Where(device => (int)device.DeviceClassType == 33685761);

            foreach (var device in qSGEcoDevices)
            {
                UpateAssignedSWLCOfSmartSwitchleg(device);
            }
        }

        private static void UpateAssignedSWLCOfSmartSwitchleg(ControlStationDevice qSGEco)
        {
            // Controllers with no leg or a non-smart leg are dropped. So an index here is a
            // position among smart legs, not a controller position on the device.
            var smartSWList = qSGEco.ObservableSwitchLegControllers.Select(swlc => swlc.AssignedSwitchLeg)
                                                                   .Where(switchleg => switchleg != null && switchleg.IsSmartLoad)
                                                                   .ToList();
            var ballastSWLCList = GetAllSwitchlegControllersOfBallasts(qSGEco);

            // Iterating based on minimum count to handle case where controlstation or ballast might have additional SWLC
            for (int index = 0; index < smartSWList.Count && index < ballastSWLCList.Count; index++)
            {
                // Example: with three smart legs and two ballast controllers, legs 0 and 1 are
                // assigned and the third is left alone.
                ballastSWLCList[index].AssignSwitchLeg(smartSWList[index]);
            }
        }

        private static List<SwitchLegController> GetAllSwitchlegControllersOfBallasts(ControlStationDevice qSGEco)
        {
            // First throws if the device has no link-owner child node. The cast needs each linked
            // node's parent to be a DomainDeviceBase, and indexing needs it to have at least one
            // controller.
            return qSGEco.ChildLinkNodes.First(linkNode => linkNode.LinkNodeInfo.IsLinkOwner)
                                        .LinkAssignedTo.GetAssignedLinkNodes()// Trick - Dont use getAllAssignedChildLinkNodes(); Here it need to fetch only the nearest SWLC's
                                        .Where(linkNode => !linkNode.LinkNodeInfo.IsLinkOwner)
                                        .Select(linkNode => (DomainDeviceBase)linkNode.BelridorParent)
                                        .Select(device => device.ObservableSwitchLegControllers[0])
                                        .ToList();
        }
    }
}
