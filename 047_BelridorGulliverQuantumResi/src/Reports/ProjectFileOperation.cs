/*
 * Runs a piece of work on a background thread while autosave is disabled and the UI shows a
 * progress bar, a wait cursor and modal-dialog state. The UI setup is dispatched to the UI thread
 * first, the work is then awaited, and a finally block tears the UI state down at ContextIdle
 * priority even if the work throws.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
namespace Belridor.Gulliver.QuantumResi.Reports;
/// <summary>
/// Coordinates project file operations with UI locking.
/// </summary>
internal static class ProjectFileOperation
{
	/// <summary>
	/// Runs an operation while disabling autosave and displaying progress UI.
	/// </summary>
	/// <param name="progressMessage">Message shown on progress UI.</param>
	/// <param name="work">Operation to execute.</param>
	internal static async Task RunWithUiDisabledAsync(string progressMessage, Action work)
	{
		// Autosave stays disabled until the teardown has been queued, covering both the work and
		// its cleanup.
		using (AutoSaveManager.Instance.DisableBlock())
		{
			var eventMessenger = Singleton<ServiceLocator>.Instance.GetEventMessenger();
			// Assigned inside the UI-thread callback; the null check in the teardown covers the
			// case where it was never set.
			ProgressBar progressBar = null;

			// Null when no WPF Application exists, and that null dispatcher is passed through to
			// both helper calls.
			var dispatcher = Application.Current?.Dispatcher;
			UtilityFunctions.RunOnUIThread(dispatcher, () =>
			{
				progressBar = new ProjectFileOperationsProgressBar();
				ApplicationViewModel.Instance.InitializeProgressBar(progressBar);
				progressBar.Initialize(progressMessage);
				UtilityFunctions.SetWaitCursor();
				// Announces a modal state; the teardown publishes the matching clear message.
				eventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(new UICommunicationEventArgs(UICommunicationType.ShowingModalDialog));
				eventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(UICommunicationType.ProjectSaving));
			});

			try
			{
				// The work runs on a background thread, and the empty second action means nothing
				// extra runs when it completes.
				await UtilityFunctions.RunCodeBlockOnAsyncAwaitThread(work, () => { });
			}
			finally
			{
				// Runs whether the work succeeded or threw, so the progress bar, cursor and modal
				// state are always cleared.
				UtilityFunctions.RunOnSynchronizationContextThread(dispatcher, _ =>
				{
					if (progressBar != null)
					{
						ApplicationViewModel.Instance.DisposeProgressBar(progressBar);
					}

					UtilityFunctions.SetDefaultCursor();

					eventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(
						new UICommunicationEventArgs(UICommunicationType.ClearModalDialog));
				}, DispatcherPriority.ContextIdle);
			}
		}
	}
}
