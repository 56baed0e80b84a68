/*
 * Code-behind for a help panel that only loads its XAML markup, leaving all content to the markup.
 */
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Common {
    /// <summary>
    /// Interaction logic for SetupIHAHelp.xaml
    /// </summary>
    public partial class SetupIHAHelp : UserControl {
        public SetupIHAHelp() {
            InitializeComponent();
        }
    }
}
