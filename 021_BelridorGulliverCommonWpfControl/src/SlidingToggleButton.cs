/*
 * Declares IsOn as a dependency property so it can be bound and styled. The accessor only reads
 * and writes that property store, and its default is false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Interaction logic for SlidingToggleButton.xaml
    /// </summary>
    public partial class SlidingToggleButton : UserControl
    {
        public static readonly DependencyProperty IsOnProperty =
            DependencyProperty.Register("IsOn", typeof(bool), typeof(SlidingToggleButton));

        public bool IsOn
        {
            get { return (bool)GetValue(IsOnProperty); }
            set { SetValue(IsOnProperty, value); }
        }
    }
}
