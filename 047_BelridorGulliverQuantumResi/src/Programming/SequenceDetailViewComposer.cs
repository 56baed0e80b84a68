/*
 * Assembles the sequence detail screen: the sequence tree-and-grid composer fills the
 * preset-assignment region and the steps composer fills the steps region, each named after the
 * view it supplies.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class SequenceDetailViewComposer :
        CompositeViewComposer<SequenceDetailView>
    {
        public SequenceDetailViewComposer(SequenceDetailViewModel sequenceDetailViewModel,
            SequenceStepsViewComposer sequenceStepsViewComposer,
          SequenceTreeAndGridViewComposer sequenceTreeAndGridViewComposer)
          : base(sequenceDetailViewModel)
        {
            // Keys are literal strings, so a misspelt region name is not caught at compile time.
            AddViewComposerToRegion("PresetAssignmentTreeAndGridRegion",
               sequenceTreeAndGridViewComposer);

            AddViewComposerToRegion("SequenceStepsRegion",
                sequenceStepsViewComposer);
            sequenceTreeAndGridViewComposer.ViewName = "SequenceAssignmentTreeAndGridView";
            sequenceStepsViewComposer.ViewName = nameof(SequenceStepsView);
        }
    }
}
