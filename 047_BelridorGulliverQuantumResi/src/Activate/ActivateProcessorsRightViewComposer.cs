/*
 * Builds the composite view for the processor pane. The constructor gives the apply-progress view
 * the same view model and registers it as a popup named "ApplyChangesProgress". CreateView obtains
 * the grid view from the service locator.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Composer that contains the dockable child views bound to 
    /// the ActivateProcessorsViewModel.
    /// </summary>
    public class ActivateProcessorsRightViewComposer : CompositeViewComposer
    {
        #region Constructor and Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ActivateProcessorsRightViewComposer(ActivateProcessorsRightViewModel activateProcessorsRightViewModel,ApplyChangesProgressView applyChangesProgressView)
            : base(activateProcessorsRightViewModel)
        {
            applyChangesProgressView.DataContext = activateProcessorsRightViewModel;
            RegisterUserControlAsPopUp("ApplyChangesProgress", applyChangesProgressView);
        }

        #endregion

        #region Methods

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(ActivateProcessorsRightView));
        }

        #endregion
    }
}
