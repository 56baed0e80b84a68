/*
 * Ties the switch leg view model to its view. The constructor hands the model to the base
 * composer, and CreateView asks the service locator for the view.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// View composer for SwitchLegsView.
    /// </summary>
    public class SwitchLegsViewComposer : ViewComposer
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchLegsViewComposer" /> class.
        /// </summary>
        /// <param name="switchLegsViewModel"></param>
        public SwitchLegsViewComposer(SwitchLegsViewModel switchLegsViewModel) : base(switchLegsViewModel)
        {

        }

        #endregion

        /// <summary>
        /// Creates the view.
        /// </summary>
        /// <returns>The view corresponding to the composer's view model.</returns>
        protected override IView CreateView()
        {
            // The lookup uses the view type plus ViewName and does not construct the control
            // directly.
            return this.ServiceLocator.GetView(typeof(SwitchLegsView), this.ViewName);
        }
    }
}
