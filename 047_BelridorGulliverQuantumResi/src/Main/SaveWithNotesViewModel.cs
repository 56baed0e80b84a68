/*
 * Backs the save-with-notes dialog. Notes are validated on every assignment, and the resulting
 * validity flag enables or disables the save command. Saving publishes a SaveProject event
 * carrying the notes, then clears them and closes the dialog. Closing without saving also clears
 * the notes, so the next opening starts empty and valid.
 */
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;
using static Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging<
	Belridor.Gulliver.QuantumResi.Main.SaveWithNotesViewModel>;

namespace Belridor.Gulliver.QuantumResi.Main;

[BelridorLogging]
public class SaveWithNotesViewModel : ViewModelBase
{
	private string notes = string.Empty;
	private bool isValidNote = true;
	public bool IsValidNote
	{
		get => isValidNote;
		private set
		{
			if (isValidNote != value)
			{
				isValidNote = value;
				OnPropertyChanged(nameof(IsValidNote));
				// Refreshing the command's can-execute state makes the save button follow
				// validity.
				RaiseCanExecuteChanged(this.SaveNotesCommand);
			}
		}
	}

	public string Notes
	{
		get => notes;
		set
		{
			try
			{
				// The text is stored before validation, so invalid input stays in Notes while
				// IsValidNote becomes false; the exception is rethrown to the caller.
				this.notes = value;
				NotesValidator.Validate(value);
				IsValidNote = true;
			}
			catch
			{
				IsValidNote = false;
				throw;
			}
		}
	}
	protected override void ConfigureCommands()
	{
		base.ConfigureCommands();
		CloseSaveNotesViewCommand = new DelegateCommand<object>(CloseSaveNotesView);
		// Save is available only while the most recently assigned notes passed validation.
		SaveNotesCommand = new DelegateCommand<object>(SaveNotes, (obj) => IsValidNote);
	}

	public ICommand CloseSaveNotesViewCommand { get; private set; }

	public ICommand SaveNotesCommand { get; private set; }

	private void SaveNotes(object parameter)
	{
		Log.LogInformation("Place-first | Publishing Save Project with notes event with Save Metadata.");
		SaveProjectWithNotesEventArgs eventArgs = new SaveProjectWithNotesEventArgs()
		{
			VersionOperationType = VersionOperationTypes.Save,
			Notes = Notes,
		};
		UICommunicationEventArgs command = new UICommunicationEventArgs(UICommunicationType.SaveProject, eventArgs);
		EventMessenger.PublishUICommunicationEvent(command);
		// Reset runs after publishing, so the event has already captured the notes text.
		ResetNotesDataAndClosePopup();
	}

	private void CloseSaveNotesView(object parameter)
	{
		ResetNotesDataAndClosePopup();
	}

	private void ResetNotesDataAndClosePopup()
	{
		// Assigning empty text passes validation, which sets IsValidNote back to true.
		this.Notes = string.Empty;
		ClosePopupView("SaveWithNotesDialog");
		RaisePropertyChangedEvent(Notes);
	}
}
