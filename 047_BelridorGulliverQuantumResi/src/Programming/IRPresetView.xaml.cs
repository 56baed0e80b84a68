using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for IRPresetView.xaml
    /// </summary>
    public partial class IRPresetView : UserControl, IView, IUIContextAware
    {
        public IRPresetView(UIContext uiContext)
        {
            this.UIContext = uiContext;

            InitializeComponent();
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
    }
}
