/*
 * Code-behind for an output assignment control that does no work itself and takes everything from
 * its host through dependency properties. These are four ICommand values for cut, paste, unassign
 * and opening the where-programmed window, plus an ItemsSource collection. The host binds or sets
 * them, and the markup loaded by InitializeComponent can route user actions and item display
 * through them. Each property is registered without metadata, so all of them start as null.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for DeviceOutputAssignment.xaml
    /// </summary>
    public partial class DeviceOutputAssignment : UserControl
    {
        #region Commands

        /// <summary>
        /// The commands are only stored here; nothing in this code-behind executes them or checks
        /// CanExecute, so invoking them is left to whatever binds to them.
        /// </summary>
        public static readonly DependencyProperty CutCommandProperty =
            DependencyProperty.Register("CutCommand", typeof(ICommand), typeof(DeviceOutputAssignment));
        public static readonly DependencyProperty PasteCommandProperty =
            DependencyProperty.Register("PasteCommand", typeof(ICommand), typeof(DeviceOutputAssignment));
        public static readonly DependencyProperty UnassignCommandProperty =
            DependencyProperty.Register("UnassignCommand", typeof(ICommand), typeof(DeviceOutputAssignment));
        public static readonly DependencyProperty OpenWhereProgrammedWindowCommandProperty =
            DependencyProperty.Register("OpenWhereProgrammedWindowCommand", typeof(ICommand), typeof(DeviceOutputAssignment));
        public ICommand CutCommand
        {
            get
            {
                return (ICommand)GetValue(CutCommandProperty);
            }
            set
            {
                SetValue(CutCommandProperty, value);
            }
        }
        public ICommand PasteCommand
        {
            get
            {
                return (ICommand)GetValue(PasteCommandProperty);
            }
            set
            {
                SetValue(PasteCommandProperty, value);
            }
        }
        public ICommand UnassignCommand
        {
            get
            {
                return (ICommand)GetValue(UnassignCommandProperty);
            }
            set
            {
                SetValue(UnassignCommandProperty, value);
            }
        }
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
        /// Typed as the non-generic IEnumerable, so any collection type can be bound; it stays null
        /// until the host sets it.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(DeviceOutputAssignment));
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
        /// <summary>
        /// InitializeComponent loads the markup, so named elements and bindings exist only after
        /// this call.
        /// </summary>
        public DeviceOutputAssignment()
        {
            InitializeComponent();
        }
    }
}
