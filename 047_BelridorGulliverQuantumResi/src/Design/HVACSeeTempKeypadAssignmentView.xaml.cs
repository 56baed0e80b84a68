/*
 * Code-behind for a keypad assignment view whose only host input is an ItemsSource dependency
 * property. It declares no commands, and the constructor only loads the markup.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for HVACSeeTempKeypadAssignmentView.xaml
    /// </summary>
    public partial class HVACSeeTempKeypadAssignmentView : UserControl
    {
        #region Commands
        /// <summary>
        /// Typed as the non-generic IEnumerable so any collection can be bound; with no registered
        /// default, it is null until the host sets it.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(HVACSeeTempKeypadAssignmentView));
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
        public HVACSeeTempKeypadAssignmentView()
        {
            InitializeComponent();
        }   
    }
}
