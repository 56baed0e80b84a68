/*
 * Code-behind for a shade group assignment view whose single input is an ItemsSource dependency
 * property set or bound by the host. The class registers no commands or handlers.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for OutputQSShadeGroupsAssignment.xaml
    /// </summary>
    public partial class OutputQSShadeGroupsAssignment : UserControl
    {
        #region Commands
        /// <summary>
        /// Null until the host supplies a collection, because no default value is registered.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(OutputQSShadeGroupsAssignment));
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
        public OutputQSShadeGroupsAssignment()
        {
            InitializeComponent();
        }        
    }
}
