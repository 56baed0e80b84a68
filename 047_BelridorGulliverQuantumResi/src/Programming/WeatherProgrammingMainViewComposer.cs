/*
 * Composes the weather-programming screen by placing child view composers into named regions, then
 * switches the views in those regions as the programming model or the trigger selection changes.
 * The assignment region holds both the normal tree-and-grid view and the advanced conditional
 * view, and only one of them is active at a time. The trigger selector region is filled only in
 * Conditional mode. The view names assigned in the constructor are the keys that the overrides
 * later pass to ActivateViewInRegion, so the two sets of strings must match.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Programming.WeatherProgramming;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Represents the view composer for WeatherProgramming main view
    /// </summary>
    public class WeatherProgrammingMainViewComposer : AdvancedProgrammingViewComposer<WeatherProgrammingMainView>
    {
        #region Constructor
        /// <summary>Creates an instance of WeatherProgrammingMainViewComposer</summary>
        /// <param name="weatherProgrammingMainViewModel">The weatherProgrammingMainViewModel of the view</param>
        /// <param name="weatherProgrammingDetailViewComposer">The view composer for weather programming detail view</param>
        /// <param name="weatherProgrammingTreeAndGridViewComposer">The view composer for tree and grid view</param>
        /// <param name="advancedConditionalProgrammingViewComposer">The view composer for advanced conditional programming view</param>
        /// <param name="advancedConditionalTriggerSelectorViewComposer">The view composer for advanced conditional trigger selector view</param>
        public WeatherProgrammingMainViewComposer(
            WeatherProgrammingMainViewModel weatherProgrammingMainViewModel,
            ViewComposer<WeatherProgrammingDetailViewModel, Programming.WeatherProgramming.WeatherProgrammingDetailView> weatherProgrammingDetailViewComposer,
            WeatherProgrammingTreeAndGridViewComposer weatherProgrammingTreeAndGridViewComposer,
            AdvancedConditionalProgrammingViewComposer advancedConditionalProgrammingViewComposer,
            AdvancedConditionalTriggerSelectorViewComposer advancedConditionalTriggerSelectorViewComposer)
            : base(weatherProgrammingMainViewModel)
        {
            // Two composers share this region; the overrides below decide which of them is
            // visible.
            AddViewComposerToRegion("PresetAssignmentTreeAndGridRegion", weatherProgrammingTreeAndGridViewComposer, advancedConditionalProgrammingViewComposer);
            AddViewComposerToRegion("WeatherProgrammingDetailRegion", weatherProgrammingDetailViewComposer);
            AddViewComposerToRegion("PresetSelectionRegion", advancedConditionalTriggerSelectorViewComposer);

            // These names must match the literals used in the activation calls below, or
            // activation will not find the view.
            weatherProgrammingTreeAndGridViewComposer.ViewName = "WeatherProgrammingAssignmentTreeAndGridView";
            weatherProgrammingDetailViewComposer.ViewName = "WeatherProgrammingDetailView";
            advancedConditionalProgrammingViewComposer.ViewName = "WeatherProgrammingAdvancedConditionalProgrammingView";
            advancedConditionalTriggerSelectorViewComposer.ViewName = "WeatherProgrammingAdvancedConditionalTriggerSelectorView";
        }
        #endregion

        #region AdvancedProgrammingViewComposer overrides

        /// <summary>
        /// Conditional mode shows the advanced conditional view together with the trigger selector;
        /// Normal mode shows the assignment tree and grid and empties the trigger selector region.
        /// </summary>
        protected override void OnProgrammingModelChanged(bool isAdvancedConditionalProgrammingSelected)
        {
            if (isAdvancedConditionalProgrammingSelected)
            {
                ActivateViewInRegion("PresetAssignmentTreeAndGridRegion", "WeatherProgrammingAdvancedConditionalProgrammingView");
                ActivateViewInRegion("PresetSelectionRegion", "WeatherProgrammingAdvancedConditionalTriggerSelectorView");
            }
            else
            {
                ActivateViewInRegion("PresetAssignmentTreeAndGridRegion", "WeatherProgrammingAssignmentTreeAndGridView");
                DeActivateViewsInRegion("PresetSelectionRegion");
            }
        }

        /// <summary>
        /// When the trigger is deselected, the region falls back to the normal assignment tree and
        /// grid.
        /// </summary>
        protected override void OnTriggerDESelected()
        {
            ActivateViewInRegion("PresetAssignmentTreeAndGridRegion", "WeatherProgrammingAssignmentTreeAndGridView");
        }

        protected override void OnTriggerSelected()
        {
            ActivateViewInRegion("PresetAssignmentTreeAndGridRegion", "WeatherProgrammingAdvancedConditionalProgrammingView");
        }

        #endregion
    }
}
