/*
 * A WPF assignment grid control for Remote Maestros whose code-behind only exposes three ICommand
 * dependency properties: cut, paste and unassign. The host view model supplies these for the
 * markup to bind to, and the class itself never executes them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// The class that contains the control for the assignement grid
    /// for Remote Maestros
    /// </summary>
    public partial class RemoteMaestrosOutputAssignment : UserControl
    {
        #region DependencyProperties
        /// <summary>
        /// No default is registered, so each command is null until a host binds one.
        /// </summary>
        public static readonly DependencyProperty CutCommandProperty =
            DependencyProperty.Register("CutCommand", typeof(ICommand), typeof(RemoteMaestrosOutputAssignment));

        public static readonly DependencyProperty PasteCommandProperty =
            DependencyProperty.Register("PasteCommand", typeof(ICommand), typeof(RemoteMaestrosOutputAssignment));

        public static readonly DependencyProperty UnassignCommandProperty =
            DependencyProperty.Register("UnassignCommand", typeof(ICommand), typeof(RemoteMaestrosOutputAssignment));

        #endregion

        #region Public Properties
        /// <summary>
        /// Only forwards to the dependency property, because bindings bypass this wrapper.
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

        #endregion

        #region Public Methods
        /// <summary>
        /// Creates an instance of <see cref="RemoteMaestrosOutputAssignment"/> class
        /// </summary>
        public RemoteMaestrosOutputAssignment()
        {
            // Loads the grid markup, which consumes the commands above.
            InitializeComponent();
        }
        #endregion
    }
}
