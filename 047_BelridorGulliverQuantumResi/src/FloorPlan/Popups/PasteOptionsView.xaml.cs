/*
 * Code-behind for the paste-options popup, whose markup holds one ToggleButton; it loads that XAML
 * and exposes a settable Close delegate, with no other logic.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan.Popups
{
    public partial class PasteOptionsView : UserControl, ICallOutView, IView
    {
        public PasteOptionsView()
        {
            InitializeComponent();
        }

        public Func<bool> Close { get; set; }
    }
}
