/*
 * Forwards every KeyDown event on the attached element to a bindable command, passing the
 * KeyEventArgs as the parameter; CanExecute is not checked first, and an unset command means
 * nothing happens.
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
        }
    }
}
