/*
 * Window for prerequisite installation that builds its own view model and can be moved by dragging
 * its title area.
 */
#region Directives

using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.PrerequisiteInstallation;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

#endregion

namespace Belridor.Gulliver.QuantumResi.PrerequisiteInstallation
{
	/// <summary>
	/// Interaction logic for PrerequisiteInstallationView.xaml
	/// </summary>
	public partial class PrerequisiteInstallationView
	{
		public PrerequisiteInstallationView(PrerequisiteInstaller prerequisiteInstaller,
											IMessageDialogService messageDialogService)
		{
			// Set before InitializeComponent so the markup's bindings find the view model as they
			// load.
			DataContext = new PrerequisiteInstallationViewModel(prerequisiteInstaller, messageDialogService);
			InitializeComponent();
		}

		#region Control Events

		private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// DragMove throws unless the left button is down, so other buttons are ignored.
			if (e.ChangedButton == MouseButton.Left)
			{
				this.DragMove();
			}
		}

		#endregion
	}
}
