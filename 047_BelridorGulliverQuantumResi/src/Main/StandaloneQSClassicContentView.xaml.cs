/*
 * Code-behind for a view that holds a single tab control; its constructor only loads the markup.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Main
{
	/// <summary>
	/// Interaction logic for StandaloneQSClassicContentView.xaml
	/// </summary>
	public partial class StandaloneQSClassicContentView : UserControl, Belridor.Gulliver.UIFramework.WpfCore.IView
	{
		public StandaloneQSClassicContentView()
		{
			InitializeComponent();
		}
	}
}
