/*
 * Base for view models that expose a command opening the privacy notice in an external process;
 * the address is read from the connection settings under the PrivacyNoticeUrl key.
 */
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.QuantumResi.Main;

public abstract class PrivacyNoticeAwareViewModelBase : ViewModelBase
{
	protected override void ConfigureCommands()
	{
		// Base commands are set up first, and the privacy link command is then added on top of
		// them.
		base.ConfigureCommands();

		ShowPrivacyNoticeLinkCommand = new DelegateCommand<object>(ShowPrivacyNoticeLink);
	}

	public ICommand ShowPrivacyNoticeLinkCommand { get; private set; }

	/// <summary>
	/// Virtual so a derived view model can replace how the notice is shown.
	/// </summary>
	protected virtual void ShowPrivacyNoticeLink(object parameter)
	{
		QuantumResiUtilities.StartProcessWithURL(BelridorServiceConnectionUrlProvider.GetConnectionString("PrivacyNoticeUrl"));
	}
}
