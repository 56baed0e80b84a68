/*
 * Ties an AreaFunctionsAreasTreeViewModel to its view. The constructor hands the view model to the
 * ViewComposer base class. CreateView asks the base class's service locator for an
 * AreaFunctionsAreasTreeView, so building the view, including its UIContext constructor argument,
 * is left to that locator.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// This class represents the AreasTreeView composer which helps in holding the View and ViewModel 
    /// instances and also decides which View to be resolved for a particular ViewModel
    /// </summary>
    public class AreaFunctionsAreasTreeViewComposer : ViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the AreasTreeViewComposer class.
        /// </summary>
        /// <param name="areaFunctionsAreasTreeViewModel">The area functions areas tree view model.</param>
        public AreaFunctionsAreasTreeViewComposer(AreaFunctionsAreasTreeViewModel areaFunctionsAreasTreeViewModel)
            : base(areaFunctionsAreasTreeViewModel)
        {
        }

        /// <summary>
        /// Creates the View for this instance of ViewComposer
        /// </summary>
        /// <returns>An instance of View to be held by this composer.</returns>
        protected override IView CreateView()
        {
            return this.ServiceLocator.GetView(typeof(AreaFunctionsAreasTreeView));
        }
    }
}
