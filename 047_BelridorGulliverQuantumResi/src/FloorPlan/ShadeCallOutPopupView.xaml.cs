/*
 * Empty code-behind for the shade marker call-out, which hosts its content in a ContentControl;
 * the canvas sets Close to let the view dismiss itself.
 */
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for ShadeCallOutPopupView.xaml
    /// </summary>
    public partial class ShadeCallOutPopupView : UserControl, ICanvasChildView
    {
        public ShadeCallOutPopupView()
        {
            InitializeComponent();
        }

        public Func<bool> Close
        {
            get;
            set;
        }
    }
}
