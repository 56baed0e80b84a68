/*
 * A WPF grid control for wireless devices with occupancy sensor input, here the QSM variant, whose
 * code-behind only declares dependency properties. The host supplies cut, paste and unassign
 * commands, a selection-changed command and the ItemsSource of devices. The markup binds to these,
 * and the class itself neither reads nor executes them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Control that contains the grid for wireless devices
    /// Occupeny sensor input
    /// </summary>
    public partial class WirelessInputQSMSensorAssignment : UserControl
    {
        #region Public Properties

        /// <summary>
        /// Registered with this class as owner, so the same name in sibling controls refers to
        /// separate properties. No default is given, so the value is null until bound.
        /// </summary>
        public static readonly DependencyProperty CutCommandProperty =
           DependencyProperty.Register("CutCommand", typeof(ICommand), typeof(WirelessInputQSMSensorAssignment));

        public static readonly DependencyProperty PasteCommandProperty =
            DependencyProperty.Register("PasteCommand", typeof(ICommand), typeof(WirelessInputQSMSensorAssignment));

        public static readonly DependencyProperty UnassignCommandProperty =
            DependencyProperty.Register("UnassignCommand", typeof(ICommand), typeof(WirelessInputQSMSensorAssignment));

        /// <summary>
        /// The command to be executed when the device grid selection changes
        /// </summary>
        public static readonly DependencyProperty SelectionChangedCommandProperty =
          DependencyProperty.Register("SelectionChangedCommand", typeof(ICommand), typeof(WirelessInputQSMSensorAssignment));

        /// <summary>
        /// The ItemSource list for wireless input device
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(WirelessInputQSMSensorAssignment));

        /// <summary>
        /// The wrappers only call GetValue and SetValue. WPF bindings bypass them, so extra code
        /// here would not run for bound values.
        /// </summary>
        public ICommand CutCommand
        {
            get { return (ICommand)GetValue(CutCommandProperty); }
            set { SetValue(CutCommandProperty, value); }
        }

        public ICommand PasteCommand
        {
            get { return (ICommand)GetValue(PasteCommandProperty); }
            set { SetValue(PasteCommandProperty, value); }
        }

        public ICommand UnassignCommand
        {
            get { return (ICommand)GetValue(UnassignCommandProperty); }
            set { SetValue(UnassignCommandProperty, value); }
        }

        /// <summary>
        /// Stored for bindings only. Nothing in this class executes it.
        /// </summary>
        public ICommand SelectionChangedCommand
        {
            get { return (ICommand)GetValue(SelectionChangedCommandProperty); }
            set { SetValue(SelectionChangedCommandProperty, value); }
        }

        /// <summary>
        /// ItemSource
        /// </summary>
        public System.Collections.IEnumerable ItemsSource
        {
            get { return (System.Collections.IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the WirelessInputQSMSensorAssignment class.
        /// </summary>
        public WirelessInputQSMSensorAssignment()
        {
            // Loads the grid markup that consumes ItemsSource and the commands.
            InitializeComponent();
        }
        #endregion
    }
}
