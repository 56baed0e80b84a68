/*
 * Hosts the timeout pop-up's combo box and passes the framework's data context straight through to
 * WPF, so the pop-up view model registered with it binds to the control.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for TimeoutUpdatePopUpView.xaml
    /// </summary>
    public sealed partial class TimeoutUpdatePopUpView : System.Windows.Controls.UserControl, IView
    {
        public TimeoutUpdatePopUpView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
