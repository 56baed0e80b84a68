/*
 * A WPF grid control for wireless devices with occupancy sensor input whose code-behind only
 * declares dependency properties. The host supplies cut, paste and unassign commands, a
 * selection-changed command and the ItemsSource of device rows. Every value enters through
 * bindings, and the class holds no other state and runs none of the commands.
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
    /// (Occupeny sensor input )
    /// </summary>
    public partial class WirelessInputSensorAssignment : UserControl
    {
        #region Public Properties

        /// <summary>
        /// The owner type here is this class, so the registration is separate from the same-named
        /// properties of the other assignment controls. It is null until bound.
        /// </summary>
        public static readonly DependencyProperty CutCommandProperty =
           DependencyProperty.Register("CutCommand", typeof(ICommand), typeof(WirelessInputSensorAssignment));

        public static readonly DependencyProperty PasteCommandProperty =
            DependencyProperty.Register("PasteCommand", typeof(ICommand), typeof(WirelessInputSensorAssignment));

        public static readonly DependencyProperty UnassignCommandProperty =
            DependencyProperty.Register("UnassignCommand", typeof(ICommand), typeof(WirelessInputSensorAssignment));

        /// <summary>
        /// The command to be executed when the device grid lselection changes
        /// </summary>
        public static readonly DependencyProperty SelectionChangedCommandProperty =
          DependencyProperty.Register("SelectionChangedCommand", typeof(ICommand), typeof(WirelessInputSensorAssignment));

        /// <summary>
        /// The ItemSource list for wireless input device
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(WirelessInputSensorAssignment));

        /// <summary>
        /// The wrappers only forward to their dependency properties, because bindings set the
        /// values directly.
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
        /// Nothing in this class executes the command. It is kept only for bindings in the markup.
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
        /// Initializes a new instance of the WirelessInputSensorAssignment class.
        /// </summary>
        public WirelessInputSensorAssignment()
        {
            // Loads the grid markup that uses ItemsSource and the commands.
            InitializeComponent();
        }
        #endregion
    }
}
