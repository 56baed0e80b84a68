/*
 * Plain composer that pairs the sequence steps view model with a SequenceStepsView fetched from
 * the service locator instead of built directly.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class SequenceStepsViewComposer :
        ViewComposer
    {
        public SequenceStepsViewComposer(SequenceStepsViewModel sequenceStepsViewModel)
          : base(sequenceStepsViewModel)
        {

        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(SequenceStepsView));
        }
    }
}
