/*
 * Code-behind for a WPF user control that only loads its XAML. It implements IView by forwarding
 * the interface's DataContext to the control's own DataContext, which is how the framework
 * attaches the bound model view.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for SecuredAccessOptionTemplateSettingView.xaml
    /// </summary>
    public partial class SecuredAccessOptionTemplateSettingView : System.Windows.Controls.UserControl, Belridor.Gulliver.UIFramework.WpfCore.IView
    {

        public SecuredAccessOptionTemplateSettingView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
