/*
 * Composes the time clock detail view and switches its panels between normal and advanced
 * conditional programming. The constructor registers the trigger selector and the two assignment
 * composers in their regions and names their views. Selection events for this composer's UIContext
 * report whether the selected item uses advanced conditional programming. The overrides then show
 * or clear the trigger selector. Trigger selection swaps the assignment region between the
 * advanced programming view and the plain tree and grid.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class TimeClockDetailBaseViewComposer : AdvancedProgrammingViewComposer<TimeClockDetailView>
    {
        public TimeClockDetailBaseViewComposer(TimeClockDetailViewModel timeClockDetailViewModel,
                                               TimeClockTreeAndGridViewComposer timeClockTreeAndGridViewComposer,
                                               AdvancedConditionalProgrammingViewComposer timeClockAdvancedConditionalProgrammingViewComposer,
                                               AdvancedConditionalTriggerSelectorViewComposer advancedConditionalTriggerSelectorViewComposer)
            : base(timeClockDetailViewModel)
        {
            AddViewComposerToRegion("PresetSelectionRegion", advancedConditionalTriggerSelectorViewComposer);
            // Both composers share one region, and only one is active at a time; the trigger
            // overrides below choose between them by view name.
            AddViewComposerToRegion("PresetAssignmentTreeAndGridRegion", timeClockTreeAndGridViewComposer, timeClockAdvancedConditionalProgrammingViewComposer);

            // The names set here must match the strings passed to ActivateViewInRegion below, or
            // activation will not find the view.
            timeClockTreeAndGridViewComposer.ViewName = "TimeClockAssignmentTreeAndGridView";
            advancedConditionalTriggerSelectorViewComposer.ViewName = "TimeClockAdvancedConditionalTriggerSelectorView";
            timeClockAdvancedConditionalProgrammingViewComposer.ViewName = "TimeClockAdvancedConditionalProgrammingView";
        }

        protected override void OnObjectSelected(UIEventArgs args)
        {
            // Selections raised in another UIContext skip the programming-model check but still
            // reach the base handler.
            if (args.UIContext == UIContext)
            {
                OnProgrammableItemChanged(args);
            }
            base.OnObjectSelected(args);
        }

        private void OnProgrammableItemChanged(UIEventArgs args)
        {
            // Direct programmable items are checked first. A preset container is read through its
            // ProgrammingModelView. Any other data leaves the current programming mode unchanged.
            var programmableItemModelView = args.Data as IProgrammableItemModelView;

            if (programmableItemModelView != null)
            {
                // The flag is true only for AdvancedConditionalProgramModel; every other
                // programming model type passes false.
                IsAdvancedConditionalProgrammingSelected(programmableItemModelView.ProgrammingModelType ==
                                                         ProgrammingModelType.AdvancedConditionalProgramModel);
            }
            else
            {
                var preset = args.Data as PresetContainerModelView;

                if (preset != null)
                {
                    IsAdvancedConditionalProgrammingSelected(preset.ProgrammingModelView.ProgrammingModelType ==
                                                             ProgrammingModelType.AdvancedConditionalProgramModel);
                }
            }
        }

        protected override void OnProgrammingModelChanged(Boolean isAdvancedConditionalProgrammingSelected)
        {
            // The trigger selector is shown only in advanced mode; leaving it deactivates every
            // view in the preset selection region.
            if (isAdvancedConditionalProgrammingSelected)
            {
                ActivateViewInRegion("PresetSelectionRegion", "TimeClockAdvancedConditionalTriggerSelectorView");
            }
            else
            {
                DeActivateViewsInRegion("PresetSelectionRegion");
            }
        }

        protected override void OnTriggerSelected()
        {
            // Choosing a trigger replaces the plain assignment grid with the advanced conditional
            // programming view in the same region.
            ActivateViewInRegion("PresetAssignmentTreeAndGridRegion", "TimeClockAdvancedConditionalProgrammingView");
        }

        protected override void OnTriggerDESelected()
        {
            // Clearing the trigger restores the assignment tree and grid.
            ActivateViewInRegion("PresetAssignmentTreeAndGridRegion", "TimeClockAssignmentTreeAndGridView");
        }
    }
}
