/*
 * Code-behind for a help panel with no logic beyond loading its XAML markup, so all content lives
 * in the markup.
 */
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Common {
    /// <summary>
    /// Interaction logic for MeasureDistancesHelp.xaml
    /// </summary>
    public partial class MeasureDistancesHelp : UserControl {
        public MeasureDistancesHelp() {
            InitializeComponent();
        }
    }
}
