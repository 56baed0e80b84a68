/*
 * Extends RadioButton with IsCheckedExt, a nullable check state that binds two-way by default and
 * drives IsChecked through its change callback. When CanUserUnCheck is false, a click always sets
 * IsCheckedExt to true, as an ordinary radio button would. When CanUserUnCheck is true, a click
 * flips the value, so clicking a checked button again clears it. OnUnchecked keeps IsCheckedExt in
 * step when the base control clears IsChecked, for example when another button in the same group
 * is checked.
 */
namespace Belridor.Gulliver.CommonWpfControls
{
	using System.Windows;
	using System.Windows.Controls;

    /// <summary>
    /// Extended radio button has two states true and false. Additionally it has null state that makes its three state.
    /// </summary>
    public class RadioButtonExtended : RadioButton
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RadioButtonExtended"/> class.
        /// </summary>
        public RadioButtonExtended()
        {
            this.Click += new RoutedEventHandler(RadioButtonExtended_Click);
        }

        /// <summary>
        /// IsCheckedExt defaults to false and is journaled; IsCheckedRealChanged copies every
        /// change into IsChecked, so a binding to IsCheckedExt controls what the button shows.
        /// </summary>
        public static readonly DependencyProperty IsCheckedExtProperty = DependencyProperty.Register("IsCheckedExt", typeof(bool?), typeof(RadioButtonExtended), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal, new PropertyChangedCallback(IsCheckedRealChanged)));
        /// <summary>
        /// Defaults to false, which gives ordinary radio button behaviour.
        /// </summary>
        public static readonly DependencyProperty CanUserUnCheckProperty = DependencyProperty.Register("CanUserUnCheck", typeof(bool), typeof(RadioButtonExtended), new FrameworkPropertyMetadata(false, null));

        /// <summary>
        /// Called when [unchecked].
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);

            // Whatever CanUserUnCheck is, IsCheckedExt is reset here, so it does not stay true
            // after another member of the group is checked.
            // Only a true value is reset, so a null IsCheckedExt stays null when the base
            // control clears IsChecked.
            if (this.IsCheckedExt == true)
            {
                this.IsCheckedExt = false;
            }
        }

        /// <summary>
        /// Handles the Click event of the RadioButtonExtended control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void RadioButtonExtended_Click(object sender, RoutedEventArgs e)
        {
            if (this.CanUserUnCheck)
            {
                // Negation on a nullable bool turns true into false and false into true, and
                // leaves null as null.
                this.IsCheckedExt = !this.IsCheckedExt;
            }
            else
            {
                this.IsCheckedExt = true;
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is checked real.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is checked real; otherwise, <c>false</c>.
        /// </value>
        public bool? IsCheckedExt
        {
            get
            {
                return (bool?)GetValue(IsCheckedExtProperty);
            }
            set
            {
                SetValue(IsCheckedExtProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can user un check.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can user un check; otherwise, <c>false</c>.
        /// </value>
        public bool CanUserUnCheck
        {
            get
            {
                return (bool)GetValue(CanUserUnCheckProperty);
            }
            set
            {
                SetValue(CanUserUnCheckProperty, value);
            }
        }

        /// <summary>
        /// Called when [is checked extended changed callback].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        public static void IsCheckedRealChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RadioButtonExtended)d).IsChecked = (bool?)e.NewValue;
        }
        #endregion
    }
}
