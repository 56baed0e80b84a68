/*
 * Composes the loads details panel by adding the residential loads view to LoadsDetailsRegion,
 * next to the partition-walls view from the base composer. For RadioRa3 products, the loads view
 * is left out when the current product offers no DefineLights design action.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects;
using ReferenceInfo = Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class HWQSLoadsDetailsViewComposer : LoadsDetailsViewComposer
    {
        #region Constructor

        public HWQSLoadsDetailsViewComposer(LoadsDetailsViewModel loadsDetailsViewModel, LoadsViewComposer loadsViewComposer
            , ViewComposer<PartitionWallsViewModel, PartitionWallsView> partitionWallsViewComposer)
            : base(loadsDetailsViewModel, partitionWallsViewComposer)
        {
            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                if (!ReferenceInfo.DesignAction.ValuesForCurrentProduct().Contains(ReferenceInfo.DesignAction.DefineLights))
                {
                    // Returning here skips only the loads view, because the base constructor has
                    // already added the partition-walls view.
                    return;
                }
            }

            AddViewComposerToRegion("LoadsDetailsRegion", loadsViewComposer);
            loadsViewComposer.ViewName = "LoadsView";
        }

        #endregion
    }
}
