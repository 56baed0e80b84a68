/*
 * Code-behind for the Hyperion settings editor. It only loads the XAML layout and is marked as an
 * IView.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System.Windows;
    using System.Windows.Controls;
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// Interaction logic for HyperionTemplateSettingsView.xaml
    /// </summary>
    public partial class HyperionTemplateSettingsView : UserControl, IView
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="HyperionTemplateSettingsView" /> class.
        /// </summary>
        public HyperionTemplateSettingsView()
        {
            // This creates the XAML elements and must run before any of them is used.
            this.InitializeComponent();
        }
    }
}
