/*
 * Builds the time clock detail layout with the standard button properties in the properties
 * region. The base class wires the trigger selector and the tree/grid and advanced programming
 * regions. This constructor then adds the properties composer and names its view.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class TimeClockDetailViewComposer : TimeClockDetailBaseViewComposer
    {
        public TimeClockDetailViewComposer(TimeClockDetailViewModel timeClockDetailViewModel,
                                         ButtonPropertiesViewComposer timeClockPropertiesViewComposer,
                                         TimeClockTreeAndGridViewComposer timeClockTreeAndGridViewComposer,
                                         AdvancedConditionalProgrammingViewComposer timeClockAdvancedConditionalProgrammingViewComposer,
                                         AdvancedConditionalTriggerSelectorViewComposer advancedConditionalTriggerSelectorViewComposer)
            : base(timeClockDetailViewModel, timeClockTreeAndGridViewComposer, timeClockAdvancedConditionalProgrammingViewComposer, advancedConditionalTriggerSelectorViewComposer)
        {            
            // Runs after the base constructor, so the shared regions are already set up before the
            // properties region is added.
            AddViewComposerToRegion("TimeClockPropertiesRegion", timeClockPropertiesViewComposer);
            timeClockPropertiesViewComposer.ViewName = "TimeClockAssignmentTreeAndGridView";
        }
    }
}
