/*
 * Exposes the wired-dimmer grid as a control with a single bindable ItemsSource dependency
 * property, which defaults to null and accepts any IEnumerable the hosting view supplies.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design;

/// <summary>
/// Interaction logic for WiredDimmerAssignment.xaml
/// </summary>
public partial class WiredDimmerAssignment : UserControl
{
    public static readonly DependencyProperty ItemsSourceProperty =
        DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(WiredDimmerAssignment));

    public WiredDimmerAssignment()
    {
        InitializeComponent();
    }

    public IEnumerable ItemsSource
    {
        get { return (IEnumerable)GetValue(ItemsSourceProperty); }
        set { SetValue(ItemsSourceProperty, value); }
    }
}
