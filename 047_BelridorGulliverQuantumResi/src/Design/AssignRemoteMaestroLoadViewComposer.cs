/*
 * Composes the popup for assigning a zone to a remote dimmer load from its view model and view.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class AssignRemoteMaestroLoadViewComposer : ViewComposer
    {
        /// <summary>
        /// Basic Constructor that takes in a ViewModel that meets the requirements needed for any normal MVVM View.
        /// </summary>
        /// <param name="assignRemoteMaestroLoadViewModel"></param>
        public AssignRemoteMaestroLoadViewComposer(AssignRemoteMaestroLoadViewModel assignRemoteMaestroLoadViewModel)
            : base(assignRemoteMaestroLoadViewModel)
        {
        }

        /// <summary>
        /// The view is resolved by type through ServiceLocator rather than constructed here, even
        /// though its constructor requires a UIContext.
        /// </summary>
        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(AssignRemoteMaestroLoadView));
        }
    }
}
