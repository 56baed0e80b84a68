/*
 * A menu entry that adds one check to the base rules: the network diagnostic tool's current access
 * object must report that the tool can open. The entry raises no change notifications of its own,
 * so that check is read only when bindings re-evaluate IsAvailable.
 */
using System.Windows.Input;
using Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class NetworkDiagnosticsMenuItem : BelridorMenuItem
	{
		public NetworkDiagnosticsMenuItem(MenuItemTypes menuItemType, ShellViewModel viewModel) : base(menuItemType, viewModel)
		{
		}

		public NetworkDiagnosticsMenuItem(MenuItemTypes menuItemType, ICommand command, ShellViewModel viewModel) : base(menuItemType, command, viewModel)
		{
		}

		public override bool IsAvailable => base.IsAvailable && NetworkDiagnosticToolAndScreensAccess.Current().CanOpenTool;
	}
}
