/*
 * Contract for the main window view model. It exposes product name, window title and menu state
 * for binding, the project recovery screen state, and the commands bound to the shell's menus and
 * keys. CloseProject lets the caller choose whether a dirty project triggers a save prompt and
 * returns a boolean result. Every command is an ICommand, so views bind directly and each
 * implementation decides its own CanExecute.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
	public interface IShellViewModel : IViewModel, INotifyPropertyChanged
	{
		string ProductName { get; }
		string WindowTitle { get; }
		bool IsMenuEnabled { get; }
		/// <summary>
		/// Determine whether to show or hide project recovery screen.
		/// </summary>
		bool ShowProjectRecoveryScreen { get;}

		/// <summary>
		/// Closes project. By default checks to see if the project is dirty and prompts user to save.
		/// </summary>
		/// <param name="checkIfNeedToSave">if set to <c>true</c> [check if need to save].</param>
		/// <returns></returns>
		bool CloseProject(bool checkIfNeedToSave);

		/// <summary>
		/// Both CreateNewProjectCommand and NewProjectCommand are members, and each must be
		/// implemented separately.
		/// </summary>
		ICommand CreateNewProjectCommand { get; }
		ICommand SaveProjectCommand { get; }
		ICommand SaveAsProjectCommand { get; }
		ICommand OpenProjectCommand { get; }
		ICommand ExitApplicationCommand { get; }
		ICommand ShowAboutDialogCommand { get; }
		ICommand EnableI18NTestCommand { get; }
		ICommand ShowReportCenterCommand { get; }
		ICommand OpenHelpMeChooseCommand { get; }
		ICommand CloseHelpMeChooseCommand { get; }
		ICommand ShowLoadBoostPercentageCommand { get; }
		ICommand NewProjectCommand { get; }
		ICommand ShowFirmwareUpgradeViewCommand { get; }
		ICommand EscapeKeyCommand { get; }
		ICommand ClearRecentProjectListCommand { get; }
		ICommand ShowProjectWizardCommand { get; }
		ICommand CreateSupportFileCommand { get; }
		/// <summary>
		/// Gets the recover project command.
		/// </summary>
		/// <value>The recover project command.</value>
		ICommand RecoverProjectCommand { get; }
		/// <summary>
		/// Gets the abort recover project command.
		/// </summary>
		/// <value>The abort recover project command.</value>
		ICommand AbortRecoverProjectCommand { get; }

	}
}
