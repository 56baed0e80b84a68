/*
 * Assembles the variable screen. The composite composer is built on VariableMainViewModel and
 * places the tree composer and the detail composer into two named regions of VariableMainView. One
 * constructor call therefore wires the variable list and the state detail panel together.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// The view composer for the <see cref="VariableMainView"/>
    /// </summary>
    public class VariableMainViewComposer : CompositeViewComposer<VariableMainView>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VariableMainViewComposer"/> class.
        /// </summary>
        /// <param name="variableMainViewModel">The main view model.</param>
        /// <param name="variableTreeViewComposer">The variableTreeViewComposer.</param>
        /// <param name="variableDetailViewComposer">The variableDetailViewComposer.</param>
        public VariableMainViewComposer(VariableMainViewModel variableMainViewModel, VariableTreeViewComposer variableTreeViewComposer, VariableDetailViewComposer variableDetailViewComposer)
            : base(variableMainViewModel)
        {
            // Region names are plain strings, so the compiler does not catch a spelling mismatch,
            // and each region receives an array with one composer.
            this.AddViewComposerToRegion("VariableTreeViewRegion", new ViewComposer[] { variableTreeViewComposer });
            this.AddViewComposerToRegion("VariableDetailRegions", new ViewComposer[] { variableDetailViewComposer });
        }
    }
}
