/*
 * A server-mode menu entry that stays visible under the server-mode rules but is enabled only when
 * the base enabling rule passes, a shell view model is present, a project exists and at least one
 * processor is activated. It watches the shell view model for ProjectExists and
 * IsAnyProcessorActivated and re-raises IsEnabled when either changes.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class OnPremPackageMenuItem : ServerModeMenuItem
	{
		public OnPremPackageMenuItem(MenuItemTypes menuItemTypes, ICommand command, ShellViewModel viewModel) : base(menuItemTypes, command, viewModel)
		{
			// With a null view model, subscription is skipped and IsEnabled always returns false.
			if (shellViewModel != null)
			{
				shellViewModel.PropertyChanged += OnShellViewModelPropertyChanged;
			}
		}

		public override bool IsEnabled
		{
			get
			{
				if(!base.IsEnabled)
				{
					return false;
				}

				if (shellViewModel is null || !shellViewModel.ProjectExists || !shellViewModel.IsAnyProcessorActivated)
				{
					return false;
				}

				return true;
			}
		}

		private void OnShellViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(ShellViewModel.ProjectExists) || e.PropertyName == nameof(ShellViewModel.IsAnyProcessorActivated))
			{
				OnPropertyChanged(nameof(IsEnabled));
			}
		}
	}
}
