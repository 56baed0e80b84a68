/*
 * Pairs the shared-scenes view model with its view: the base class receives the view model, and
 * CreateView gets the view from ServiceLocator by its type.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class QuantumDefineSharedScenesViewComposer : ViewComposer
    {
        public QuantumDefineSharedScenesViewComposer(QuantumDefineSharedScenesViewModel quantumDefineSharedScenesViewModel)
            : base(quantumDefineSharedScenesViewModel)
        {

        }
        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(QuantumDefineSharedScenesView));

        }
    }
}
