/*
 * Hosts the request-access screen: the view exposes its WPF DataContext through IView, and the
 * composer passes the request-access view model to its base and resolves the view through the
 * service locator.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public partial class RequestAccessView : UserControl, IView
	{
		public RequestAccessView()
		{
			InitializeComponent();
		}

		object IView.DataContext { get => DataContext; set => DataContext = value; }
	}
	public class RequestAccessViewComposer : ViewComposer
	{
		public RequestAccessViewComposer(RequestAccessViewModel requestAccessViewModel) : base(requestAccessViewModel)
		{ }

		protected override IView CreateView()
		{
			return (IView)ServiceLocator.GetView(typeof(RequestAccessView));
		}
	}
}
