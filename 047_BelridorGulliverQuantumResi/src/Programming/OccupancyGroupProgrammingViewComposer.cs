/*
 * Builds the standard occupancy group programming screen on the shared base layout, using the
 * general button properties and tree-and-grid composers. It fills the same regions with the same
 * view names as the HWQS composer. It also registers the in-fixture sensor sensitivity pop-up, so
 * that pop-up is available only in this variant, while the timeout pop-up comes from the base.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class OccupancyGroupProgrammingViewComposer : OccupancyGroupProgrammingBaseViewComposer
    {
        public OccupancyGroupProgrammingViewComposer(OccupancyGroupProgramingViewModel occupancyGroupProgramingViewModel,
                                                    ButtonPropertiesViewComposer occupancyGroupPropertiesViewComposer,
                                                    PresetSelectionViewComposer occupancyGroupPresetSelectionViewComposer,
                                                    OccupancyGroupTreeAndGridViewComposer occupancyGroupTreeAndGridViewComposer,
                                                    AdvancedConditionalProgrammingViewComposer occupancyAdvancedConditionalProgrammingViewComposer,
                                                    AdvancedConditionalTriggerSelectorViewComposer advancedConditionalTriggerSelectorViewComposer) :
            base(occupancyGroupProgramingViewModel, occupancyGroupPresetSelectionViewComposer, advancedConditionalTriggerSelectorViewComposer)
        {
            AddViewComposerToRegion(RegionNames.OccupancyGroupPropertiesRegion, occupancyGroupPropertiesViewComposer);
            // The tree-and-grid and conditional programming composers share the assignment region;
            // the base class switches between them by these view names when a trigger is selected
            // or deselected.
            AddViewComposerToRegion(RegionNames.PresetAssignmentTreeAndGridRegion, occupancyGroupTreeAndGridViewComposer, occupancyAdvancedConditionalProgrammingViewComposer);
            occupancyGroupTreeAndGridViewComposer.ViewName = ViewNames.OccupancyGroupAssignmentTreeAndGridView;
            occupancyGroupPropertiesViewComposer.ViewName = ViewNames.OccupancyGroupAssignmentTreeAndGridView;
            occupancyAdvancedConditionalProgrammingViewComposer.ViewName = ViewNames.OccupancyAdvancedConditionalProgrammingView;
            RegisterViewAsPopUp<InFixtureSensorSensitivityPopupViewModel, InFixtureSensorSensitivityPopupView>(ViewNames.InFixtureSensorSensitivityPopupView);

        }
    }
}
