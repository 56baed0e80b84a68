/*
 * Backs the editor for one selected integration command set. It tracks the selected set and the
 * selected command, and supplies the lookup lists for format, direction and serial terminator.
 * Grid edits, add and delete, import and export all go through the set's model view or the root
 * area. Initialize must build the terminator map before it selects the first set, because
 * selecting a set raises the terminator notification, whose getter reads that map. After that, the
 * selected set changes on each ObjectSelectedEvent for this UIContext. A presence-detection
 * prevalidation failure asks the user whether to disable detection on the affected rentable
 * spaces, then reapplies the edit or delete.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

using Microsoft.Practices.Composite.Events;

using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.IntegrationCommandSets
{
	[BelridorLogging]
	public class IntegrationCommandSetDetailsViewModel : ViewModelBase
	{

		/// <summary>
		/// Both the open and save dialogs use this filter, and commandSetFileExtension is used to
		/// validate the import path and to complete the export file name.
		/// </summary>
		public const string fileFilter = "Integration Command Set(.csv)|*.csv";
		public const string commandSetFileExtension = ".csv";
		public const string defaultIntegrationCommandsSetsFilename = "Integration Command Sets";

		#region Properties

		public IRootAreaParentModelView SelectedRootAreaParentModelView 
		{
			get
			{
				return ApplicationViewModel.Instance.SelectedRootAreaParentModelView;
			}
		}


		private IntegrationCommandSetModelView selectedIntegrationCommandSetModelView;
		public IntegrationCommandSetModelView SelectedIntegrationCommandSetModelView
		{
			get
			{
				return selectedIntegrationCommandSetModelView;
			}
			// Changing the set also selects its first command, or null for an empty set. It then
			// raises SelectedRS232TerminatorValue, because that getter is derived from the newly
			// selected set.
			private set
			{
				if (selectedIntegrationCommandSetModelView != value)
				{
					selectedIntegrationCommandSetModelView = value;

					if (selectedIntegrationCommandSetModelView != null && selectedIntegrationCommandSetModelView.IntegrationCommandModelViewCollection.Count > 0)
					{
						SelectedIntegrationCommandModelView = selectedIntegrationCommandSetModelView.IntegrationCommandModelViewCollection[0];
					}
					else
					{
						SelectedIntegrationCommandModelView = null;
					}

					RaisePropertyChangedEvent("SelectedIntegrationCommandSetModelView");
					RaisePropertyChangedEvent("SelectedRS232TerminatorValue");
				}
			}
		}

		/// <summary>
		/// Set only while an edit on the grid's empty row creates a command. The catch block uses
		/// it to delete that half-made command, and the flag is cleared at the end of every call.
		/// </summary>
		private bool isIntegrationCommandCreatedThroughEmptyRow = false;

		/// <summary>
		/// SelectedRS232TerminatorValue depends on SelectedIntegrationCommandSetModelView hence adding a set block because it is used as a property binding source, hence add the setter also
		/// </summary>
		public string SelectedRS232TerminatorValue
		{
			get
			{
				// The display label is rebuilt on every read by a reverse lookup of the set's
				// stored terminator string. When no hex value matches, FirstOrDefault yields the
				// default pair, so the label is null.
				selectedRS232TerminatorValue = RS232TerminatorsMappingWithHexStrings.FirstOrDefault(x => x.Value == SelectedIntegrationCommandSetModelView.IntegrationCommandSet.RS232TerminatorString).Key;
				return selectedRS232TerminatorValue;
			}

			// Nothing is stored here: the value is written to the set, and the next read derives
			// the label again.
			set
			{
				SelectedRS232TerminatorChanged(value);
			}
		}


		private IntegrationCommandModelView selectedIntegrationCommandModelView;
		public IntegrationCommandModelView SelectedIntegrationCommandModelView
		{
			get
			{
				return selectedIntegrationCommandModelView;
			}
			set
			{
				if (selectedIntegrationCommandModelView != value)
				{

					// A command in New mode switches to Edit as soon as the selection moves off
					// it.
					if (selectedIntegrationCommandModelView != null
					&& selectedIntegrationCommandModelView.Mode == ModelViewModes.New)
					{
						selectedIntegrationCommandModelView.Mode = ModelViewModes.Edit;
					}

					selectedIntegrationCommandModelView = value;
					// Delete's CanExecute depends on the selection, so it is re-queried. The null
					// check covers selection changes made before ConfigureCommands has created the
					// command.
					if (DeleteIntegrationCommandCommand != null)
					{
						((DelegateCommand<object>)DeleteIntegrationCommandCommand).RaiseCanExecuteChanged();
					}
					RaisePropertyChangedEvent("SelectedIntegrationCommandModelView");
				}
			}
		}

		private ICollection<CommandFormatType> integrationCommandFormatTypes;
		public ICollection<CommandFormatType> IntegrationCommandFormatTypes
		{
			get
			{
				// Built once and cached, so every binding sees the same collection. It holds every
				// CommandFormatType except IRClass2.
				if (integrationCommandFormatTypes == null)
				{
					integrationCommandFormatTypes = new ObservableCollection<CommandFormatType>();
					foreach (CommandFormatType commandFormatType in Enum.GetValues(typeof(CommandFormatType)))
					{
						if (commandFormatType != CommandFormatType.IRClass2)
						{
							integrationCommandFormatTypes.Add(commandFormatType);
						}
					}
				}
				return integrationCommandFormatTypes;
			}
		}

        private IDictionary<String, Direction> integrationCommandCommunicationDirectionTypes;
		public IDictionary<String, Direction> IntegrationCommnadCommunicationDirectionTypes
		{
			get
			{
				// Keys are the display strings from BelridorEnum.GetValueString, and grid edits map
				// the chosen text back to a Direction through them. INVALID is left out, so
				// looking up its text throws KeyNotFoundException. Add throws if two directions
				// share a display string.
				if (integrationCommandCommunicationDirectionTypes == null)
				{
					integrationCommandCommunicationDirectionTypes = new Dictionary<String, Direction>();
                    foreach (Direction direction in System.Enum.GetValues(typeof(Direction)))
                    {
                        if (direction != Direction.INVALID)
                        {
                            integrationCommandCommunicationDirectionTypes.Add(BelridorEnum.GetValueString(direction), direction);
                        }
                    }
				}
				return integrationCommandCommunicationDirectionTypes;
			}
		}

		private List<string> rS232Terminators;
		public List<string> RS232Terminators
		{
			get
			{
				// These labels must match the keys of RS232TerminatorsMappingWithHexStrings
				// exactly, because the chosen label is looked up there.
				if (rS232Terminators == null)
				{
					rS232Terminators = new List<string>();
					rS232Terminators.Add("<LF> <CR> (0A 0D)");
					rS232Terminators.Add("<CR> <LF> (0D 0A)");
					rS232Terminators.Add("<LF> (0A)");
					rS232Terminators.Add("<CR> (0D)");
				}
				return rS232Terminators;
			}
		}


		public ICommand IntegrationCommandPropertyModifiedCommand { get; private set; }
		public ICommand AddIntegrationCommandCommand { get; private set; }
		public ICommand DeleteIntegrationCommandCommand { get; private set; }
		public ICommand RefreshSelectedRS232TerminatorCommand { get; private set; }
		public ICommand ImportCommand { get; private set; }
		public ICommand ExportCommand { get; private set; }

		private static ILogger<IntegrationCommandSetDetailsViewModel> Log
		{
			get
			{
				return BelridorLogging<IntegrationCommandSetDetailsViewModel>.Log;
			}
		}

		#endregion

		#region PublicMethods

		public override void Initialize()
		{
			// Order matters: the map must exist before the set is selected. Index 0 assumes the
			// root area holds at least one set, and an empty collection throws.
			base.Initialize();
			InitializeRS232TerminatorsMappingWithHexStrings();
			SelectedIntegrationCommandSetModelView = SelectedRootAreaParentModelView.IntegrationCommandSetModelViewCollection[0];
		}
		
		/// <summary>
		/// Maps a display label to space-separated hex bytes, for example "&lt;CR&gt; &lt;LF&gt;
		/// (0D 0A)" to "0D 0A".
		/// </summary>
		private Dictionary<string, string> RS232TerminatorsMappingWithHexStrings;
		private string selectedRS232TerminatorValue;

		private void InitializeRS232TerminatorsMappingWithHexStrings()
		{
			RS232TerminatorsMappingWithHexStrings = new Dictionary<string, string>();

			RS232TerminatorsMappingWithHexStrings.Add("<LF> <CR> (0A 0D)", "0A 0D");
			RS232TerminatorsMappingWithHexStrings.Add("<CR> <LF> (0D 0A)", "0D 0A");
			RS232TerminatorsMappingWithHexStrings.Add("<LF> (0A)", "0A");
			RS232TerminatorsMappingWithHexStrings.Add("<CR> (0D)", "0D");
		}

		protected override void ConfigureCommands()
		{
			base.ConfigureCommands();

			IntegrationCommandPropertyModifiedCommand = new DelegateCommand<DataGridCellArgs>(IntegrationCommandPropertyModified);
			AddIntegrationCommandCommand = new DelegateCommand<object>(AddIntegrationCommand);
			DeleteIntegrationCommandCommand = new DelegateCommand<object>(DeleteIntegrationCommand, CanExecuteDeleteIntegrationCommand);
			RefreshSelectedRS232TerminatorCommand = new DelegateCommand<string>(RefreshSelectedRS232Terminator);
			ImportCommand = new DelegateCommand<object>(Import);
			ExportCommand = new DelegateCommand<object>(Export);
		}

        protected override void ConfigureEventSubscriptions()
        {
            // Reacts only to selections made in this screen's UIContext whose data is a command
            // set.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnIntegrationCommandSetModelViewSelected, args => args.UIContext == UIContext && args.Data is IntegrationCommandSetModelView);
        }

        private void OnIntegrationCommandSetModelViewSelected(UIEventArgs args)
        {
            SelectedIntegrationCommandSetModelView = (IntegrationCommandSetModelView)args.Data;
        }

        private void IntegrationCommandPropertyModified(DataGridCellArgs integrationCommandPropertyModifiedArgs)
        {
            // A null DataContext means the edit was made on the grid's empty new row. Edits with
            // an empty column identifier are ignored.
            var integrationCommandModelView = (integrationCommandPropertyModifiedArgs.DataContext as IntegrationCommandModelView);
            if (!String.IsNullOrEmpty(integrationCommandPropertyModifiedArgs.ColumnIdentifier))
            {
                AssignModifiedIntegraitonCommandProperty(integrationCommandPropertyModifiedArgs.ColumnIdentifier, integrationCommandPropertyModifiedArgs.NewValue, integrationCommandModelView);
            }
        }

		/// <summary>
		/// AutoSave is disabled around the change. On the empty row, the first edit creates the
		/// command: Nickname uses the typed name, Command takes the next free name and sets the
		/// text, and CommunicationDirection creates a default command with the chosen direction.
		/// Existing rows handle only Command, with trimmed text, and CommunicationDirection, while
		/// other columns fall through unchanged.
		/// </summary>
		private void AssignModifiedIntegraitonCommandProperty(string columnIdentifier, object newValue, IntegrationCommandModelView integrationCommandModelView)
		{
			try
			{
				Direction integrationCommandDirection;
				if (SelectedIntegrationCommandSetModelView != null)
				{
					AutoSaveManager.Instance.Disable();
					if (integrationCommandModelView == null)
					{
						// The direction is read before adding, because afterwards the last item
						// would be the new command itself.
						integrationCommandDirection = GetLastIntegrationCommandDirection();
                        switch (columnIdentifier)
                        {
                            case "Nickname": 
                                integrationCommandModelView = SelectedIntegrationCommandSetModelView.AddNewIntegrationCommand(newValue.ToString());
                                isIntegrationCommandCreatedThroughEmptyRow = true;
                                integrationCommandModelView.CommandDirection = integrationCommandDirection;
                                break;
                            case "Command":
                                integrationCommandModelView = SelectedIntegrationCommandSetModelView.AddNewIntegrationCommandWithNextAvailableName(newValue.ToString());
                                isIntegrationCommandCreatedThroughEmptyRow = true;
                                integrationCommandModelView.UserFormattedString = newValue.ToString();
                                integrationCommandModelView.CommandDirection = integrationCommandDirection;
                                break;
                            case "CommunicationDirection":
                                integrationCommandModelView = SelectedIntegrationCommandSetModelView.AddNewIntegrationCommand();
                                isIntegrationCommandCreatedThroughEmptyRow = true;
                                integrationCommandModelView.CommandDirection = IntegrationCommnadCommunicationDirectionTypes[newValue.ToString()];
                                break; 
                        }
                        // Selecting the new row also moves any previous New-mode command to Edit
                        // through the setter.
                        SelectedIntegrationCommandModelView = integrationCommandModelView;
                    }
					else
					{
						switch (columnIdentifier)
						{
							case "Command":
								SelectedIntegrationCommandModelView.UserFormattedString = newValue.ToString().Trim();
								break;
                            case "CommunicationDirection":
                                integrationCommandModelView.CommandDirection = IntegrationCommnadCommunicationDirectionTypes[newValue.ToString()];
                                break;
                        }
					}
				}
				else
				{
					// With no set selected, the edit is dropped and only a stack trace is logged.
					StackTrace stackTrace = new StackTrace(true);
					Log.LogInformation("{StackTrace}", stackTrace.ToString());
				}
			}
			catch (PreValidationException preValidationException)
			{
				// PresenceDetection flag was updated - display warning message to user 
				if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.PreValidationFailureDueToModifyingPresenceDetectionFlag)
				{
					// Lists the affected rentable space names after a newline, comma separated,
					// for example "\nLobby, Suite 2". On Continue, detection is disabled and the
					// same edit is applied again; on Cancel, nothing is reapplied.
					var rentableSpaces = selectedIntegrationCommandSetModelView.IntegrationCommandSet.GetRentableSpacesToDisableGPD();
					var rentableSpacesCommaSeparated = "\n" + string.Join(", ", rentableSpaces.Select(rs => rs.Name));
					var result = MessageDialogService.ShowContinueCancel(preValidationException.Message + rentableSpacesCommaSeparated, null, CustomDialogProminentButton.Middle, CustomDialogIcons.Warning);
					if (result == CustomDialogResults.Continue)
					{
						RentableSpace.DisablePresenceDetectionForAssociatedRentableSpaces(rentableSpaces);
						//Reassigning the edited values again to ensure Quantum is plonked with the learned IR in case of Command and Communication format is assgned again in case of Direction
						switch (columnIdentifier)
						{
							case "Command":
								SelectedIntegrationCommandModelView.UserFormattedString = newValue.ToString().Trim();
								break;
							case "CommunicationDirection":
								integrationCommandModelView.CommandDirection = IntegrationCommnadCommunicationDirectionTypes[newValue.ToString()];
								break;
						}
					}
					
				}
				else
				{
					// For any other prevalidation failure, a command created from the empty row
					// during this call is deleted so that no half-filled row remains, and then the
					// error is shown.
					if (isIntegrationCommandCreatedThroughEmptyRow)
					{
						integrationCommandModelView.Delete();
					}
					MessageDialogService.ShowError(preValidationException.Message);
				}
			}
			finally
			{
				AutoSaveManager.Instance.Enable();
			}
			// Reset after success and after handled exceptions alike, so the next edit starts
			// clean.
			isIntegrationCommandCreatedThroughEmptyRow = false;
		}

		#endregion

		#region PrivateMethods

		/// <summary>
		/// The new command copies the direction of the current last command. A prevalidation
		/// failure only shows the error.
		/// </summary>
		private void AddIntegrationCommand(object Parameter)
		{
			try
			{
				var direction = GetLastIntegrationCommandDirection();
				SelectedIntegrationCommandModelView = SelectedIntegrationCommandSetModelView.AddNewIntegrationCommand();
                SelectedIntegrationCommandModelView.CommandDirection = direction;
            }
			catch (PreValidationException preValidationException)
			{
				MessageDialogService.ShowError(preValidationException.Message);
			}
		}

        /// <summary>
        /// Defaults to Input for an empty set. If the last command is Output, the next one gets
        /// Output.
        /// </summary>
        private Direction GetLastIntegrationCommandDirection()
        {
            var lastDirection = Direction.IN;
            var lastIntegrationCommandModelView = SelectedIntegrationCommandSetModelView.IntegrationCommandModelViewCollection.LastOrDefault();
            if (lastIntegrationCommandModelView != null)
            {
                lastDirection = lastIntegrationCommandModelView.CommandDirection;
            }

            return lastDirection;
        }

        private bool CanExecuteDeleteIntegrationCommand(object parameter)
		{
			// Delete is enabled only while a command is selected. The
			// SelectedIntegrationCommandModelView setter re-queries this.
			if(SelectedIntegrationCommandModelView == null)
			{
				return false;
			}
			return true;
		}

		private void DeleteIntegrationCommand(object parameter)
		{
			// Deletes the command passed as the parameter, which need not be the selected one. A
			// programmed command gets a usage warning instead of the plain confirmation that names
			// it.
			IntegrationCommandModelView integrationCommandModelView = parameter as IntegrationCommandModelView; 
			string messageDialogText;
			if(integrationCommandModelView.IsProgrammed())
			{
				messageDialogText = languageManager.GetString(I18NStringKey.DeleteIntegrationCommandBeingUsedByHSFMessage);
			}
			else
			{
				messageDialogText = languageManager.GetString(I18NStringKey.DeleteConfirmationMessage, integrationCommandModelView.Name);
			}

			var result = MessageDialogService.ShowYesNo(messageDialogText, CustomDialogIcons.Question);
			
			if (result == CustomDialogResults.Yes)
			{
				try
				{
					integrationCommandModelView.Delete();
				}
				catch (PreValidationException preValidationException)
				{
					// PresenceDetection flag was updated - display warning message to user 
					if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.PreValidationFailureDueToModifyingPresenceDetectionFlag)
					{
						// Same presence-detection handling as for edits: on Continue, detection is
						// disabled on the listed spaces and the delete is retried.
						var rentableSpaces = selectedIntegrationCommandSetModelView.IntegrationCommandSet.GetRentableSpacesToDisableGPD();
						var rentableSpacesCommaSeparated = "\n" + string.Join(", ", rentableSpaces.Select(rs => rs.Name));
						var res = MessageDialogService.ShowContinueCancel(preValidationException.Message + rentableSpacesCommaSeparated, null, CustomDialogProminentButton.Middle, CustomDialogIcons.Warning);
						if (res == CustomDialogResults.Continue)
						{
							RentableSpace.DisablePresenceDetectionForAssociatedRentableSpaces(rentableSpaces);
							integrationCommandModelView.Delete();
						}
					}
					else
					{
						MessageDialogService.ShowError(preValidationException.Message);
					}
				}
			}
		}

		private void SelectedRS232TerminatorChanged(string RS232Terminator)
		{
			if (SelectedIntegrationCommandSetModelView != null)
			{
				// An ASCIIText set stores the hex text as is, for example "0D 0A". Other formats
				// store the result of GetASCIIFromHex on that text. With no set selected, nothing
				// changes.
				if (SelectedIntegrationCommandSetModelView.FormatEntered == CommandFormatType.ASCIIText)
				{
					SelectedIntegrationCommandSetModelView.RS232TerminatorString = RS232TerminatorsMappingWithHexStrings[RS232Terminator];
				}
				else
				{
					SelectedIntegrationCommandSetModelView.RS232TerminatorString = HexAndASCIIStringConversionUtilities.GetASCIIFromHex(RS232TerminatorsMappingWithHexStrings[RS232Terminator], true);
				}
			}
		}

		private void RefreshSelectedRS232Terminator(object parameter)
		{
			// Makes bindings re-read the derived terminator label, for example after the set's
			// format changes.
			RaisePropertyChangedEvent("SelectedRS232TerminatorValue");
		}

		private void Import(object parameter)
		{
			IOpenFileService openFileDialog = ServiceLocator.Instance.GetOpenFileService();
			openFileDialog.Filter = fileFilter;

			// Process open file dialog box results
			if (openFileDialog.ShowDialog() == true)
			{
				string selectedFilePath = openFileDialog.FileName;

				OnImport(selectedFilePath);
			}
		}

		private void OnImport(string selectedFilePath)
		{
			// The path must pass extension and read-access checks before anything is imported. A
			// failing check leaves the import silently skipped here.
			if (UtilityFunctions.ValidateFileName(selectedFilePath, true, commandSetFileExtension) && UtilityFunctions.HasReadAccessToFolder(selectedFilePath))
			{
				UtilityFunctions.SetWaitCursor();
				try
				{
					var result = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.ImportIntegrationCommandSets(selectedFilePath);
					// Only failure codes and FileNotRead produce a message; any other result is
					// treated as success.
					if (result == ImportErrorCodeType.PartiallySuccessful || result == ImportErrorCodeType.Failed)
					{
						MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IntegrationCommandSetsImportFailureMessage));
					}
					else if (result == ImportErrorCodeType.FileNotRead)
					{
						MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IntegrationCommandSetsFileNotReadMessage));
					}
				}
				catch (BelridorException belridorException)
				{
					// Only BelridorException is caught here. The wait cursor is reset after the try
					// block.
					MessageDialogService.ShowError(belridorException.Message);
				}
				UtilityFunctions.SetDefaultCursor();
			}
		}

		private void Export(object parameter)
		{

			// Exporting requires the user to confirm first.
			var messageDialogResult = MessageDialogService.ShowOkCancel(VisualIdManager.GetManager().GetString(I18NStringKey.IntegrationCommandSetsExportConfirmationMessage), CustomDialogIcons.Question);
			if (messageDialogResult == CustomDialogResults.OK)
			{
				string fileName = UtilityFunctions.GetFileNameFromFileService(fileFilter, defaultIntegrationCommandsSetsFilename, true, commandSetFileExtension);

				// An empty name means the save dialog was cancelled.
				if (!String.IsNullOrEmpty(fileName))
				{
					// Write access is checked before any export work, and a failure shows its
					// message and stops.
					var writeAccessResult = UtilityFunctions.HasWriteAccessToFolder(fileName);
					if (!writeAccessResult.Result)
					{
						MessageDialogService.ShowError(writeAccessResult.Message);
						return;
					}
					UtilityFunctions.SetWaitCursor();
					try
					{
						ApplicationViewModel.Instance.SelectedRootAreaParentModelView.ExportIntegrationCommandSets(fileName);
					}
					finally
					{
						UtilityFunctions.SetDefaultCursor();
					}
				}
			}
		}

		#endregion

    }
}
