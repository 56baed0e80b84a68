/*
 * Written from its callers (declared nowhere in the first commit): 047's as-built wizard wraps its
 * steps in it. A content control that holds its content and, while IsBusy is set, keeps the
 * user from working in it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class BusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
            nameof(IsBusy), typeof(bool), typeof(BusyIndicator), new PropertyMetadata(false, (d, e) => ((UIElement)d).IsEnabled = !(bool)e.NewValue));

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }
    }
}
