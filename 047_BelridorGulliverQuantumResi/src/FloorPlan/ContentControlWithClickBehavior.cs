/*
 * Turns a ContentControl into a click target that runs a bound command only on a press and release
 * with no mouse movement in between. A flag set on button down is cleared by any move, enter or
 * leave, and is checked when the button comes up. Events are wired in OnAttached and removed in
 * OnDetaching, so the behavior holds no handlers once detached.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class ContentControlWithClickBehavior : Behavior<ContentControl>
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(ContentControlWithClickBehavior));

        /// <summary>
        /// True only between a left-button press on the control and the next move, enter, leave or
        /// release.
        /// </summary>
        public bool IsClickedOnContentControl;
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp += AssociatedObject_MouseLeftButtonUp;
            AssociatedObject.MouseMove += AssociatedObject_MouseMove;
            AssociatedObject.MouseEnter += AssociatedObject_MouseEnter;
            AssociatedObject.MouseLeave += AssociatedObject_MouseLeave;
        }

        private void AssociatedObject_MouseLeave(object sender, MouseEventArgs e)
        {
            IsClickedOnContentControl = false;
        }

        private void AssociatedObject_MouseEnter(object sender, MouseEventArgs e)
        {
            IsClickedOnContentControl = false;
        }

        private void AssociatedObject_MouseMove(object sender, MouseEventArgs e)
        {
            // Any movement, however small, cancels the pending click, so drags never trigger the
            // command.
            IsClickedOnContentControl = false;
        }

        void AssociatedObject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsClickedOnContentControl)
            {
                if (this.Command != null)
                {
                    this.Command.Execute(null);
                    // The release is consumed only when a command actually ran; otherwise it
                    // continues on to other handlers.
                    e.Handled = true;
                }
            }
            IsClickedOnContentControl = false;
        }

        void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsClickedOnContentControl = true;
            // Marking the press handled stops it bubbling, so parent elements do not receive it
            // too.
            e.Handled = true;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.MouseLeftButtonDown -= AssociatedObject_MouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp -= AssociatedObject_MouseLeftButtonUp;
            AssociatedObject.MouseMove -= AssociatedObject_MouseMove;
            AssociatedObject.MouseEnter -= AssociatedObject_MouseEnter;
            AssociatedObject.MouseLeave -= AssociatedObject_MouseLeave;
        }
    }
}
