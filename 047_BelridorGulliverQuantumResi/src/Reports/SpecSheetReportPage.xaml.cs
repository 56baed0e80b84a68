/*
 * Code-behind for the XAML page that renders one cover page; SpecSheetCoverDataAccessor sets its
 * DataContext to a page object.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SpecSheetReportPage.xaml
    /// </summary>
    public partial class SpecSheetReportPage : UserControl
    {
        public SpecSheetReportPage()
        {
            this.InitializeComponent();
        }
    }
}
