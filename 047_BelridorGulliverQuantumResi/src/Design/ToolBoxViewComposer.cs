/*
 * Composes the toolbox by pairing a toolbox view model with a ToolBoxView resolved from the
 * service locator under this composer's view name.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// Wraps the toolbox view.
    /// </summary>
    public class ToolBoxViewComposer : ViewComposer
    {
        public ToolBoxViewComposer(ToolBoxViewModel toolboxViewModel)
            : base(toolboxViewModel)
        {
        }

        protected override IView CreateView()
        {
            return base.ServiceLocator.GetView(typeof(ToolBoxView), this.ViewName);
        }
    }
}
