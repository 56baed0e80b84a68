/*
 * Code-behind for the fixture-quantity pop-up. It keeps the UIContext as a resource, and focuses
 * and selects the quantity box as soon as it loads, so typing replaces the old value.
 */
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public partial class NewFixtureStampedView : UserControl, IView
    {
        public NewFixtureStampedView(UIContext uiContext)
        {
            this.InitializeComponent();
            UIContext = uiContext;
        }
        public UIContext UIContext
        {
            get
            {
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        private void FixQtyTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            tb.Focus();
            tb.SelectAll();
        }
    }
}
