/*
 * Hosts the IR preset grid markup and keeps the UIContext it is given in the control's resource
 * dictionary under the "UIContext" key, so the markup can reach it as a resource.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for IRPresetGridView.xaml
    /// </summary>
    public partial class IRPresetGridView : UserControl, IView
    {
        public IRPresetGridView(UIContext uiContext)
        {
            // Stored before InitializeComponent so the resource entry already exists while the
            // markup is being built.
            UIContext = uiContext;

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
