/*
 * Hosts the button type panel and keeps its UIContext as a resource entry named "UIContext", so
 * markup and code share one object, and exposes the data context through the IView contract.
 */
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for ButtonTypeView.xaml
    /// </summary>
    public partial class ButtonTypeView : UserControl, IView, IUIContextAware
    {
        public ButtonTypeView(UIContext uicontext)
        {
            // Stored before InitializeComponent so the resource entry already exists while the
            // markup loads.
            UIContext = uicontext;

            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                // Yields null when the entry is absent or not a UIContext.
                return this.Resources["UIContext"] as UIContext;
            }

            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }
    }
}
