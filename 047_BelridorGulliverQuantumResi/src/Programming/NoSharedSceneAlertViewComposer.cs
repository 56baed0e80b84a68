/*
 * Connects NoSharedSceneAlertViewModel to its view. The constructor hands the view model to the
 * ViewComposer base, and CreateView asks ServiceLocator for a NoSharedSceneAlertView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// View composer class for NoSharedSceneAlertView.
    /// </summary>
    public class NoSharedSceneAlertViewComposer : ViewComposer
    {
        /// <summary>
        /// Initialize the NoSharedSceneAlertViewComposer instance.
        /// </summary>
        /// <param name="noSharedSceneAlertViewModel">NoSharedSceneAlertViewModel instance</param>
        public NoSharedSceneAlertViewComposer(NoSharedSceneAlertViewModel noSharedSceneAlertViewModel)
            : base(noSharedSceneAlertViewModel) { }

        /// <summary>
        /// Crate New NoSharedSceneAlertView
        /// </summary>
        /// <returns>NoSharedSceneAlertView</returns>
        protected override IView CreateView()
        {
            // The composer's ViewName is passed along with the type, so the lookup uses both
            // rather than the type alone.
            return ServiceLocator.GetView(typeof(NoSharedSceneAlertView), ViewName);
        }
    }
}
