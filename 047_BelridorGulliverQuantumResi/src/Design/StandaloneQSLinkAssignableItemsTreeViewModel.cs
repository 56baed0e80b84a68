/*
 * Standalone QS variant of the shared link-assignable tree: it passes null to the base
 * constructor, flags itself as a standalone product, and sends every unassignment down one base
 * overload whatever the link type.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using System.Windows;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class StandaloneQSLinkAssignableItemsTreeViewModel : LinkAssignableItemsTreeViewModel
    {
        public StandaloneQSLinkAssignableItemsTreeViewModel() : base(null)
        {
        }

        public override bool IsStandAloneProduct => true;

        /// <summary>
        /// The linkType argument is ignored; the device always goes to the two-argument base
        /// overload with true.
        /// </summary>
        protected override void UnassignDeviceFromLink(ModelInfo.LinkType linkType, DeviceModelViewBase device)
        {
            base.UnassignDeviceFromLink(device, true);
        }
    }
}
