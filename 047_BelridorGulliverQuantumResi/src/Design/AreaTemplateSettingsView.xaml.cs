/*
 * Code-behind for the area template settings panel; its constructor only loads the XAML layout,
 * and the class is marked as an IView.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System.Windows.Controls;
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    ///     Interaction logic for AreaTemplateSettingsView.xaml
    /// </summary>
    public partial class AreaTemplateSettingsView : UserControl, IView
    {
        public AreaTemplateSettingsView()
        {
            this.InitializeComponent();
        }
    }
}
