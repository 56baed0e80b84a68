/*
 * A view-switching entry with a fixed header text, available only when the base rules pass and a
 * project exists. It needs a shell view model.
 */
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class SwitchToViewMenuItem : BelridorMenuItem
	{
		public SwitchToViewMenuItem(string header, ShellViewModel viewModel) : base(MenuItemTypes.SwitchToView, header, viewModel)
		{
		}

		public override bool IsAvailable
		{
			get
			{
				return base.IsAvailable && shellViewModel.ProjectExists;
			}
		}
	}
}
