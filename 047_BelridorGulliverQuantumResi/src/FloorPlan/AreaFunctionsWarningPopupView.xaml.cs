/*
 * Code-behind for the area validation popup, which exposes a Close delegate for the ICallOutView
 * contract and forwards IView.DataContext to the WPF DataContext so the assigned view model drives
 * the bindings.
 */
using System;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for AreaFunctionsWarningPopupView.xaml
    /// </summary>
    public partial class AreaFunctionsWarningPopupView : System.Windows.Controls.UserControl, Belridor.Gulliver.FloorPlan.Drawing.ICallOutView, IView
    {
        public AreaFunctionsWarningPopupView()
        {
            InitializeComponent();
        }

        public Func<bool> Close { get; set; }

        object IView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
    }
}
