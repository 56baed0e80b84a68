/*
 * Code-behind of the panel schedule report control; its constructor only loads the XAML, which
 * declares an empty UserControl.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for PanelScheduleReportContent.xaml
    /// </summary>
    public partial class PanelScheduleReportContent : UserControl
    {
        public PanelScheduleReportContent()
        {
            InitializeComponent();
        }
    }
}
