/*
 * Forwards every KeyDown event on the attached element to a bindable command, passing the
 * KeyEventArgs as the parameter; CanExecute is not checked first, and an unset command means
 * nothing happens. 047's DALI emergency test view writes it as <KeyDownBehavior Key="Enter"
 * Command="..."/>: when Key is set, only that key runs Command, with the element as parameter.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public class KeyDownBehavior : Behavior<UIElement>
    {
        /// <summary>
        /// A dependency property so the command can be set by a binding in XAML.
        /// </summary>
        public static readonly DependencyProperty KeyDownCommandProperty =
             DependencyProperty.Register("KeyDownCommand", typeof(ICommand), typeof(KeyDownBehavior));
        public ICommand KeyDownCommand
        {
            get { return (ICommand)GetValue(KeyDownCommandProperty); }
            set { SetValue(KeyDownCommandProperty, value); }
        }

        public static readonly DependencyProperty KeyProperty =
             DependencyProperty.Register("Key", typeof(Key?), typeof(KeyDownBehavior));
        public Key? Key
        {
            get { return (Key?)GetValue(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }

        public static readonly DependencyProperty CommandProperty =
             DependencyProperty.Register("Command", typeof(ICommand), typeof(KeyDownBehavior));
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.KeyDown += AssociatedObject_KeyDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.KeyDown -= AssociatedObject_KeyDown;
        }

        private void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            // Handled is left untouched, so the event keeps routing after the command runs.
            KeyDownCommand?.Execute(e);
            if (Key.HasValue && e.Key == Key.Value)
            {
                Command?.Execute(AssociatedObject);
            }
        }
    }
}
