/*
 * Builds the activation screen around its view model. Two child composers fill named regions, the
 * download-activation-app view is registered as a pop-up, and each child composer is given its
 * view name.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate;

public class ActivateDevicesTreeViewComposer : CompositeViewComposer<ActivateDevicesTreeView>
{
    public ActivateDevicesTreeViewComposer(ActivateDevicesTreeViewModel activateDevicesTreeViewModel, ViewComposer<IdentifyDevicesTreeViewModel, IdentifyDevicesTreeView> identifyDevicesTreeViewComposer, ViewComposer<Q96IdentifyDevicesViewModel, Q96IdentifyDevicesView> q96IdentifyDevicesTreeViewComposer) : base(activateDevicesTreeViewModel)
    {
        AddViewComposerToRegion("IdentifyDevicesTreeRegion", identifyDevicesTreeViewComposer);
        AddViewComposerToRegion("Q96IdentifyDevicesRegion", q96IdentifyDevicesTreeViewComposer);

        RegisterViewAsPopUp<DownloadActivationAppViewModel, DownloadActivationAppView>("DownloadActivationAppView", null);
        // The view names are assigned only after both composers have been added to their regions.
        identifyDevicesTreeViewComposer.ViewName = "IdentifyDevicesTreeView";
        q96IdentifyDevicesTreeViewComposer.ViewName = "Q96IdentifyDevicesView";
    }
}
