/*
 * Code-behind for the wiring report content markup; it only loads its XAML.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
	using System.Windows.Controls;

	/// <summary>
	///     Interaction logic for WiringReportContent.xaml
	/// </summary>
	public partial class WiringReportContent : UserControl
	{
		public WiringReportContent()
		{
			this.InitializeComponent();
		}
	}
}
