/*
 * Canvas popup that dismisses itself on left-button release by calling the Close delegate its host
 * assigns. It also marks right-button releases as handled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for ReferenceTextPopupView.xaml
    /// </summary>
    public partial class ReferenceTextPopupView : UserControl, ICanvasChildView
    {
        public ReferenceTextPopupView()
        {
            InitializeComponent();
        }

        protected override void OnMouseRightButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Marking the event handled means handlers that ignore handled events will not act on
            // the right-button release.
            e.Handled = true;
            base.OnMouseRightButtonUp(e);
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Close stays null until a host assigns it; its bool result is ignored.
            if (this.Close != null)
            {
                this.Close();
            }
        }

        #region ICanvasChildView Members

        /// <summary>
        /// Assigned by the hosting canvas, which decides what closing means.
        /// </summary>
        public Func<bool> Close
        {
            get;
            set;
        }

        #endregion
    }
}
