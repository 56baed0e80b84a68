/*
 * Wraps a shade switch-leg controller and narrows the switch leg it exposes to the shade-specific
 * model view. Screens bound to a controller therefore get shade properties such as window sizes
 * and operator side.
 */
using Belridor.Gulliver.ModelViews.ModelViews;

namespace Belridor.Gulliver.ModelViews
{
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    public class ShadeSwitchLegControllerModelView : SwitchLegControllerModelView
    {
        #region properties

        /// <summary>
        ///   Gets the domain object that is wrapped by this view model.
        /// </summary>
        internal ShadeSwitchLegController ShadeSwitchLegController
        {
            get { return (ShadeSwitchLegController)DomainObject; }
        }

        /// <summary>
        /// Gets or sets the AssociatedSwitchLeg assigned to a SwitchLegController.
        /// </summary>
        public override SwitchLegModelView AssignedSwitchLeg
        {
            get
            {
                // The model view is resolved through ModelViewCache as a ShadeSwitchLegModelView.
                // It is null when the controller has no switch leg assigned.
                return ShadeSwitchLegController.AssignedSwitchLeg != null
                    ? (ShadeSwitchLegModelView)
                        ModelViewCache.GetModelView(ShadeSwitchLegController.AssignedSwitchLeg,
                            typeof(ShadeSwitchLegModelView))
                    : null;
            }
        }
        #endregion
    }
}
