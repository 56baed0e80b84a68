/*
 * Code-behind for the connection confirmation pop-up. It maps IView.DataContext onto the WPF
 * DataContext. Releasing the left mouse button anywhere on the control calls the Close callback,
 * but only when one has been set.
 */
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for ConnectionConfirmationPopupView.xaml
    /// </summary>
    public partial class ConnectionConfirmationPopupView : UserControl, ICallOutView
    {
        public ConnectionConfirmationPopupView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Set by the code that shows the pop-up; while it is null, a click does nothing.
        /// </summary>
        public Func<bool> Close { get; set; }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if(Close != null)
            {
                Close();
            }
        }
    }
}
