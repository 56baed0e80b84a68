/*
 * Code-behind for a sensor assignment view that receives its items from the host through one
 * ItemsSource dependency property. It has no other code beyond loading its markup.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for InputSensorMultipleAssignment.xaml
    /// </summary>
    public partial class InputSensorMultipleAssignment : UserControl
    {
        #region Commands
        /// <summary>
        /// Defaults to null because no metadata is registered; any IEnumerable may be bound.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(InputSensorMultipleAssignment));
        public IEnumerable ItemsSource
        {
            get
            {
                return (IEnumerable)GetValue(ItemsSourceProperty);
            }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }
        #endregion
        public InputSensorMultipleAssignment()
        {
            InitializeComponent();
        }
    }
}
