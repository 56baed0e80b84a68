/*
 * Forwards every KeyUp event on the attached element to a bindable KeyUpCommand, passing the
 * KeyEventArgs as the parameter; CanExecute is not checked first, and an unset command means
 * nothing happens.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public class KeyUpBehavior : Behavior<UIElement>
    {
        public static readonly DependencyProperty KeyUpCommandProperty =
            DependencyProperty.Register("KeyUpCommand", typeof(ICommand), typeof(KeyUpBehavior), new PropertyMetadata(null));

        protected override void OnAttached()
        {
            // This subscribes before base.OnAttached and unsubscribes before base.OnDetaching, so
            // both steps run while AssociatedObject is still set.
            AssociatedObject.KeyUp += AssociatedObject_KeyUp;
            base.OnAttached();
        }
        protected override void OnDetaching()
        {
            AssociatedObject.KeyUp -= AssociatedObject_KeyUp;
            base.OnDetaching();
        }

        public ICommand KeyUpCommand
        {
            get { return (ICommand)GetValue(KeyUpCommandProperty); }
            set { SetValue(KeyUpCommandProperty, value); }
        }

        private void AssociatedObject_KeyUp(object sender, KeyEventArgs e)
        {
            // The command is read once into a local, so the null check and the call use the same
            // instance.
            ICommand command = KeyUpCommand;
            if (command != null)
                command.Execute(e);
        }
    }
}
