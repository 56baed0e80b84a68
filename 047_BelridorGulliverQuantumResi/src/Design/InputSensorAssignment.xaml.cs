/*
 * Hosts one ExtendedDataGrid whose rows come from ItemsSource. The grid finds the property by
 * binding up to its UserControl ancestor, so setting ItemsSource is all a caller needs to do to
 * fill it.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.CommonWpfControls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for InputSensorAssignment.xaml
    /// </summary>
    public partial class InputSensorAssignment
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(InputSensorAssignment));
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        public InputSensorAssignment()
        {
            InitializeComponent();
        }
    }
}
