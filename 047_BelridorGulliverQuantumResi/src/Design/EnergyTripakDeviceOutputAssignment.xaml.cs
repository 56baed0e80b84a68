/*
 * Code-behind for an output assignment control that receives three host-supplied commands, cut,
 * paste and unassign, as ICommand dependency properties. Unlike the other assignment controls
 * here, it registers neither an ItemsSource nor a where-programmed command. A host therefore
 * cannot pass items or that action to it through properties of this class.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for EnergyTripakDeviceOutputAssignment.xaml
    /// </summary>
    public partial class EnergyTripakDeviceOutputAssignment : UserControl
    {
        #region Commands
        /// <summary>
        /// Registered without metadata, so each command is null until it is bound or set; this
        /// class only holds the commands and never calls Execute.
        /// </summary>
        public static readonly DependencyProperty CutCommandProperty =
            DependencyProperty.Register("CutCommand", typeof(ICommand), typeof(EnergyTripakDeviceOutputAssignment));
        public static readonly DependencyProperty PasteCommandProperty =
            DependencyProperty.Register("PasteCommand", typeof(ICommand), typeof(EnergyTripakDeviceOutputAssignment));
        public static readonly DependencyProperty UnassignCommandProperty =
            DependencyProperty.Register("UnassignCommand", typeof(ICommand), typeof(EnergyTripakDeviceOutputAssignment));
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
        #endregion
        /// <summary>
        /// Loads the markup; no handlers or defaults are set up in code.
        /// </summary>
        public EnergyTripakDeviceOutputAssignment()
        {
            InitializeComponent();
        }       
    }
}
