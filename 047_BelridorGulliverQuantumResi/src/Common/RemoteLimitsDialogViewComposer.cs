/*
 * Builds the limits dialog by handing the view model to the ViewComposer base and resolving the
 * view by type through the service locator.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common {
    /// <summary>
    /// Class RemoteLimitsDialogViewComposer.
    /// Implements the <see cref="ViewComposer" />
    /// </summary>
    /// <seealso cref="ViewComposer" />
    public class RemoteLimitsDialogViewComposer : ViewComposer {
        #region constructors
        public RemoteLimitsDialogViewComposer(RemoteLimitsDialogViewModel remoteLimitsDialogViewModel)
            : base(remoteLimitsDialogViewModel) {
        }
        #endregion

        #region override methods
        /// <summary>
        /// Looks up the view by its type through the ServiceLocator rather than constructing it
        /// here.
        /// </summary>
        protected override IView CreateView() {
            return ServiceLocator.GetView(typeof(RemoteLimitsDialogView));
        }
        #endregion
    }
}
