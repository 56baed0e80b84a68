/*
 * Extends the design composer by placing the device link summary view in DeviceLinkRegion, which
 * is docked below the navigation tree in the left panel, and naming that view
 * DeviceLinkSummaryView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Design
{
    internal class HWQSDesignViewComposer : DesignViewComposer
    {
        public HWQSDesignViewComposer(DesignViewModel designViewModel, ViewComposer<DeviceLinkSummaryViewModel, DeviceLinkSummaryView> deviceLinkSummaryViewModelComposer)
            : base(designViewModel)
        {
            AddViewComposerToRegion("DeviceLinkRegion", deviceLinkSummaryViewModelComposer);
            deviceLinkSummaryViewModelComposer.ViewName = "DeviceLinkSummaryView";
        }
    }
}
