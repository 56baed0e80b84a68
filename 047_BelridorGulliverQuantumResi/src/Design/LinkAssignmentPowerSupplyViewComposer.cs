/*
 * Pairs the power-supply popup view with its view model. The constructor hands the view model to
 * the base composer, and CreateView gets the view from the service locator by its type rather than
 * constructing it directly.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    //Disable this warning for defining an empty constructor
#pragma warning disable 1591, 1573, 1572

    /// <summary>
    /// Composer class, which is responsible for interactions
    /// between a View and its corresponding ViewModel.
    /// </summary>
    public class LinkAssignmentPowerSupplyViewComposer : CompositeViewComposer<LinkAssignmentPowerSupplyView>
    {
        public LinkAssignmentPowerSupplyViewComposer(LinkAssignmentPowerSupplyViewModel linkAssignmentPowerSupplyViewModel)
            : base(linkAssignmentPowerSupplyViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(LinkAssignmentPowerSupplyView));
        }
    }
}
