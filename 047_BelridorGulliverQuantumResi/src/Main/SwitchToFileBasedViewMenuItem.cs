/*
 * The entry for switching between the legacy and place-first views, offered only while no project
 * is open. The user must have access to the current product, no file operation may be running, the
 * product type controller must allow the place-first view, and the place-first workflow screen
 * must not be showing. One handler listens to the shell view model and the controller and
 * re-raises IsAvailable for the listed names.
 */
using System.ComponentModel;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class SwitchToFileBasedViewMenuItem : BelridorMenuItem
	{
		public SwitchToFileBasedViewMenuItem(ICommand command, ShellViewModel viewModel) : base(MenuItemTypes.SwitchBetweenLegacyAndPlaceFirstViews, command, viewModel)
		{
			shellViewModel.PropertyChanged += OnPropertyChanged;
			// A strong subscription to the singleton controller, which keeps this item reachable
			// from it for as long as the controller lives.
			Singleton<ProductTypeController>.Instance.PropertyChanged += OnPropertyChanged;
		}

		public override bool IsAvailable
		{
			get
			{
				return base.IsAvailable
					   && shellViewModel.IsUserAccessAllowedForCurrentProduct
					   && !shellViewModel.ProjectExists
					   && !shellViewModel.FileOperationInProgress
					   && Singleton<ProductTypeController>.Instance.IsPlaceFirstViewAvailable
					   && !shellViewModel.ShowPlaceFirstWorkflowScreen;
			}
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Names from either source trigger the refresh, whichever object sent the event.
			switch (e.PropertyName)
			{
				case nameof(ShellViewModel.ShowPlaceFirstWorkflowScreen):
				case nameof(ShellViewModel.ShowPlaceFirstProjectScreen):
				case nameof(ProductTypeController.IsPlaceFirstViewAvailable):
				case nameof(ShellViewModel.IsUserAccessAllowedForCurrentProduct):
				case nameof(ShellViewModel.ProjectExists):
				case nameof(ShellViewModel.FileOperationInProgress):
					{
						OnPropertyChanged(nameof(IsAvailable));
						break;
					}
			}
		}
	}
}
