/*
 * Tracks which area is selected in the design context and tells bindings whether a partition wall
 * can be added to it. Selection and deselection events are filtered to Design-context
 * AreaModelView objects. Each event sets SelectedArea, whose setter also announces the derived
 * CanPartitionWallBeAddedToSelectedArea.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class LoadsDetailsViewModel : ViewModelBase
    {
        private AreaModelView selectedArea = null;

        public LoadsDetailsViewModel()
        {
        }

        protected override void ConfigureEventSubscriptions()
        {
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnAreaSelected, args => (args.UIContext == UIContext.Design && args.Data is AreaModelView));
            // Any area deselection clears the selection, even one for an area other than the
            // currently selected one.
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(OnAreaDeSelected, args => (args.UIContext == UIContext.Design && args.Data is AreaModelView));
        }

        #region Properties
        public AreaModelView SelectedArea
        {
            get
            {
                return selectedArea;
            }
            private set
            {
                selectedArea = value;
                RaisePropertyChangedEvent("SelectedArea");
                // The derived property has no setter, so this notice is the only way its bindings
                // learn that its value may have changed.
                RaisePropertyChangedEvent(nameof(CanPartitionWallBeAddedToSelectedArea));
            }
        }

        public bool CanPartitionWallBeAddedToSelectedArea
        {
            get
            {
                // Recomputed on every read from the current field value, which is null after a
                // deselection.
                return DeviceUtils.CanPartitionWallBeAddedToArea(selectedArea);
            }
        }
        #endregion

        #region Event Handler
        void OnAreaSelected(UIEventArgs args)
        {
            SelectedArea = (AreaModelView)args.Data;
        }

        void OnAreaDeSelected(UIEventArgs args)
        {
            SelectedArea = null;
        }
        #endregion
    }
}
