/*
 * Written here (not in the first commit): the view model of the floor plan's navigation palette, which
 * CanvasContentViewComposer places in the "FloorPlanNavigationToolbarRegion". It carries the canvas
 * zoom: the level is read from and written to the shared FloorPlanViewCommonData (whose change it
 * passes on to the view), within the floor plan's minimum and maximum zoom levels.
 */
using System.ComponentModel;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class FloorPlanNavigationToolbarViewModel : ViewModelBase
    {
        public FloorPlanNavigationToolbarViewModel()
        {
            FloorPlanViewCommonData.GetInstance().PropertyChanged += FloorPlanViewCommonData_PropertyChanged;
        }

        public double ZoomLevel
        {
            get { return FloorPlanViewCommonData.GetInstance().ZoomLevel; }
            set { FloorPlanViewCommonData.GetInstance().ZoomLevel = value; }
        }

        public uint MinZoomLevel => (uint)FloorPlanUtilities.GetMinimumZoomLevel();

        public uint MaxZoomLevel => (uint)FloorPlanUtilities.GetMaximumZoomLevel();

        protected override void Dispose(bool isDisposing)
        {
            FloorPlanViewCommonData.GetInstance().PropertyChanged -= FloorPlanViewCommonData_PropertyChanged;
            base.Dispose(isDisposing);
        }

        private void FloorPlanViewCommonData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ZoomLevel))
            {
                OnPropertyChanged(nameof(ZoomLevel));
            }
        }
    }
}
