/*
 * Composer that pairs a UseSharedSceneViewModel with its view: the view model goes to the base
 * class, and CreateView fetches the UseSharedSceneView from the service locator.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// A view composition object for the UseSharedSceneView.
    /// </summary>
    public class UseSharedSceneViewComposer : ViewComposer
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="useSharedSceneViewModel">View model.</param>
        public UseSharedSceneViewComposer(UseSharedSceneViewModel useSharedSceneViewModel)
            : base(useSharedSceneViewModel)
        {
        }

        /// <summary>
        /// Create the view.
        /// </summary>
        /// <returns>Created view.</returns>
        protected override IView CreateView()
        {
            // ViewName comes from the base class; only the view type is fixed here.
            return ServiceLocator.GetView(typeof(UseSharedSceneView), ViewName);
        }
    }
}
