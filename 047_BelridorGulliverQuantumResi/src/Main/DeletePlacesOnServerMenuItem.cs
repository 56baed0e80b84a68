/*
 * A server-mode menu entry that is available only when the base server-mode checks pass and both
 * the server URL and the API key preferences are non-blank. It listens through
 * PropertyChangedEventManager, a weak-event manager, so the view model and preference manager do
 * not keep the item alive. It re-raises IsAvailable whenever the on-prem flag or either preference
 * changes.
 */
using System.ComponentModel;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class DeletePlacesOnServerMenuItem : ServerModeMenuItem
	{
		private readonly INonProductSpecificGlobalPreferenceManager preferenceManager;

		public DeletePlacesOnServerMenuItem(MenuItemTypes menuItem, ICommand command, ShellViewModel viewModel, INonProductSpecificGlobalPreferenceManager preferenceManager) : base(menuItem, command, viewModel)
		{
			this.preferenceManager = preferenceManager;
			
			PropertyChangedEventManager.AddHandler(viewModel, OnShellViewModelPropertyChanged, nameof(ShellViewModel.IsOnPremProject));
			PropertyChangedEventManager.AddHandler(preferenceManager, OnPreferenceChanged, nameof(NonProductSpecificGlobalPreferenceType.ServerModeServerUrl));
			PropertyChangedEventManager.AddHandler(preferenceManager, OnPreferenceChanged, nameof(NonProductSpecificGlobalPreferenceType.ServerModeApiKey));
		}

		public override bool IsAvailable
		{
			get
			{
				// Whitespace-only values count as unset, the same as missing ones.
				return base.IsAvailable
					&& !string.IsNullOrWhiteSpace(GetPreference(NonProductSpecificGlobalPreferenceType.ServerModeServerUrl))
					&& !string.IsNullOrWhiteSpace(GetPreference(NonProductSpecificGlobalPreferenceType.ServerModeApiKey));
			}
		}

		private string GetPreference(NonProductSpecificGlobalPreferenceType preferenceType)
		{
			// A missing preference value becomes an empty string, which the blank checks in
			// IsAvailable treat as unset.
			return (preferenceManager.GetPreferenceValue(preferenceType))?.ToString() ?? string.Empty;
		}

		private void OnShellViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(nameof(IsAvailable));
		}

		private void OnPreferenceChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(nameof(IsAvailable));
		}
	}
}
