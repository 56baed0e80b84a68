/*
 * Builds the door-programming right pane by placing child composers into three named regions. It
 * switches which view is active in each region as the programming mode or the trigger selection
 * changes. The region names and view names set here must match the strings used in the activation
 * calls below.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DoorProgrammingRightViewComposer : AdvancedProgrammingViewComposer<DoorProgrammingRightView>
    {
        public DoorProgrammingRightViewComposer(DoorProgrammingRightViewModel doorProgrammingRightViewModel,
            ButtonPropertiesViewComposer doorProgrammingDetailViewComposer,
            PresetSelectionViewComposer doorProgrammingSelectionViewComposer,
            DoorProgrammingTreeAndGridViewComposer doorProgrammingTreeAndGridViewComposer,
            AdvancedConditionalProgrammingViewComposer advancedConditionalProgrammingViewComposer,
            AdvancedConditionalTriggerSelectorViewComposer advancedConditionalTriggerSelectorViewComposer)
            : base(doorProgrammingRightViewModel)
        {
            // Two composers share this region and the preset-selection region, and only one of
            // each pair is shown at a time.
            this.AddViewComposerToRegion("PresetAssignmentTreeAndGridRegion", doorProgrammingTreeAndGridViewComposer, advancedConditionalProgrammingViewComposer);
            this.AddViewComposerToRegion("DoorProgrammingDetailRegion", doorProgrammingDetailViewComposer);
            this.AddViewComposerToRegion("PresetSelectionRegion", doorProgrammingSelectionViewComposer, advancedConditionalTriggerSelectorViewComposer);

            // Three composers get the same view name, so activating that name shows the
            // tree-and-grid, detail or selection view, whichever is in the region.
            doorProgrammingSelectionViewComposer.ViewName = "DoorProgrammingAssignmentTreeAndGridView";
            doorProgrammingTreeAndGridViewComposer.ViewName = "DoorProgrammingAssignmentTreeAndGridView";
            doorProgrammingDetailViewComposer.ViewName = "DoorProgrammingAssignmentTreeAndGridView";
            advancedConditionalProgrammingViewComposer.ViewName = "DoorProgrammingAdvancedConditionalProgrammingView";
            advancedConditionalTriggerSelectorViewComposer.ViewName = "DoorProgrammingAdvancedConditionalTriggerSelectorView";
        }
        /// <summary>
        /// Advanced conditional programming swaps the preset-selection region to the trigger
        /// selector; otherwise the plain assignment view is restored.
        /// </summary>
        protected override void OnProgrammingModelChanged(bool isAdvancedConditionalProgrammingSelected)
        {
            if (isAdvancedConditionalProgrammingSelected)
                this.ActivateViewInRegion("PresetSelectionRegion", "DoorProgrammingAdvancedConditionalTriggerSelectorView");
            else
                this.ActivateViewInRegion("PresetSelectionRegion", "DoorProgrammingAssignmentTreeAndGridView");
        }
        /// <summary>
        /// With no trigger selected, the assignment region falls back to the plain tree-and-grid
        /// view.
        /// </summary>
        protected override void OnTriggerDESelected()
        {
            this.ActivateViewInRegion("PresetAssignmentTreeAndGridRegion", "DoorProgrammingAssignmentTreeAndGridView");
        }
        /// <summary>
        /// A selected trigger swaps the assignment region to the advanced conditional programming
        /// view.
        /// </summary>
        protected override void OnTriggerSelected()
        {
            this.ActivateViewInRegion("PresetAssignmentTreeAndGridRegion", "DoorProgrammingAdvancedConditionalProgrammingView");
        }
    }          
}
