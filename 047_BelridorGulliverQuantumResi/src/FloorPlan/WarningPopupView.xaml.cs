/*
 * Code-behind for the warning popup: it loads the XAML and exposes a Close delegate for the
 * hosting call-out code to assign.
 */
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for WarningPopupView.xaml
    /// </summary>
    public partial class WarningPopupView : UserControl, IView, ICallOutView
    {
        public WarningPopupView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This stays null until the host assigns it; nothing in this class invokes it.
        /// </summary>
        public Func<bool> Close
        {
            get;
            set;
        }
    }
}
