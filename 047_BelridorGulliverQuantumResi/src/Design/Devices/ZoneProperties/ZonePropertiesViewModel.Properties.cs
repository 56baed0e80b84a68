/*
 * Holds the state behind the zone properties popup: the assigned zone, the area it belongs to and
 * the list of areas to choose from.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design.Devices.ZoneProperties
{
    public partial class ZonePropertiesViewModel
    {
        #region Fields

        private ZoneModelView assignedZoneModelView;

        #endregion

        #region ZoneModelView

        /// <summary>
        ///  Gets the collection of areas for selected rootArea
        /// </summary>
        public CollectionView AreasCollectionView
        {
            get
            {
                // Built on each read from the currently selected root area, and GetDefaultView
                // returns the view shared by every binding to that same collection.
                return (CollectionView)CollectionViewSource.GetDefaultView(ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.TemplatedAndNonTemplatedAreaCollection);
            }
        }

        public ZoneModelView AssignedZoneModelView
        {
            get
            {
                return assignedZoneModelView;
            }
            private set
            {
                // Notification fires only when a different reference is assigned, so clearing a
                // zone that is already cleared raises nothing.
                if (assignedZoneModelView != value)
                {
                    assignedZoneModelView = value;
                    RaisePropertyChangedEvent(nameof(AssignedZoneModelView));
                }
            }
        }

        /// <summary>
        ///  Gets the area of the assigned zone
        /// </summary>
        public AreaModelView SelectedArea
        {
            get
            {
                // Needs an assigned zone; it raises no notification of its own and is refreshed by
                // RaiseEventForSelectedArea.
                return AssignedZoneModelView.AreaModelView;
             
            }
        }

        #endregion


    }
 }
