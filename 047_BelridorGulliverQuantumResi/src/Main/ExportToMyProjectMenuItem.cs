/*
 * The ExportToMyProjects entry is shown only while a project exists, on top of the base
 * availability rules. It refreshes IsAvailable whenever the shell view model reports a
 * ProjectExists change.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class ExportToMyProjectMenuItem : BelridorMenuItem
	{
		public ExportToMyProjectMenuItem(ShellViewModel shellViewModel, ICommand command, string groupMenuTag) :
			   base(MenuItemTypes.ExportToMyProjects, command, groupMenuTag, shellViewModel)
		{
			// A strong subscription: the view model holds a reference to this item for as long as
			// the view model lives.
			shellViewModel.PropertyChanged += PropertyChangedHandler;
		}

		public override bool IsAvailable => base.IsAvailable && shellViewModel.ProjectExists;

		private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(ShellViewModel.ProjectExists))
			{
				OnPropertyChanged(nameof(IsAvailable));
			}
		}
	}
}
