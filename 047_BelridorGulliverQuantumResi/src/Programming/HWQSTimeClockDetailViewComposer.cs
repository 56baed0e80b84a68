/*
 * Builds the time clock detail layout with HWQS button properties in the properties region. The
 * base class wires the trigger selector and the tree/grid and advanced programming regions. This
 * constructor then adds the HWQS properties composer to "TimeClockPropertiesRegion" and names its
 * view.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class HWQSTimeClockDetailViewComposer : TimeClockDetailBaseViewComposer
    {
        public HWQSTimeClockDetailViewComposer(TimeClockDetailViewModel timeClockDetailViewModel,
                                         HWQSButtonPropertiesViewComposer hwqsTimeClockPropertiesViewComposer,
                                         TimeClockTreeAndGridViewComposer timeClockTreeAndGridViewComposer,
                                         AdvancedConditionalProgrammingViewComposer timeClockAdvancedConditionalProgrammingViewComposer,
                                         AdvancedConditionalTriggerSelectorViewComposer advancedConditionalTriggerSelectorViewComposer)
            : base(timeClockDetailViewModel, timeClockTreeAndGridViewComposer, timeClockAdvancedConditionalProgrammingViewComposer, advancedConditionalTriggerSelectorViewComposer)
        {
            // Runs after the base constructor, so the preset selection and assignment regions are
            // already registered when the properties region is added.
            AddViewComposerToRegion("TimeClockPropertiesRegion", hwqsTimeClockPropertiesViewComposer);
            hwqsTimeClockPropertiesViewComposer.ViewName = "TimeClockAssignmentTreeAndGridView";
        }
    }
}
