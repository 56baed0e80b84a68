/*
 * Hosts the agreement acknowledgment screen. The UIContext passed in is stored in the control's
 * resources under the "UIContext" key, so XAML can reach it as a resource, and the property reads
 * it back from there.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Main
{
	/// <summary>
	/// Interaction logic for UserAcknowlegmentView.xaml
	/// </summary>
	public partial class UserAcknowlegmentView : UserControl, IView
	{
		public UserAcknowlegmentView(UIContext uiContext)
		{
			// The context is stored after the XAML has loaded.
			InitializeComponent();
			UIContext = uiContext;
		}

		public UIContext UIContext
		{
			get { return Resources["UIContext"] as UIContext; }
			private set { Resources["UIContext"] = value; }
		}
    }
}
