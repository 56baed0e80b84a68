/*
 * Wraps a sensor-assignment grid in a user control: the inner ExtendedDataGrid binds through its
 * UserControl ancestor to ItemsSource, so the grid shows whatever collection is set there.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.CommonWpfControls;

namespace Belridor.Gulliver.QuantumResi.Design;

/// <summary>
/// Interaction logic for InputBallastSensorAssignment.xaml
/// </summary>
public partial class InputBallastSensorAssignment
{
    public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(InputBallastSensorAssignment));
    public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public InputBallastSensorAssignment()
    {
        InitializeComponent();
    }
}
