/*
 * Hosts the about screen's version and application information text blocks.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public partial class AboutView : UserControl, IView
	{
		public AboutView()
		{
			InitializeComponent();
		}
	}
}
