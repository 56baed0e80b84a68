/*
 * The base for server-mode menu entries. They are available only when the base rules pass and the
 * shell view model reports an on-prem project; with no view model, they are never available.
 */
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class ServerModeMenuItem : BelridorMenuItem
	{
		public ServerModeMenuItem(MenuItemTypes menuItem, ICommand command, ShellViewModel viewModel) : base(menuItem, command, viewModel)
		{
		}

		public override bool IsAvailable
		{
			get
			{
				if (base.IsAvailable)
				{
					return shellViewModel?.IsOnPremProject ?? false;
				}

				return false;
			}
		}
	}
}
