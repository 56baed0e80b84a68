/*
 * Code-behind of the shade validation messages call-out. Releasing the left button on the redraw
 * area's rectangle or its text calls the host-supplied Close; nothing happens when Close is unset.
 */
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for ShadeValidationMessagesView.xaml
    /// </summary>
    public partial class ShadeValidationMessagesView : UserControl, ICallOutView
    {
        public ShadeValidationMessagesView()
        {
            InitializeComponent();
        }

        public Func<bool> Close
        {
            get;
            set;
        }

        private void RedrawBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Close != null)
                Close();
        }
    }
}
