/*
 * Minimal composer for the advanced conditional view: it receives its view model through the
 * constructor and builds the view on demand.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Events;


namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class AdvancedConditionalProgrammingViewComposer : ViewComposer
    {
        public AdvancedConditionalProgrammingViewComposer(AdvancedConditionalProgrammingViewModel advancedConditionalProgrammingViewModel)
            : base(advancedConditionalProgrammingViewModel)
        {
        }

        protected override IView CreateView()
        {
            // The view is resolved by its type and this composer's ViewName, then cast to IView,
            // which the view class implements.
            return (IView)this.ServiceLocator.GetView(typeof(AdvancedConditionalProgrammingView), this.ViewName);
        }
    }
}
