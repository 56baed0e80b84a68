/*
 * A WPF assignment grid for default wired input devices whose code-behind only declares dependency
 * properties. The cut, paste and unassign commands, an update command tied to grid selection
 * changes, and the ItemsSource of device rows all come from the host through bindings. The class
 * holds no other state and executes none of the commands itself.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// The class that contains the control for the assignement grid
    /// for deafult input devices 
    /// </summary>
    public partial class WiredInputAssignment : UserControl
    {
        #region Member Variables
        /// <summary>
        /// Each registration names this class as the owner. Controls that register a "CutCommand"
        /// of their own therefore do not clash with it.
        /// </summary>
        public static readonly DependencyProperty CutCommandProperty =
            DependencyProperty.Register("CutCommand", typeof(ICommand), typeof(WiredInputAssignment));

        public static readonly DependencyProperty PasteCommandProperty =
            DependencyProperty.Register("PasteCommand", typeof(ICommand), typeof(WiredInputAssignment));

        public static readonly DependencyProperty UnassignCommandProperty =
            DependencyProperty.Register("UnassignCommand", typeof(ICommand), typeof(WiredInputAssignment));
        
        /// <summary>
        /// The command to be executed when the device grid selection changes
        /// </summary>
        public static readonly DependencyProperty UpdateCommandProperty =
          DependencyProperty.Register("UpdateCommand", typeof(ICommand), typeof(WiredInputAssignment));
        /// <summary>
        /// The ItemSource list for Wired input device
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(WiredInputAssignment));
        #endregion


        #region Public Properties
        /// <summary>
        /// The command wrappers only forward to their dependency properties, and all of them are
        /// null until bound.
        /// </summary>
        public ICommand PasteCommand
        {
            get { return (ICommand)GetValue(PasteCommandProperty); }
            set { SetValue(PasteCommandProperty, value); }
        }

        public ICommand CutCommand
        {
            get { return (ICommand)GetValue(CutCommandProperty); }
            set { SetValue(CutCommandProperty, value); }
        }

        public ICommand UnassignCommand
        {
            get { return (ICommand)GetValue(UnassignCommandProperty); }
            set { SetValue(UnassignCommandProperty, value); }
        }
        
        /// <summary>
        /// The class stores the command and never invokes it. Any call comes from whatever the
        /// markup binds it to.
        /// </summary>
        public ICommand UpdateCommand
        {
            get { return (ICommand)GetValue(UpdateCommandProperty); }
            set { SetValue(UpdateCommandProperty, value); }
        }
        
        /// <summary>
        /// Any IEnumerable can be bound. With no default registered, the grid has no rows until the
        /// host supplies a source.
        /// </summary>
        public System.Collections.IEnumerable ItemsSource
        {
            get { return (System.Collections.IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the WiredInputAssignment class.
        /// </summary>
        public WiredInputAssignment()
        {
            // Loads the grid markup that uses ItemsSource and the commands.
            InitializeComponent();
        }
        #endregion
    }
}
