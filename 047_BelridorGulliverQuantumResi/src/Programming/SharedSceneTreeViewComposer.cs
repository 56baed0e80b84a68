/*
 * Connects SharedSceneTreeViewModel to its view. The constructor hands the view model to the
 * ViewComposer base, and CreateView obtains a SharedSceneTreeView from ServiceLocator.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// View Composer Class for SharedSceneTreeView
    /// </summary>
    public class SharedSceneTreeViewComposer : ViewComposer
    {
        /// <summary>
        /// Initialize the SharedSceneTreeViewComposer instance.
        /// </summary>
        /// <param name="sharedSceneTreeViewModel">SharedSceneTreeViewModel instance</param>
        public SharedSceneTreeViewComposer(SharedSceneTreeViewModel sharedSceneTreeViewModel)
            : base(sharedSceneTreeViewModel) { }

        /// <summary>
        /// Creates new SharedSceneTreeView.
        /// </summary>
        /// <returns>SharedSceneTreeView Instance</returns>
        protected override IView CreateView()
        {
            // Only the type is passed here, so the lookup does not depend on a view name.
            return ServiceLocator.GetView(typeof(SharedSceneTreeView));
        }
    }
}
