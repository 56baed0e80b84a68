/*
 * Runs a bound command whenever the window that hosts the element is activated, for example when
 * the user switches back to it. The window is looked up when the element loads, because before
 * then the element may not be in a window's tree. The handler is removed again when the element
 * unloads.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CommonWpfControls;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class WindowActivationChangeBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// The command always runs with a null parameter, so CanExecute must accept null.
        /// </summary>
        public static readonly DependencyProperty ActivateWindowCommandProperty = DependencyProperty.RegisterAttached(
            "ActivateWindowCommand",
            typeof(ICommand),
            typeof(WindowActivationChangeBehavior));

        public ICommand ActivateWindowCommand
        {
            get { return (ICommand)GetValue(ActivateWindowCommandProperty); }
            set { SetValue(ActivateWindowCommandProperty, value); }
        }

        private Window? _window;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObject_Loaded;
            AssociatedObject.Unloaded += AssociatedObject_Unloaded;
        }

        void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            var parent = _window;
            if (parent != null)
            {
                parent.Activated -= parent_Activated;
                _window = null;
            }
        }

        void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // If the element is not inside a Window when it loads, nothing is subscribed and
            // activation never runs the command.
            var parent = Utilities.GetParentDependencyObject<Window>(AssociatedObject);
            if (parent != null)
            {
                _window = parent;
                parent.Activated += parent_Activated;
            }
        }

        void parent_Activated(object? sender, EventArgs e)
        {
            // Checking CanExecute lets the command block a refresh, for example while one is
            // already running, without this class knowing why.
            if (ActivateWindowCommand != null && ActivateWindowCommand.CanExecute(null))
            {
                ActivateWindowCommand.Execute(null);
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Only the Loaded and Unloaded handlers are removed here. An Activated subscription is
            // removed only by the Unloaded handler.
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
        }
    }
}
