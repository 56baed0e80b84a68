/*
 * Pairs the privacy notice view model with its view, resolving the view by type through the
 * service locator when asked.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main;

public class PrivacyNoticeViewComposer : ViewComposer
{
	public PrivacyNoticeViewComposer(PrivacyNoticeViewModel privacyNoticeViewModel) : base(privacyNoticeViewModel)
	{
	}

	protected override IView CreateView()
	{
		return this.ServiceLocator.GetView(typeof(PrivacyNoticeView));
	}
}
