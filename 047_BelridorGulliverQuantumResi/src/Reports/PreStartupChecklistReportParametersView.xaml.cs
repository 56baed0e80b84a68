/*
 * Code-behind for the pre-startup checklist parameters view, which keeps the UIContext it is
 * created with in its own resource dictionary.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{    
    ///<summary>
    /// Interaction logic for PreStartupChecklistReportParametersView.xaml
    ///</summary>
    public sealed partial class PreStartupChecklistReportParametersView: UserControl, IView, IUIContextAware
    {
        public PreStartupChecklistReportParametersView(UIContext uiContext)
        {
            this.InitializeComponent();
            this.UIContext = uiContext;
        }

        public UIContext UIContext
        {
            get
            {
                // The context is stored under the "UIContext" resource key; the getter's cast
                // gives null if that key holds anything else.
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }
    }
}
