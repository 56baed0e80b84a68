/*
 * Code-behind for the report preferences screen; it keeps the UIContext in the control's resources
 * under the "UIContext" key so that XAML can reach it as a resource.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

#nullable enable 
namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    public partial class ReportPreferencesView:UserControl,IView,IUIContextAware
    {   
    public ReportPreferencesView(UIContext uiContext)
        {
            this.InitializeComponent();
            // Set after InitializeComponent, whereas the other views here set it first.
            this.UIContext = uiContext;
        }
        public UIContext UIContext
        {
            get { return (this.Resources[(object)"UIContext"] as UIContext)!; }
            private set { this.Resources[(object)"UIContext"] = (object)value; }
        }

    }
}
#nullable restore
