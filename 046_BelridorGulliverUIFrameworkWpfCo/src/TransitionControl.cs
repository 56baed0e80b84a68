/*
 * Written for the build (the first commit names it and lacks it): the content control into which
 * TransitionPresenterRegionAdapater puts a region's active view. When its content is replaced it
 * raises TransitionStarted, fades the new content in, and then raises TransitionCompleted with the
 * content that was replaced, so that the view composers can let the old view go.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public class TransitionCompletedEventArgs : RoutedEventArgs
    {
        public TransitionCompletedEventArgs(RoutedEvent routedEvent, object oldContent, object newContent) : base(routedEvent)
        {
            OldContent = oldContent;
            NewContent = newContent;
        }

        public object OldContent { get; }

        public object NewContent { get; }
    }

    public class TransitionControl : ContentControl
    {
        public static readonly RoutedEvent TransitionStartedEvent = EventManager.RegisterRoutedEvent(
            "TransitionStarted", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TransitionControl));

        public static readonly RoutedEvent TransitionCompletedEvent = EventManager.RegisterRoutedEvent(
            "TransitionCompleted", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TransitionControl));

        private static readonly Duration FadeDuration = new(TimeSpan.FromMilliseconds(250));

        public event RoutedEventHandler TransitionStarted
        {
            add => AddHandler(TransitionStartedEvent, value);
            remove => RemoveHandler(TransitionStartedEvent, value);
        }

        public event RoutedEventHandler TransitionCompleted
        {
            add => AddHandler(TransitionCompletedEvent, value);
            remove => RemoveHandler(TransitionCompletedEvent, value);
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            RaiseEvent(new RoutedEventArgs(TransitionStartedEvent, this));

            DoubleAnimation fadeIn = new(0, 1, FadeDuration);
            fadeIn.Completed += (sender, e) => RaiseEvent(new TransitionCompletedEventArgs(TransitionCompletedEvent, oldContent, newContent));
            BeginAnimation(OpacityProperty, fadeIn);
        }
    }
}
