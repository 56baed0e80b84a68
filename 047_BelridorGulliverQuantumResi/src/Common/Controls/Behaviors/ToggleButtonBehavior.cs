/*
 * Makes a ToggleButton act as a one-way switch while BindStateChangeBehavior is true. Space or
 * Enter turns an unchecked button on. Once the button is checked, the handlers swallow those keys
 * when aimed at the button itself, and they swallow mouse presses whose original source is a Grid,
 * so those inputs cannot turn it off. The change callback adds both preview handlers on true and
 * removes both on false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Common.Controls.Behaviors
{
    /// <summary>
    /// ToggleButton Behaviors
    /// </summary>
    public class ToggleButtonBehavior
    {
        /// <summary>
        /// The BindStateChangeBehavior attached property
        /// </summary>
        public static readonly DependencyProperty BindStateChangeBehaviorProperty = DependencyProperty.RegisterAttached(
            "BindStateChangeBehavior", typeof(bool), typeof(ToggleButtonBehavior), new UIPropertyMetadata(false,
            OnBindStateChangeBehavior));

        /// <summary>
        /// Gets the BindStateChangeBehavior attached property
        /// </summary>
        /// <param name="toggleButton"></param>
        /// <returns></returns>
        public static bool GetBindStateChangeBehavior(ToggleButton toggleButton)
        {
            return (bool)toggleButton.GetValue(BindStateChangeBehaviorProperty);
        }

        /// <summary>
        /// Sets the BindStateChangeBehavior attached property
        /// </summary>
        /// <param name="toggleButton"></param>
        /// <param name="value"></param>
        public static void SetBindStateChangeBehavior(ToggleButton toggleButton, bool value)
        {
            toggleButton.SetValue(BindStateChangeBehaviorProperty, value);
        }

        /// <summary>
        /// Called when [bind state change preview key down].
        /// </summary>
        /// <param name="depObj">The dep obj.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnBindStateChangeBehavior(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            if (depObj is ToggleButton toggleButton && e.NewValue is bool)
            {
                if ((bool)e.NewValue)
                {
                    toggleButton.PreviewKeyDown += OnPreviewKeyDown;
                    toggleButton.PreviewMouseDown += OnPreviewMouseDown;
                }
                else
                {
                    toggleButton.PreviewMouseDown -= OnPreviewMouseDown;
                    toggleButton.PreviewKeyDown -= OnPreviewKeyDown;
                }
            }
        }

        /// <summary>
        /// Called when on preview key down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space || e.Key == Key.Enter)
            {
                var tb = sender as ToggleButton;
                if (tb.IsChecked == true)
                {
                    // Handled is set only when the button itself is the original source, so Space
                    // or Enter typed into an element hosted in the button's content still reaches
                    // that element.
                    if (e.OriginalSource == sender)
                    {
                        e.Handled = true;
                    }
                }
                else
                {
                    // This toggles false to true. A null (indeterminate) state stays null, because
                    // negating a null bool? yields null. When the button itself is the original
                    // source the event is handled, so the button's own key handling cannot undo it.
                    tb.IsChecked = !tb.IsChecked;
                    if (e.OriginalSource == sender)
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Called when on preview mouse down event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private static void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press whose original source is a Grid is cancelled, for example one landing
            // on a Grid in the button's template or content. Presses on other elements still reach
            // the button even when it is checked.
            if (e.OriginalSource is Grid && (sender as ToggleButton).IsChecked == true)
            {
                e.Handled = true;
            }
        }
    }
}
