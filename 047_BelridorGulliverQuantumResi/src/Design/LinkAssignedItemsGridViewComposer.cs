/*
 * Builds the link-assigned-items grid view for the given view model and registers the power-supply
 * assignment view and view model as a pop-up under its key.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using Unity;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class LinkAssignedItemsGridViewComposer : CompositeViewComposer<LinkAssignedItemsGridView>
    {
        public LinkAssignedItemsGridViewComposer(LinkAssignedItemsGridViewModel linkAssignedItemsGridViewModel)
            : base(linkAssignedItemsGridViewModel)
        {
            RegisterViewAsPopUp<LinkAssignmentPowerSupplyViewModel, LinkAssignmentPowerSupplyView>("LinkAssignmentPowerSupplyKey", null);
        }
    }
}
