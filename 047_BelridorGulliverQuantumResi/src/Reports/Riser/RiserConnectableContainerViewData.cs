/*
 * A riser view data node that records whether its container is laid out bottom to top. It raises a
 * property-change notification through the base view data when that flag changes.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.QuantumResi.Reports.Riser;
using System.Windows;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserConnectableContainerViewData : RiserViewData
    {
        private bool isBottomToTop;

        public RiserConnectableContainerViewData(RiserViewType viewType, IRiserViewData parentViewData)
			: base(viewType, parentViewData)
        {

        }

        public virtual bool IsBottomToTop
        {
            get { return isBottomToTop; }
            set
            {
                // Assigning the current value does nothing, so listeners hear only about real
                // changes.
                if (isBottomToTop != value)
                {
                    isBottomToTop = value;
                    OnPropertyChanged("IsBottomToTop");
                }
            }
        }
    }
}
