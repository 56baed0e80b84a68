/*
 * Keeps the popup that hosts the support panel sized to its content. Each size change of
 * ConfigureDetailedGrid calls ResizePopupToContent, which finds the parent Popup and queues a
 * resize at Loaded priority. The isResizingPopup flag stays set until that work runs, so only one
 * resize is pending at a time.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Main;

/// <summary>
/// Interaction logic for SupportView.xaml
/// </summary>
public partial class SupportView : UserControl, IView
{
	private bool isResizingPopup;

	public SupportView()
	{
		this.InitializeComponent();
	}

	private void ResizePopupToContent()
	{
		if (isResizingPopup)
		{
			return;
		}

		var parentPopup = UtilityFunctions.FindParent<Popup>(this);

		if (parentPopup == null)
		{
			return;
		}

		isResizingPopup = true;

		parentPopup.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new System.Action(() =>
		{
			// Switching to Manual and back to WidthAndHeight makes the popup measure its content
			// again.
			parentPopup.SizeToContent = SizeToContent.Manual;
			parentPopup.SizeToContent = SizeToContent.WidthAndHeight;
			isResizingPopup = false;
		}));
	}

	private void ConfigureDetailedGrid_SizeChanged(object sender, SizeChangedEventArgs e)
	{
		ResizePopupToContent();
	}
}
