/*
 * Runs a command once per press of the Space key on the attached element, ignoring presses that
 * start in a text box. The preview-down handler executes the command and clears fireKeyDown, and
 * the preview-up handler sets it again. Keyboard auto-repeat while Space is held down therefore
 * runs the command only once.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public class PreviewKeyDownBehavior : Behavior<UIElement>
    {
        /// <summary>
        /// Cleared after the command runs and set again by the release of any key, not only Space.
        /// </summary>
        private bool fireKeyDown = true;

        public static readonly DependencyProperty PreviewKeyDownCommandProperty =
             DependencyProperty.Register("PreviewKeyDownCommand",
             typeof(ICommand), typeof(PreviewKeyDownBehavior));

        public ICommand PreviewKeyDownCommand
        {
            get { return (ICommand)GetValue(PreviewKeyDownCommandProperty); }
            set { SetValue(PreviewKeyDownCommandProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
            AssociatedObject.PreviewKeyUp += AssociatedObject_PreviewKeyUp;
        }

        private void AssociatedObject_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            this.fireKeyDown = true;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
            AssociatedObject.PreviewKeyUp -= AssociatedObject_PreviewKeyUp;
        }

        private void AssociatedObject_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //Skip if the original source of containing event is from TextBox as the key down will not be required in this scenario
            if (!(e.OriginalSource is TextBoxBase))
            {
                // The event is left unhandled, so Space still reaches the element and its parents
                // after the command has run.
                if (e.Key == Key.Space && this.fireKeyDown)
                {
                    //last condition will be true only once until the key is released
                    this.PreviewKeyDownCommand.Execute(null);
                    this.fireKeyDown = false;
                }
            }
        }
    }
}
