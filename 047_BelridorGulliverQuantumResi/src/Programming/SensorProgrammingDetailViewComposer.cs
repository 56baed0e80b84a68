/*
 * Fills the detail view's two regions and switches them between simple and advanced programming.
 * The left region, PresetAssignmentTreeAndGridRegion, holds both the simple tree-and-grid composer
 * and the advanced conditional programming composer. The right region, PresetSelectionRegion,
 * holds the trigger selector. The overrides below pick which registered view each region shows,
 * using the view names assigned in the constructor. Advanced mode shows the advanced programming
 * view with the trigger selector. Simple mode shows the tree and grid and clears the right region.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Programming
{
	public class SensorProgrammingDetailViewComposer : AdvancedProgrammingViewComposer<SensorProgrammingDetailView>
	{
		public SensorProgrammingDetailViewComposer(SensorProgrammingDetailViewModel sensorProgrammingDetailviewModel,
			SensorPresetTreeAndGridViewComposer presetAssignmentTreeAndGridViewComposer,
			AdvancedConditionalProgrammingViewComposer advancedConditionalProgrammingViewComposer,AdvancedConditionalTriggerSelectorViewComposer
            advancedConditionalTriggerSelectorViewComposer)
			: base(sensorProgrammingDetailviewModel)
		{
			// The region names must match the x:Name values of the ContentControls in
			// SensorProgrammingDetailView.xaml.
			AddViewComposerToRegion("PresetAssignmentTreeAndGridRegion",
				new ViewComposer[] { presetAssignmentTreeAndGridViewComposer, advancedConditionalProgrammingViewComposer });

			AddViewComposerToRegion("PresetSelectionRegion", new ViewComposer[] { advancedConditionalTriggerSelectorViewComposer });

			// These view names must match exactly the strings passed to ActivateViewInRegion
			// below. The first must also match the name SensorPresetTreeAndGridViewComposer gives
			// its children.
			presetAssignmentTreeAndGridViewComposer.ViewName = "SensorPresetAssignmentTreeAndGridViewRegion";
			advancedConditionalProgrammingViewComposer.ViewName = "SensorAdvancedConditionalProgrammingView";
            advancedConditionalTriggerSelectorViewComposer.ViewName = "SensorAdvancedConditionalTriggerSelectorView";
		}

		protected override void OnProgrammingModelChanged(bool isAdvancedConditionalProgrammingSelected)
		{
			if (isAdvancedConditionalProgrammingSelected)
			{
				ActivateViewInRegion("PresetAssignmentTreeAndGridRegion", "SensorAdvancedConditionalProgrammingView");
				ActivateViewInRegion("PresetSelectionRegion", "SensorAdvancedConditionalTriggerSelectorView");
			}
			else
			{
				ActivateViewInRegion("PresetAssignmentTreeAndGridRegion", "SensorPresetAssignmentTreeAndGridViewRegion");
                // The trigger selector is used only in advanced mode, so simple mode leaves the
                // right region with no active view.
                DeActivateViewsInRegion("PresetSelectionRegion");
			}
		}

		/// <summary>
		/// Selecting a trigger changes only the left region. The right region keeps whatever view
		/// is active.
		/// </summary>
		protected override void OnTriggerSelected()
		{
			ActivateViewInRegion("PresetAssignmentTreeAndGridRegion", "SensorAdvancedConditionalProgrammingView");
		}

		protected override void OnTriggerDESelected()
		{
			// Deselecting a trigger returns the left region to the simple tree and grid, and it
			// too leaves the right region unchanged.
			ActivateViewInRegion("PresetAssignmentTreeAndGridRegion", "SensorPresetAssignmentTreeAndGridViewRegion");
		}
	}
}
