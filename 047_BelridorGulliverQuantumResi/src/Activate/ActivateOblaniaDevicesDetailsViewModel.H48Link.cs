/*
 * Written here (not in the first commit): the base's GetDevicesNodesOnH48Link, which the Oblania
 * activation lacks. ActivateDevicesDetailsBase asks for it only when the selected node is on an H48
 * link; the nodes are the activated devices of the selected node's link that carry the serial number,
 * as the base's rule for other links reads them.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public partial class ActivateOblaniaDevicesDetailsViewModel
    {
        protected override List<LinkNodeModelView> GetDevicesNodesOnH48Link(uint serialNumber)
        {
            return (SelectedModelView as LinkNodeModelView)?.DeviceNodesOnAssignedLinkFiltered
                .Where(p => p.DeviceModelView.SerialNumber == serialNumber && p.DeviceModelView.IsActivated).ToList()
                ?? new List<LinkNodeModelView>();
        }
    }
}
