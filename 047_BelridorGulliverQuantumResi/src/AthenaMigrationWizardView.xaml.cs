/*
 * Holds the wizard's outer view; the UIContext passed in is stored as the "UIContext" resource so
 * that XAML bindings can refer to it.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi
{
    public partial class AthenaMigrationWizardView : UserControl, IView, IUIContextAware
    {
        public AthenaMigrationWizardView(UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext;
        }

        /// <summary>
        /// Shortcut property to this views resource "UIContext"
        /// </summary>
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
    }
}
