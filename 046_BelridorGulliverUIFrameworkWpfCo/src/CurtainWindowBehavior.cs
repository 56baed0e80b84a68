/*
 * Plays a "curtain" opening for a window: once it has loaded, its Height is animated from 0 up to
 * its laid-out height over 200 ms. Before the animation starts, MinHeight and SizeToContent are
 * saved and then cleared so the animated heights can apply, and both are restored when the
 * animation completes. The load handler runs once and then arms an unload handler; unloading or
 * detaching removes the Height animation.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// This class represents a custom behavior for a Window which implements a 'curtain up'/curtain animationbehavior.
    /// 
    /// Note that this behavior could be easily modified to support slideup/slidedown behavior as well by modifying the URI for the
    /// DoubleAnimation class to point to something other than the "Height" property.
    /// 
    /// </summary>
    public class CurtainWindowBehavior : Behavior<Window>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // The animation waits for Loaded because ActualHeight, the animation's end value, is
            // only known after layout.
            AssociatedObject.Loaded += OnAssociatedObjectLoaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Passing null to BeginAnimation removes any running or held Height animation, so
            // Height falls back to its own value.
            AssociatedObject.BeginAnimation(Window.HeightProperty, null);
            AssociatedObject.Loaded -= OnAssociatedObjectLoaded;
            AssociatedObject.Unloaded -= OnAssociatedObjectUnloaded;
        }

        /// <summary>
        /// This method is executed when the associated window is loaded.
        /// </summary>
        /// <param name="sender">The object that calls this method</param>
        /// <param name="e">The EventArgs associated with this load event</param>
        private void OnAssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            StartCurtainAnimation();
            // Unsubscribing makes the curtain play only once, and Unloaded is only watched after
            // the window has actually loaded.
            AssociatedObject.Loaded -= OnAssociatedObjectLoaded;
            AssociatedObject.Unloaded += OnAssociatedObjectUnloaded;
        }

        /// <summary>
        /// This method is executed when the associated window is unloaded.
        /// </summary>
        /// <param name="sender">The object that calls this method</param>
        /// <param name="e">The EventArgs associated with this Unload event</param>
        private void OnAssociatedObjectUnloaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.BeginAnimation(Window.HeightProperty, null);
            AssociatedObject.Unloaded -= OnAssociatedObjectUnloaded;
        }

        /// <summary>
        /// This method animates the associated window as the curtain animation is occurring
        /// </summary>
        private void StartCurtainAnimation()
        {
            // These values are kept in fields so that OnAnimationComplete can put them back after
            // the animation.
            minHeight = AssociatedObject.MinHeight;
            sizeToContent = AssociatedObject.SizeToContent;

            //must set the windows size to 0 so that the animation can occur
            AssociatedObject.MinHeight = 0;
            // Manual sizing stops the window from sizing itself to its content, so the animated
            // Height values take effect.
            AssociatedObject.SizeToContent = System.Windows.SizeToContent.Manual;

            DoubleAnimation animation = new DoubleAnimation();
            animation.Completed -= OnAnimationComplete;
            animation.Completed += OnAnimationComplete;

            animation.From = 0;
            // For example, a window laid out at 400 px grows from 0 to 400 px in 200 ms.
            animation.To = AssociatedObject.ActualHeight;
            animation.Duration = TimeSpan.FromMilliseconds(200);
            animation.AutoReverse = false;
            // With the default FillBehavior the animation keeps holding the final height after it
            // completes, until it is removed on unload or detach.
            AssociatedObject.BeginAnimation(Window.HeightProperty, animation);
            
        }

        /// <summary>
        /// This method is executed as soon as the curtain animation has completed.
        /// </summary>
        /// <param name="sender">The object that calls this method</param>
        /// <param name="e">The EventArgs associated with this animation completion event</param>
        private void OnAnimationComplete(object sender, EventArgs e)
        {
            //reset the minimum height
            if (AssociatedObject != null)
            {
                // AssociatedObject is null if the behavior was detached before the animation
                // finished, so nothing is restored in that case.
                AssociatedObject.MinHeight = minHeight;
                AssociatedObject.SizeToContent = sizeToContent;
            }
        }

        /// <summary>
        /// Saved before the animation and restored when it completes.
        /// </summary>
        private double minHeight;
        private SizeToContent sizeToContent;
    }

}
