/*
 * Code-behind for the cable-edit popup: the constructor only loads its XAML, and Close holds a
 * Func<bool> delegate that other code assigns.
 */
using System;
using System.Windows.Controls;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan.Popups
{
    public partial class EditOblaniaCablePopupView : UserControl, IView, ICallOutView
    {
        public EditOblaniaCablePopupView()
        {
            InitializeComponent();
        }

        public Func<bool> Close { get; set; }
    }
}
