/*
 * Supplies the view for an AvailableComponentsViewModel. The constructor hands the view model to
 * the ViewComposer base, and CreateView obtains an AvailableComponentsView from the service
 * locator by type instead of constructing it.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Represents a view composer for the available components view.
    /// </summary>
    public class AvailableComponentsViewComposer : ViewComposer
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="availableComponentsViewModel">The available components view model to associate with the view created by this view composer.</param>
        public AvailableComponentsViewComposer(AvailableComponentsViewModel availableComponentsViewModel) : base(availableComponentsViewModel)
        {
        }

        #region Override methods

        /// <summary>
        /// Creates the available components view instance.
        /// </summary>
        /// <returns>Available components view</returns>
        protected override IView CreateView()
        {
            // Only the view type is passed to the locator; the view model given to the constructor
            // is held by the base class and is not used here.
            return ServiceLocator.GetView(typeof(AvailableComponentsView));
        }
        #endregion
    }
}
