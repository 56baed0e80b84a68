/*
 * Ties the notes view model to its view. The base class receives the view model, and CreateView
 * fetches a ControlStationNotesView from the service locator.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class ControlStationNotesViewComposer : ViewComposer
    {
        #region Constructor
        public ControlStationNotesViewComposer(ControlStationNotesViewModel controlStationNotesViewModel)
            : base(controlStationNotesViewModel)
        {
        }

        #endregion

        #region Public

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(ControlStationNotesView));
        }

        #endregion
    }
}
