/*
 * Hosts the daylight-row popup content and closes it when the left mouse button is released
 * anywhere over the control, through the Close callback set by its owner.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for AssignDaylightRowPopupView.xaml
    /// </summary>
    public partial class AssignDaylightRowPopupView : UserControl, ICallOutView, IView
    {
        public AssignDaylightRowPopupView()
        {
            InitializeComponent();
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Close != null)
            {
                Close();
            }
        }

        /// <summary>
        /// Supplied by the callout host; the bool it returns is ignored here, and while it is null
        /// clicks do nothing.
        /// </summary>
        public Func<bool> Close { get; set; }

        object IView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
    }
}
