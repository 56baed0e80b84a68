/*
 * A menu entry shown only when the base rules pass, a project exists and the current user is not
 * an offline server-mode user. It needs a shell view model and raises no change notifications of
 * its own.
 */
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class SwitchBetweenOnPremAndBelridorConnectMenuItem : BelridorMenuItem
	{
		public SwitchBetweenOnPremAndBelridorConnectMenuItem(MenuItemTypes menuItem, ICommand command, ShellViewModel viewModel) : base(menuItem, command, viewModel)
		{
		}

		public override bool IsAvailable
		{
			get
			{
				return base.IsAvailable && shellViewModel.ProjectExists && !UserManager.Instance.IsOfflineServerModeUser;
			}
		}
	}
}
