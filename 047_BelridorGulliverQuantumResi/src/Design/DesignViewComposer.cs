/*
 * Composes the design workspace: it picks the starting tab, wires the three tabbed regions named
 * in the view's markup to views for each action, and registers the pop-ups for toolbox editing,
 * assignment and quick entry. Each region configurator is virtual, so product variants can add
 * tabs after calling the base version. The tab actually shown prefers the view state manager's
 * remembered selection over the default set in the constructor.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.QuantumResi.Design;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class DesignViewComposer : ActionSelectCompositeViewComposer<DesignView, DesignAction>
    {
        public DesignViewComposer(DesignViewModel designViewModel)
            : base(designViewModel)
        {
            // Radiora3 projects start on their loads tab (DefineLights, as getLoadsTab gives) and all
            // other products on DefineControls; this value is used only when the view state manager has no selection.
            SelectedTab = GulliverConfiguration.Instance.ProductType == ProductType.RadioRA2 ?  DesignAction.DefineLights : DesignAction.DefineControls;

            // These region names must match the RegionName values in DesignView.xaml.
            RegisterTabbedRegion("ConfigurationRegion", ConfigureConfigurationRegion);
            RegisterTabbedRegion("DetailsRegion", ConfigureDetailsRegion);
            RegisterTabbedRegion("NavigationRegion", ConfigureNavigationRegion);

            // Each pop-up key joins the action's ToString with the EditToolBoxView suffix, so
            // renaming an action changes the key.
            RegisterViewAsPopUp<EditDeviceToolBoxViewComposer>(DesignAction.DefineControls.ToString() + "EditToolBoxView");
            RegisterViewAsPopUp<EditEquipmentToolBoxViewComposer>(DesignAction.DefineEquipment.ToString() + "EditToolBoxView");
            RegisterViewAsPopUp<AssignmentViewModel, AssignmentView>("AssignmentView");
            RegisterViewAsPopUp<QuickEntryViewModel, QuickEntryView>("QuickEntryView");
        }
        public override void Initialize()
        {
            base.Initialize();
            // The assignment dialog is prepared after base initialization, under the same
            // AssignmentView key that the constructor registers as a pop-up.
            this.ServiceLocator.GetDialogService().PrepareDialog("AssignmentView");        }

        protected override DesignAction SelectedTab
        {
            // A read falls back to the base value when the state manager instance is null or holds
            // no selection; a write always goes to the base.
            get { return ViewStateManager.Instance?.SelectedTab ?? base.SelectedTab; }
            set { base.SelectedTab = value; }
        }

        protected virtual DesignAction getLoadsTab()
        {
            // Picks the one action key shared by the loads configuration tab and the loads details
            // tab: DefineLights for RadioRa3 products, DefineLoads otherwise, so both panels
            // switch together.
            return GulliverConfiguration.Instance.ProductType.IsRadioRa3Product() ? DesignAction.DefineLights : DesignAction.DefineLoads;
        }
        protected virtual void ConfigureNavigationRegion(TabSelectCompositeViewComposer<DesignView, DesignAction>.TabbedRegion region)
        {
            // The area tree is registered as the region's default, while the link tree and
            // subsystem views are tied to their own actions.
            region.RegisterDefault<DesignAreaTreeViewComposer>("DesignLeftNavAreaTree");
            region.RegisterTab<LinkTreeViewComposer>(DesignAction.DefineLinkAssignment, "DesignLeftNavLinkTree");
            region.RegisterTab<SubsystemLeftViewComposer>(DesignAction.DefineSubsystem, "SubsystemLeftView");
        }

        protected virtual void ConfigureConfigurationRegion(TabSelectCompositeViewComposer<DesignView, DesignAction>.TabbedRegion region)
        {
            region.RegisterTab<ToolBoxViewComposer>(DesignAction.DefineControls, "ToolBoxView");
            region.RegisterTab<EquipmentToolBoxViewComposer>(DesignAction.DefineEquipment, "EquipmentToolBoxView");
            region.RegisterTab<LoadsConfigurationViewComposer>(getLoadsTab(), "LoadsConfigurationView");
            region.RegisterTab<ShadeConfigurationViewModel, ShadeConfigurationView>(DesignAction.DefineShades, "ShadeConfigurationView");
        }

        protected virtual void ConfigureDetailsRegion(TabSelectCompositeViewComposer<DesignView, DesignAction>.TabbedRegion region)
        {
            region.RegisterTab<DevicesViewComposer>(DesignAction.DefineControls, "DevicesView");
            // Controls and equipment both use DevicesViewComposer under the same view name.
            region.RegisterTab<DevicesViewComposer>(DesignAction.DefineEquipment, "DevicesView");
            region.RegisterTab<LoadsDetailsViewComposer>(getLoadsTab(), "LoadsDetailsView");
            region.RegisterTab<ShadeDetailViewComposer>(DesignAction.DefineShades, "ShadeDetailView");
            region.RegisterTab<LinkAssignmentDetailsViewComposer>(DesignAction.DefineLinkAssignment, "LinkAssignmentDetailsView");
            region.RegisterTab<LineItemsViewComposer>(DesignAction.DefineLineItems, "LineItemsView");
            region.RegisterTab<AreaFunctionDetailsViewComposer>(DesignAction.DefineAreaFunctions, "AreaFunctionDetailsView");
            region.RegisterTab<SubsystemDetailsViewComposer>(DesignAction.DefineSubsystem, "SubsystemDetailsView");
        }
    }
}
