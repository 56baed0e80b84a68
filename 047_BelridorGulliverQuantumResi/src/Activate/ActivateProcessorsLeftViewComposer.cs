/*
 * Builds the activate screen's left view: the composer passes its view model to the base
 * ViewComposer and, when asked for a view, resolves ActivateProcessorsLeftView through the service
 * locator.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// This is the view composer for the default left view
    /// This creates the view and assigns it to the view model instance
    /// </summary>
    public class ActivateProcessorsLeftViewComposer : ViewComposer
    {
        public ActivateProcessorsLeftViewComposer(ActivateProcessorsLeftViewModel activateProcessorsLeftViewModel)
            : base(activateProcessorsLeftViewModel)
        {
        }

        protected override IView CreateView()
        {
            return this.ServiceLocator.GetView(typeof(ActivateProcessorsLeftView));
        }
    }

}
