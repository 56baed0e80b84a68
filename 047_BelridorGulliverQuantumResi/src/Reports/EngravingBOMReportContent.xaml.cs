/*
 * Code-behind for a user control with no content that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for EngravingBOMReportContent.xaml
    /// </summary>
    public partial class EngravingBOMReportContent : UserControl
    {
        public EngravingBOMReportContent()
        {
            InitializeComponent();
        }
    }
}
