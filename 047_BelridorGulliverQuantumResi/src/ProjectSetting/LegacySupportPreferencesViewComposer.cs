/*
 * Pairs the legacy-support preferences view model, handed to the base ViewComposer, with a view
 * that the service locator resolves from the LegacySupportPreferenceView type.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting;

public class LegacySupportPreferencesViewComposer : ViewComposer
{
	public LegacySupportPreferencesViewComposer(LegacySupportPreferenceViewModel legacySupportPreferenceViewModel) : base(legacySupportPreferenceViewModel)
	{
	}

	protected override IView CreateView()
	{
		return ServiceLocator.GetView(typeof(LegacySupportPreferenceView));
	}
}
