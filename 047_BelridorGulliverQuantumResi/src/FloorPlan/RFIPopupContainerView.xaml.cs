/*
 * Code-behind for the RFI popup container. It keeps its UIContext in the control's resources,
 * draws a one-pixel border only when it is hosted inside a Popup, and on Escape closes whichever
 * host it has.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for RFIPopupContainerView.xaml
    /// </summary>
    public partial class RFIPopupContainerView : IView, ICallOutView
    {
        public RFIPopupContainerView(UIContext uiContext)
        {
            this.InitializeComponent();
            this.UIContext = uiContext;
        }

        public UIContext UIContext
        {
            // Kept in the UIContext resource entry rather than a field; the constructor sets it
            // after InitializeComponent has built the resources.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        public Func<bool> Close { get; set; }

        object IView.DataContext
        {
            get
            {
                return this.DataContext;
            }

            set
            {
                this.DataContext = value;
            }
        }

        private void RFIPopupContainerView_Loaded(object sender, RoutedEventArgs e)
        {
            // Border and corners are reset first; the one-pixel border is then applied only when a
            // Popup ancestor is found.
            this.ParentRFIBorder.BorderThickness = new Thickness(0);
            this.ParentRFIBorder.CornerRadius = new CornerRadius(0);
            if (UtilityFunctions.FindParent<Popup>(this) != null)
            {
                this.ParentRFIBorder.BorderThickness = new Thickness(1);
            }
        }

        private void RFIPopupContainerView_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Escape)
            {
                Popup popup = UtilityFunctions.FindParent<Popup>(this);
                // Outside a Popup, the host-supplied Close delegate is called and the key is
                // marked handled, so nothing closes if no delegate is set. Inside a Popup, the
                // popup closes and the key is left unhandled.
                if (popup == null)
                {
                    e.Handled = true;
                    this.Close?.Invoke();
                }
                else
                {
                    popup.Close();
                }
            }
        }
    }
}
