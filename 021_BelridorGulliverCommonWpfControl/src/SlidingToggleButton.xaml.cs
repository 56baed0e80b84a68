/*
 * Code-behind for the toggle. The On and Off buttons in the markup both send their clicks to one
 * handler, which flips IsOn, so pressing either button switches the state.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using BelridorI18N = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Interaction logic for SlidingToggleButton.xaml
    /// </summary>
    public partial class SlidingToggleButton
    {
        public SlidingToggleButton()
        {
            InitializeComponent();
        }

        private void ToggleIsOnButton(object sender, RoutedEventArgs e)
        {
            IsOn = !IsOn;
        }
    }
}
