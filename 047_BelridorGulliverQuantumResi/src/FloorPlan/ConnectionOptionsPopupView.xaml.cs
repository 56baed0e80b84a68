/*
 * Code-behind for the connection options pop-up. It maps IView.DataContext onto the WPF
 * DataContext. Releasing the left mouse button anywhere on the control calls the host-supplied
 * Close callback when one is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for ConnectionOptionsPopupView.xaml
    /// </summary>
    public partial class ConnectionOptionsPopupView : UserControl, ICallOutView
    {
        public ConnectionOptionsPopupView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }

        public Func<bool> Close { get; set; }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Close != null)
            {
                Close();
            }
        }
    }
}
