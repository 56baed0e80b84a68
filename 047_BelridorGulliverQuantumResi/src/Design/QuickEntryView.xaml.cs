/*
 * Hosts the quick entry popup and keeps its UIContext in the control's resources, which are set
 * before InitializeComponent loads the XAML.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for QuickEntryView.xaml
    /// </summary>
    public partial class QuickEntryView : UserControl, IView
    {
        public QuickEntryView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            // The value is read back from resources, so this returns null if the "UIContext" entry
            // is missing or is not a UIContext.
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }
    }
}
