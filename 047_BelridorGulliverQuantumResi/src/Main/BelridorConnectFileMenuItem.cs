/*
 * A menu entry available only when the base rules pass, the shell can save (CanSaveCore with
 * false), the application is in place-first mode, and the project is not a support project. One
 * handler listens to both the shell view model and the application view model and re-raises
 * IsAvailable for the four property names listed in its switch.
 */
using System.ComponentModel;
using System.Windows.Input;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class BelridorConnectFileMenuItem : BelridorMenuItem
	{
		public BelridorConnectFileMenuItem(MenuItemTypes menuItemTypes, ICommand command, ShellViewModel viewModel) : base(menuItemTypes, command, viewModel)
		{
			shellViewModel.PropertyChanged += OnPropertyChanged;
			ApplicationViewModel.Instance.PropertyChanged += OnPropertyChanged;
		}

		public override bool IsAvailable
		{
			get
			{
				return base.IsAvailable 
					&& shellViewModel.CanSaveCore(false)
					&& ApplicationViewModel.Instance.IsInPlaceFirstMode
					&& !ProjectModelView.GetInstance.IsSupportProject;
			}
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Names from either source trigger the refresh, whichever object sent the event.
			switch (e.PropertyName)
			{
				case nameof(ShellViewModel.IsUserAccessAllowedForCurrentProduct):
				case nameof(ShellViewModel.FileOperationInProgress):
				case nameof(ShellViewModel.ProjectExists):
				case nameof(ApplicationViewModel.IsInPlaceFirstMode):
					{
						OnPropertyChanged(nameof(IsAvailable));
						break;
					}
			}
		}
	}
}
