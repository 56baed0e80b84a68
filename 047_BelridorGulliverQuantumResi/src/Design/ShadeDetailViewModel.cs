/*
 * Tracks which area is selected in the Design context so the shade details view can enable adding
 * a partition wall. Selection and deselection events are filtered to Design and to AreaModelView
 * data before they reach the handlers. The handlers only set SelectedArea. Its setter then
 * announces both SelectedArea and the derived CanPartitionWallBeAddedToSelectedArea, so bindings
 * to both stay current.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// ViewModel class for Shade Detail view.
    /// </summary>
    public class ShadeDetailViewModel : ViewModelBase
    {
        #region --Member Variables--
        /// <summary>
        /// Null when no area is selected, for example after OnAreaDeSelected.
        /// </summary>
        private AreaModelView selectedArea;
        #endregion

        #region --Configurations--
        /// <summary>
        /// Configure events to subscribe
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // Handling of area selected event
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
                OnAreaSelected, 
                args => args.UIContext == UIContext.Design && args.Data is AreaModelView);

            // Handling of area deselected event
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(
                OnAreaDeSelected,
                args => args.UIContext == UIContext.Design && args.Data is AreaModelView);
        }
        #endregion

        #region --Public Properties--
        /// <summary>
        /// Area selected.
        /// </summary>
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
                // CanPartitionWallBeAddedToSelectedArea has no field of its own and is computed
                // from selectedArea. Without this notification, bindings would keep showing the
                // answer for the previous area.
                RaisePropertyChangedEvent("CanPartitionWallBeAddedToSelectedArea");
            }
        }

        /// <summary>
        /// Indicates if it is allowed to add a partition wall to selected area.
        /// </summary>
        public bool CanPartitionWallBeAddedToSelectedArea
        {
            get
            {
                // Recomputed on every read, so it always reflects the current area, including null
                // after deselection.
                return DeviceUtils.CanPartitionWallBeAddedToArea(selectedArea);
            }
        }
        #endregion

        #region --Event Handlers--
        /// <summary>
        /// Area Selected event handler
        /// </summary>
        /// <param name="args">Args</param>
        void OnAreaSelected(UIEventArgs args)
        {
            // The cast cannot fail: the subscription filter only lets through events whose Data is
            // an AreaModelView.
            SelectedArea = (AreaModelView)args.Data;
        }

        /// <summary>
        /// Area DeSelected event handler
        /// </summary>
        /// <param name="args">Args</param>
        void OnAreaDeSelected(UIEventArgs args)
        {
            // Any deselected area clears the selection. The handler does not check that it was the
            // area currently held.
            SelectedArea = null;
        }
        #endregion
    }
}
