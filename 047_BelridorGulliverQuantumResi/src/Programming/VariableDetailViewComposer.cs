/*
 * Supplies the variable detail view for a VariableDetailViewModel, and VariableMainViewComposer
 * places it in the VariableDetailRegions region.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// The view composer for the <see cref="VariableDetailView"/>
    /// </summary>
    public class VariableDetailViewComposer : ViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VariableDetailViewComposer"/> class.
        /// </summary>
        /// <param name="variableDetailViewModel">The detail view model.</param>
        public VariableDetailViewComposer(VariableDetailViewModel variableDetailViewModel)
            : base(variableDetailViewModel)
        {
        }

        /// <summary>
        /// The method to create a view from QuantumResi based on the ViewModel.
        /// </summary>
        /// <returns>The created view.</returns>
        protected override IView CreateView()
        {
            // Resolves a VariableDetailView through ServiceLocator, keyed by view type and this
            // composer's ViewName, rather than constructing it here.
            return ServiceLocator.GetView(typeof(VariableDetailView), this.ViewName);
        }
    }
}
