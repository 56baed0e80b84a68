/*
 * Fades a window out a while after it appears. When the window loads, a DispatcherTimer is
 * started; after 3000 ms its first tick stops the timer and starts a one-second Opacity animation
 * from 1 to 0. Unloading or detaching stops the timer and removes the Opacity animation, and the
 * load handler runs only once. The timer field is shared by the load, tick, unload and detach
 * paths, which all stop it through StopFadingAnimationTimer.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// This class represents a custom behavior for a Window which implements a 'fading' animationbehavior.
    /// </summary>
    public partial class FadingWindowBehavior : Behavior<Window>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += OnAssociatedObjectLoaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // The timer is stopped first so a pending tick cannot start a new fade after the
            // animation has been removed.
            StopFadingAnimationTimer();
            // Passing null removes the Opacity animation, so the window's own opacity applies
            // again.
            AssociatedObject.BeginAnimation(Window.OpacityProperty, null);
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
            
            //the timer that determines when to start the fade animation
            tim = new DispatcherTimer(DispatcherPriority.Normal);
            // The interval is in milliseconds, so the fade starts 3 seconds after load; a
            // DispatcherTimer ticks on the UI thread, so the tick handler can touch the window
            // directly.
            tim.Interval = TimeSpan.FromMilliseconds(FadingAnimationStartUpInterval);
            tim.Tick += tim_Tick;
            tim.Start();

            // One-shot: a later reload does not start a second timer, and Unloaded is only watched
            // after the window has loaded.
            AssociatedObject.Loaded -= OnAssociatedObjectLoaded;
            AssociatedObject.Unloaded += OnAssociatedObjectUnloaded;
        }

        /// <summary>
        /// This method is executed when the fade animation start up timer ticks.
        /// </summary>
        /// <param name="sender">The object that calls this method</param>
        /// <param name="e">The EventArgs associated with this timer tick event</param>
        private void tim_Tick(object sender, EventArgs e)
        {
            // A DispatcherTimer keeps ticking until stopped, so stopping it here makes the fade
            // start only once.
            StopFadingAnimationTimer();
            StartFadingOutAnimation();
        }
        
        /// <summary>
        /// This method is executed when the associated window is unloaded.
        /// </summary>
        /// <param name="sender">The object that calls this method</param>
        /// <param name="e">The EventArgs associated with this Unload event</param>
        private void OnAssociatedObjectUnloaded(object sender, RoutedEventArgs e)
        {
            // Stopping the timer covers an unload within the first 3 seconds, before any fade has
            // begun.
            StopFadingAnimationTimer();
            AssociatedObject.BeginAnimation(Window.OpacityProperty, null);
            AssociatedObject.Unloaded -= OnAssociatedObjectUnloaded;
        }

        /// <summary>
        /// This method is executed when the fade animation start up timer elapses after 3 seconds
        /// </summary>
        /// <param name="sender">The object that calls this method</param>
        /// <param name="e">The EventArgs associated with this timer elapsed event</param>
        private void OnFadingAnimationStartUpTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            StopFadingAnimationTimer();
            Dispatcher.BeginInvoke(new Action(() => StartFadingOutAnimation()));
        }

        /// <summary>
        /// This method starts the fading out animation on the associated window.
        /// </summary>
        private void StartFadingOutAnimation()
        {
            // A new animation is built on every call, so the Completed subscription below never
            // stacks up on a shared instance.
            DoubleAnimation animation = GetFadingAnimation();

            // AssociatedObject is null after detaching, in which case the animation is built but
            // never started.
            if (AssociatedObject != null)
            {
                animation.Completed += OnFadingOutAnimationCompleted;
                AssociatedObject.BeginAnimation(Window.OpacityProperty, animation);
            }
        }

        /// <summary>
        /// This method is the default animation for the window attached with this behavior.
        /// </summary>
        /// <returns>A new DoubleAnimation instance</returns>
        private DoubleAnimation GetFadingAnimation()
        {
            DoubleAnimation fadingAnimation = new DoubleAnimation()
            {
                From = 1d,
                To = 0d
            };
            // With the default FillBehavior the opacity stays at 0 after the second has passed,
            // until the animation is removed.
            fadingAnimation.Duration = TimeSpan.FromSeconds(1);
            fadingAnimation.AutoReverse = false;
            return fadingAnimation;
        }

        /// <summary>
        /// This method removes the tick event handler for the given timer in this behavior. 
        /// </summary>
        private void StopFadingAnimationTimer()
        {
            if (tim != null)
            {
                // The field is not cleared, so calling this again only stops an already stopped
                // timer and removes a handler that is no longer attached.
                tim.Stop();
                tim.Tick -= tim_Tick;
            }
        }

        private DispatcherTimer tim;
        /// <summary>
        /// In milliseconds, used for the DispatcherTimer interval.
        /// </summary>
        private const double FadingAnimationStartUpInterval = 3000;
    }
}
