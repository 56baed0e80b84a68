/*
 * Composes the RFI popup container view with its view model and places the RFIPopupView composer
 * into the container's "RFIPopupRegion" region.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class RFIPopupViewContainerViewComposer : CompositeViewComposer<RFIPopupContainerView>
    {
        public RFIPopupViewContainerViewComposer(RFIPopupContainerViewModel rfiPopupViewModel, ViewComposer<RFIPopupContainerViewModel, RFIPopupView> rfiPopupView) : base(rfiPopupViewModel)
        {
            AddViewComposerToRegion("RFIPopupRegion", rfiPopupView);
        }
    }   
}
