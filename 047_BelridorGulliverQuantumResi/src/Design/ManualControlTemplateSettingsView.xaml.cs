/*
 * Code-behind for the manual control settings editor, shared by the ManualControl and QSAC kinds.
 * It only loads the XAML.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System.Windows.Controls;
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// Interaction logic for ManualControlsTemplateSettingsView.xaml
    /// </summary>
    public partial class ManualControlTemplateSettingsView: UserControl, IView
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ManualControlTemplateSettingsView" /> class.
        /// </summary>
        public ManualControlTemplateSettingsView()
        {
            // This creates the XAML elements and must run before any of them is used.
            this.InitializeComponent();
        }
    }
}
