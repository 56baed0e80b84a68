/*
 * Code-behind for the zone-type selection popup. The XAML root routes MouseLeftButtonUp to the
 * handler here, which calls the Close delegate assigned by the host. Releasing the left button
 * anywhere on the control therefore dismisses the popup.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for ZoneSelectionPopupView.xaml
    /// </summary>
    public partial class ZoneSelectionPopupView : UserControl, Belridor.Gulliver.FloorPlan.Drawing.ICallOutView, IView
    {
        public ZoneSelectionPopupView()
        {
            InitializeComponent();
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Close is optional: with no delegate assigned, the click does nothing, and the bool
            // the delegate returns is ignored.
            if (Close != null)
            {
                Close();
            }
        }
        public Func<bool> Close
        {
            get;
            set;
        }
    }
}
