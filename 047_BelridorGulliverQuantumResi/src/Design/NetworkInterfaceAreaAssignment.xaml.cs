/*
 * Shows monitored-area assignments in an ExtendedDataGrid, which binds through its UserControl
 * ancestor to the collection set on ItemsSource.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.CommonWpfControls;

namespace Belridor.Gulliver.QuantumResi.Design;

/// <summary>
/// Interaction logic for NetworkInterfaceAreaAssignment.xaml
/// </summary>
public sealed partial class NetworkInterfaceAreaAssignment
{
    /// <summary>
    /// ItemsSource is registered with no default value or change callback, so it starts null and
    /// the grid shows no rows until a collection is assigned.
    /// </summary>
    public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(NetworkInterfaceAreaAssignment));
    public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

    public static readonly DependencyProperty AreaNameColumnHeaderProperty = DependencyProperty.Register(nameof(AreaNameColumnHeader), typeof(string), typeof(NetworkInterfaceAreaAssignment));
    public string AreaNameColumnHeader { get => (string)GetValue(AreaNameColumnHeaderProperty); set => SetValue(AreaNameColumnHeaderProperty, value); }

    public NetworkInterfaceAreaAssignment()
    {
        InitializeComponent();
    }
}
