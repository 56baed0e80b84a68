/*
 * Code-behind for an HVAC zone view that takes two inputs from its host as dependency properties:
 * an ItemsSource collection and a command for opening the where-programmed window. It exposes no
 * cut, paste or unassign command, so those actions are not offered through this control's
 * properties.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for HVACOutputZoneView.xaml
    /// </summary>
    public partial class HVACOutputZoneView : UserControl
    {        
        #region Commands
        /// <summary>
        /// Null until the host binds it, since no default is registered.
        /// </summary>
        public static readonly DependencyProperty OpenWhereProgrammedWindowCommandProperty =
           DependencyProperty.Register("OpenWhereProgrammedWindowCommand", typeof(ICommand), typeof(HVACOutputZoneView));
        public ICommand OpenWhereProgrammedWindowCommand
        {
            get
            {
                return (ICommand)GetValue(OpenWhereProgrammedWindowCommandProperty);
            }
            set
            {
                SetValue(OpenWhereProgrammedWindowCommandProperty, value);
            }
        }
        #endregion
        /// <summary>
        /// Any IEnumerable is accepted; the value is null until set.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(HVACOutputZoneView));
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
        public HVACOutputZoneView()
        {
            InitializeComponent();
        }       
    }
}
