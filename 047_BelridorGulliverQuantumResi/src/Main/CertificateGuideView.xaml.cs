/*
 * Shows a label and a button that opens the certificate installation guide.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main
{
	/// <summary>
	/// Interaction logic for CertificateGuideView.xaml
	/// </summary>
	public partial class CertificateGuideView: UserControl, IView
	{
		public CertificateGuideView()
		{
			InitializeComponent();
		}
	}
}
