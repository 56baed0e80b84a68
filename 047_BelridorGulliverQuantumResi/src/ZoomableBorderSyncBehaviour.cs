/*
 * Mirrors zoom and panning from the attached border onto ZoomableBorderToSync, so a second view
 * follows the first. Each handler reads the target property when its event fires, so rebinding the
 * target redirects the next event, and a null target turns every handler into a no-op. Only the
 * attached border's events are forwarded; the target's own events are not observed here.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi
{
    public class ZoomableBorderSyncBehaviour : Behavior<ZoomableBorder>
    {
        #region Zoom Behaviour Dependency Properties

        /// <summary>
        /// A plain property with no change callback; the behaviour keeps no reference of its own
        /// and looks the target up on every event.
        /// </summary>
        private static DependencyProperty ZoomableBorderToSyncProperty = DependencyProperty.Register(
            nameof(ZoomableBorderSyncBehaviour.ZoomableBorderToSync),
            typeof(ZoomableBorder),
            typeof(ZoomableBorderSyncBehaviour));

        public ZoomableBorder ZoomableBorderToSync
        {
            get { return (ZoomableBorder)GetValue(ZoomableBorderToSyncProperty); }
            set { SetValue(ZoomableBorderToSyncProperty, value); }
        }

        #endregion Zoom Behaviour Dependency Properties

        /// <summary>
        /// This is the place where you will hook your event handler for your UI events... Mouse events, Zoom events, Pan events etc
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            var associatedObject = this.AssociatedObject;
            if (associatedObject != null)
            {
                associatedObject.OnZoomChanged += this.ZoomableBorder_OnZoomChanged;
                associatedObject.OnStartPanning += this.ZoomableBorder_OnStartPanning;
                associatedObject.OnPanningInProgress += this.ZoomableBorder_OnPanningInProgress;
                associatedObject.OnEndPanning += this.ZoomableBorder_OnEndPanning;
            }
        }

        /// <summary>
        /// Forwards the same relative point and zoom level to the target, but only while the two
        /// borders' zoom levels differ. Once they match, nothing is sent, so two borders synced to
        /// each other stop passing the same zoom back and forth.
        /// </summary>
        private void ZoomableBorder_OnZoomChanged(Point relativePoint, double zoomLevel)
        {
            var associatedObject = this.AssociatedObject;

            if (associatedObject != null && this.ZoomableBorderToSync != null && associatedObject.ZoomLevel != ZoomableBorderToSync.ZoomLevel)
            {
                ZoomableBorderToSync.ZoomInternal(relativePoint, zoomLevel);
            }
        }

        /// <summary>
        /// Passes the original mouse arguments to the target unchanged, so the target's pan starts,
        /// moves and ends on the same events the source received.
        /// </summary>
        private void ZoomableBorder_OnStartPanning(MouseButtonEventArgs e)
        {
            var associatedObject = this.AssociatedObject;

            if (associatedObject != null && this.ZoomableBorderToSync != null)
            {
                ZoomableBorderToSync.StartPanning(e);
            }
        }

        private void ZoomableBorder_OnPanningInProgress(MouseEventArgs e)
        {
            var associatedObject = this.AssociatedObject;

            if (associatedObject != null && this.ZoomableBorderToSync != null)
            {
                ZoomableBorderToSync.PanningInProgress(e);
            }
        }

        private void ZoomableBorder_OnEndPanning(MouseButtonEventArgs e)
        {
            var associatedObject = this.AssociatedObject;

            if (associatedObject != null && this.ZoomableBorderToSync != null)
            {
                ZoomableBorderToSync.EndPanning(e);
            }
        }

        /// <summary>
        /// Removing event handler hooked in OnAttached
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();

            var associatedObject = this.AssociatedObject;

            if (associatedObject != null)
            {
                // Detaches the same four handlers that OnAttached added.
                associatedObject.OnZoomChanged -= this.ZoomableBorder_OnZoomChanged;
                associatedObject.OnStartPanning -= this.ZoomableBorder_OnStartPanning;
                associatedObject.OnPanningInProgress -= this.ZoomableBorder_OnPanningInProgress;
                associatedObject.OnEndPanning -= this.ZoomableBorder_OnEndPanning;
            }
        }
    }
}
