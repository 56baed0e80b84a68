/*
 * Builds the shade settings dialog by pairing a RemoteIHADialogViewModel, passed to the
 * ViewComposer base, with a RemoteIHADialogView created in CreateView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// This class composes a view with it's associated viewmodel. This is a standard class implemented across the 
    /// application that MUST be implemented this way
    /// </summary>
    public class RemoteIHADialogViewComposer : ViewComposer
    {
        #region Constructor
        public RemoteIHADialogViewComposer(RemoteIHADialogViewModel remoteIHADialogViewModel) : base(remoteIHADialogViewModel)
        {
        }

        #endregion Constructor

        protected override IView CreateView()
        {
            // The view is obtained from ServiceLocator by type, not constructed here directly.
            return ServiceLocator.GetView(typeof(RemoteIHADialogView)); 
        }
    }
}
