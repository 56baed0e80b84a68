/*
 * Composer that pairs a ShareSceneViewModel with its view: the view model goes to the base class,
 * and CreateView fetches the ShareSceneView from the service locator.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// A view composition object for the ShareSceneView.
    /// </summary>
    public class ShareSceneViewComposer : ViewComposer
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="shareSceneViewModel">View model.</param>
        public ShareSceneViewComposer(ShareSceneViewModel shareSceneViewModel)
            : base(shareSceneViewModel)
        {
        }

        /// <summary>
        /// Create the view.
        /// </summary>
        /// <returns>Created view.</returns>
        protected override IView CreateView()
        {
            // ViewName comes from the base class; only the view type is fixed here.
            return ServiceLocator.GetView(typeof(ShareSceneView), ViewName);
        }
    }
}
