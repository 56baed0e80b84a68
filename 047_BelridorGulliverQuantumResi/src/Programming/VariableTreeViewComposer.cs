/*
 * Supplies the variable list view for a VariableTreeViewModel, and VariableMainViewComposer places
 * it in the VariableTreeViewRegion region.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// The view composer for the <see cref="VariableTreeView"/>
    /// </summary>
    public class VariableTreeViewComposer : ViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VariableTreeViewComposer"/> class.
        /// </summary>
        /// <param name="variableTreeViewModel">The variableTreeViewModel.</param>
        public VariableTreeViewComposer(VariableTreeViewModel variableTreeViewModel)
            : base(variableTreeViewModel)
        {
        }

        /// <summary>
        /// The method to create a view from QuantumResi based on the ViewModel.
        /// </summary>
        /// <returns>The created view.</returns>
        protected override IView CreateView()
        {
            // Resolves a VariableTreeView through ServiceLocator, keyed by view type and this
            // composer's ViewName, rather than constructing it here.
            return ServiceLocator.GetView(typeof(VariableTreeView), this.ViewName);
        }
    }
}
