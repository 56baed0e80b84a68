/*
 * The entry for choosing the workflow, offered only while no project exists, the product type
 * controller allows workflow selection, and the place-first workflow screen is not showing. It
 * listens to both the shell view model and the controller and re-raises IsAvailable when any of
 * the three properties behind those checks changes.
 */
using System.ComponentModel;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class SwitchWorkFlowMenuItem : BelridorMenuItem
	{
		public SwitchWorkFlowMenuItem(ICommand command, ShellViewModel viewModel) : base(MenuItemTypes.SwitchWorkFlow, command, viewModel)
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
					   && !shellViewModel.ProjectExists
					   && Singleton<ProductTypeController>.Instance.IsWorkFlowSelectionAvailable
					   && !shellViewModel.ShowPlaceFirstWorkflowScreen;
			}
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(ShellViewModel.ShowPlaceFirstWorkflowScreen):
				case nameof(ProductTypeController.IsWorkFlowSelectionAvailable):
				case nameof(ShellViewModel.ProjectExists):
					{
						OnPropertyChanged(nameof(IsAvailable));
						break;
					}
			}
		}
	}
}
