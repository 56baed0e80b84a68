/*
 * Places two child composers into regions of SecurityModeView: tree-and-grid into the
 * preset-assignment region, detail into the detail region.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class SecurityModeViewComposer :
        CompositeViewComposer<SecurityModeView>
    {
        public SecurityModeViewComposer(SecurityModeViewModel securityModeViewModel,
          ViewComposer<SecurityModeDetailViewModel, SecurityModeDetailView> securityModeDetailViewComposer,
          SecurityModeTreeAndGridViewComposer securityModeTreeAndGridViewComposer)
          : base(securityModeViewModel)
        {
            // Keys come from nameof, so a region member that doesn't exist stops the build.
            AddViewComposerToRegion(nameof(SecurityModeView.PresetAssignmentTreeAndGridRegion),
               securityModeTreeAndGridViewComposer);
            AddViewComposerToRegion(nameof(SecurityModeView.SecurityModeDetailRegion),
               securityModeDetailViewComposer);
            // Each child composer is named after the view it supplies.
            securityModeTreeAndGridViewComposer.ViewName = "SecurityModeAssignmentTreeAndGridView";
            securityModeDetailViewComposer.ViewName = nameof(SecurityModeDetailView);
        }
    }
}
