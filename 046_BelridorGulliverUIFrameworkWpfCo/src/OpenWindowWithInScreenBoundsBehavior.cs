/*
 * Keeps a window inside the working area of the screen that holds the application's main window.
 * While attached, the behavior listens to the window's Loaded and SizeChanged events, and both
 * handlers call one repositioning method. That method converts the window's right and bottom edges
 * from device-independent units to physical pixels using the main window's device transform. It
 * compares those edges with the physical working area. When an edge falls outside, it moves Left
 * or Top, in device-independent units, so that the edge meets the working area's right or bottom
 * border.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// This class corrects the window's position when it's partially or fully off screen.
    /// To use, attach this behavior to the window which is supposed to open in screen bounds.
    /// </summary>
    public class OpenWindowWithInScreenBoundsBehavior : Behavior<Window> {
        protected override void OnAttached()
        {
            base.OnAttached();

            // Call UpdateAssociatedObjectPosition() when the associated object is loaded or its size is changed.
            AssociatedObject.Loaded += OnAssociatedObjectLoaded;
            // Setting Left or Top moves the window without resizing it, so the repositioning below
            // does not come back in through this handler; only the first load or a real resize
            // runs the check.
            AssociatedObject.SizeChanged += AssociatedObject_SizeChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            // Unregister the event handlers.
            AssociatedObject.Loaded -= OnAssociatedObjectLoaded;
            // The same two handlers added in OnAttached are removed, so the window keeps no
            // reference back to this behavior.
            AssociatedObject.SizeChanged -= AssociatedObject_SizeChanged;
        }

        private void OnAssociatedObjectLoaded(object sender, RoutedEventArgs e) {
            UpdateAssociatedObjectPosition();
        }
        private void AssociatedObject_SizeChanged(object sender, SizeChangedEventArgs e) {
            UpdateAssociatedObjectPosition();
        }

        /// <summary>
        /// This method verifies if the associated object is visible on the screen. If it's partially visible,
        /// it readjusts the associated object's position to be completely within the screen.
        /// 
        /// This calculation is done using the physical working area bounds of the main window's screen
        /// and the device scale of the main window.
        /// </summary>
        private void UpdateAssociatedObjectPosition() {
            // Find out if the associated object is within the working area of the main window's screen.
            if(AssociatedObject != null) {

                // The working area is in physical pixels and comes from the main window's screen,
                // not the associated window's, so a window on another monitor is still measured
                // against the main window's monitor.
                Rectangle activeScreenBounds = Application.Current.MainWindow.GetScreenWorkingAreaBounds();


                // TransformToDevice maps device-independent units to pixels, so the main window
                // must already be shown for FromVisual to find a presentation source here.
                Matrix transformMatrix = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
                double scaleFactorM11 = transformMatrix.M11;     // ScaleX - Horizontal scaling factor
                // Worked example at 150% scaling: M11 is 1.5, and a window with Left 1000 and
                // ActualWidth 400 has a right edge of 1400 × 1.5 = 2100 pixels. Against a working
                // area whose Right is 1920, Left becomes 1000 − (1400 − 1920 / 1.5) = 1000 − 120 =
                // 880. That puts the right edge at 1280 units, which is 1920 pixels.
                double scaleFactorM22 = transformMatrix.M22;     // ScaleY - Vertical scaling factor

                // Get AssociatedObject's right edge X-coordinate relative to the top-left of Main screen
                double TopLeftOfComponentRightEdgeX = (AssociatedObject.Left + AssociatedObject.ActualWidth)*scaleFactorM11;

                // Get AssociatedObject's bottom edge Y-coordinate relative to the top-left of Main screen
                double TopLeftOfComponentBottomEdgeY = (AssociatedObject.Top + AssociatedObject.ActualHeight)*scaleFactorM22;

                // Check if the right side of the component is not greater than the screen right border.
                if(TopLeftOfComponentRightEdgeX > activeScreenBounds.Right || TopLeftOfComponentRightEdgeX < activeScreenBounds.Left) {
                    // Shift the window left to fit in the screen.
                    AssociatedObject.Left -= AssociatedObject.Left + AssociatedObject.ActualWidth - activeScreenBounds.Right/scaleFactorM11;
                }

                // Check if the bottom portion of the component is not greater than the screen bottom border.
                if(TopLeftOfComponentBottomEdgeY > activeScreenBounds.Bottom || TopLeftOfComponentBottomEdgeY < activeScreenBounds.Top) {
                    // Shift the window up to fit in the screen.
                    AssociatedObject.Top -= AssociatedObject.Top + AssociatedObject.ActualHeight - activeScreenBounds.Bottom/scaleFactorM22;
                }
            }
        }
    }
}
