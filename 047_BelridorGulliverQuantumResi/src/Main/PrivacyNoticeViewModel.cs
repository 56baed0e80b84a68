/*
 * View model for the privacy notice dialog; it keeps the inherited link command and adds one that
 * closes the popup registered as PrivacyNoticeDialog.
 */
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main;

public class PrivacyNoticeViewModel : PrivacyNoticeAwareViewModelBase
{
	public PrivacyNoticeViewModel()
	{
	}

	protected override void ConfigureCommands()
	{
		// Calling the base keeps ShowPrivacyNoticeLinkCommand available on this view model.
		base.ConfigureCommands();

		ClosePrivacyNoticeViewCommand = new DelegateCommand<object>(ClosePrivacyNoticeView);
	}

	public ICommand ClosePrivacyNoticeViewCommand { get; private set; }

	private void ClosePrivacyNoticeView(object parameter)
	{
		ClosePopupView("PrivacyNoticeDialog");
	}
}
