/*
 * Builds the occupancy group programming screen for the HWQS variant by placing child view
 * composers into named regions and switching which one is active. The switch follows the user
 * moving between preset and conditional programming. The shared base fills the preset selection
 * region and registers the timeout pop-up, then each subclass fills the properties and assignment
 * regions. Each child composer's ViewName must equal the name later passed to ActivateViewInRegion
 * for its region, because views are switched by name.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class HWQSOccupancyGroupProgrammingViewComposer : OccupancyGroupProgrammingBaseViewComposer
    {
        public HWQSOccupancyGroupProgrammingViewComposer(OccupancyGroupProgramingViewModel occupancyGroupProgramingViewModel,
                                                HWQSButtonPropertiesViewComposer hwqsOccupancyGroupPropertiesViewComposer,
                                                PresetSelectionViewComposer occupancyGroupPresetSelectionViewComposer,
                                                HWQSOccupancyGroupTreeAndGridViewComposer hwqsOccupancyGroupTreeAndGridViewComposer,
                                                AdvancedConditionalProgrammingViewComposer occupancyAdvancedConditionalProgrammingViewComposer,
                                                AdvancedConditionalTriggerSelectorViewComposer advancedConditionalTriggerSelectorViewComposer):
            base(occupancyGroupProgramingViewModel,occupancyGroupPresetSelectionViewComposer,advancedConditionalTriggerSelectorViewComposer)
        {
            // This runs after the base constructor, so the preset selection region is already
            // filled when the properties and assignment regions are added here.
            AddViewComposerToRegion(RegionNames.OccupancyGroupPropertiesRegion, hwqsOccupancyGroupPropertiesViewComposer);
            // The assignment region holds both the tree-and-grid composer and the conditional
            // programming composer; the trigger handlers below choose which one is shown.
            AddViewComposerToRegion(RegionNames.PresetAssignmentTreeAndGridRegion, hwqsOccupancyGroupTreeAndGridViewComposer,occupancyAdvancedConditionalProgrammingViewComposer);
            hwqsOccupancyGroupTreeAndGridViewComposer.ViewName = ViewNames.OccupancyGroupAssignmentTreeAndGridView;
            // The properties composer reuses the tree-and-grid view name, which does not clash
            // because it sits in a different region.
            hwqsOccupancyGroupPropertiesViewComposer.ViewName = ViewNames.OccupancyGroupAssignmentTreeAndGridView;
            occupancyAdvancedConditionalProgrammingViewComposer.ViewName = ViewNames.OccupancyAdvancedConditionalProgrammingView;
        }
    }
    public class OccupancyGroupProgrammingBaseViewComposer : AdvancedProgrammingViewComposer<OccupancyGroupProgrammingView>
    {
        public OccupancyGroupProgrammingBaseViewComposer(OccupancyGroupProgramingViewModel occupancyGroupProgramingViewModel, PresetSelectionViewComposer occupancyGroupPresetSelectionViewComposer, AdvancedConditionalTriggerSelectorViewComposer advancedConditionalTriggerSelectorViewComposer) : base(occupancyGroupProgramingViewModel)
        {
            AddViewComposerToRegion(RegionNames.OccupancyGroupPresetSelectionRegion,
                                            occupancyGroupPresetSelectionViewComposer,
                                            advancedConditionalTriggerSelectorViewComposer);
            occupancyGroupPresetSelectionViewComposer.ViewName = ViewNames.OccupancyGroupAssignmentTreeAndGridView;
            advancedConditionalTriggerSelectorViewComposer.ViewName = ViewNames.OccupancyAdvancedConditionalTriggerSelectorView;
            RegisterViewAsPopUp<TimeoutUpdatePopUpViewModel, TimeoutUpdatePopUpView>(ViewNames.TimeoutUpdatePopUpView);
        }

        /// <summary>
        /// With conditional programming selected, the trigger selector replaces the preset picker
        /// in the selection region. Otherwise the picker is shown; it was named with the
        /// tree-and-grid view name in the constructor.
        /// </summary>
        protected override void OnProgrammingModelChanged(bool isAdvancedConditionalProgrammingSelected)
        {
            if (isAdvancedConditionalProgrammingSelected)
            {
                ActivateViewInRegion(RegionNames.OccupancyGroupPresetSelectionRegion, ViewNames.OccupancyAdvancedConditionalTriggerSelectorView);
            }
            else
            {
                ActivateViewInRegion(RegionNames.OccupancyGroupPresetSelectionRegion, ViewNames.OccupancyGroupAssignmentTreeAndGridView);
            }
        }
        /// <summary>
        /// Deselecting a trigger returns the assignment region to the plain tree-and-grid view,
        /// while selecting one shows the conditional programming view instead.
        /// </summary>
        protected override void OnTriggerDESelected()
        {
            ActivateViewInRegion(RegionNames.PresetAssignmentTreeAndGridRegion, ViewNames.OccupancyGroupAssignmentTreeAndGridView);
        }
        protected override void OnTriggerSelected()
        {
            ActivateViewInRegion(RegionNames.PresetAssignmentTreeAndGridRegion, ViewNames.OccupancyAdvancedConditionalProgrammingView);
        }
    }
}
