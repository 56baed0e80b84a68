/*
 * Code-behind for a popup user control; its settable Close delegate lets the hosting call-out
 * supply how the popup is closed.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using Belridor.Gulliver.FloorPlan.Drawing;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using System;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SubsystemPopupView.xaml
    /// </summary>
    public partial class SubsystemPopupView : UserControl, ICallOutView, IView
    {
        public SubsystemPopupView()
        {
            this.InitializeComponent();
        }

        public Func<bool> Close { get; set; }
    }
}
