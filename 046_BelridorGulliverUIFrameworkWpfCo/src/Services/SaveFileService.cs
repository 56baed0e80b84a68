/*
 * Wraps a single WPF SaveFileDialog for the lifetime of the service and exposes its main settings
 * as pass-through properties. Every ShowDialog overload reapplies Filter, OverwritePrompt and the
 * start folder before showing. The start folder depends on the static
 * DialogService.IsFirstDialogOpened flag: while it is true the configured documents folder is
 * kept, and once a dialog from this service returns true the flag is cleared, so later dialogs
 * start in the last saved folder. The overloads that take validation and extension arguments go
 * through ShowDialogInternal, which can swap the dialog's own name checks for a FileOk handler and
 * records the chosen folder on success.
 */
using System;
using System.IO;
using System.Windows;
using System.ComponentModel;
using Microsoft.Win32;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
	public class SaveFileService : ISaveFileService
	{
		/// <summary>
		/// Reused across calls, so settings such as DefaultExt, Filter and FileName carry over from
		/// one ShowDialog to the next.
		/// </summary>
		private SaveFileDialog sfd;

		public SaveFileService()
		{
			sfd = new SaveFileDialog();
			if (!DialogService.IsFirstDialogOpened)
				sfd.InitialDirectory = UtilityFunctions.GetLastSavedLocation();
			else
				sfd.InitialDirectory = GulliverConfiguration.Instance.ApplicationVersionIndependentFolderPathWRTMyDocuments;

			// The title is read from the localized string reader here and no later call changes
			// it.
			sfd.Title = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UserLevelConfigWindow);
		}
		
		public bool? ShowDialog(System.Windows.Window owner)
		{
			if (!string.IsNullOrEmpty(Filter))
				sfd.Filter = Filter;
			if (!DialogService.IsFirstDialogOpened)
				sfd.InitialDirectory = UtilityFunctions.GetLastSavedLocation();
			sfd.OverwritePrompt = OverwritePrompt;
			// This overload sets no DefaultExt and never records the chosen folder, so on success
			// only the shared flag changes.
			var retValue = UtilityFunctions.ShowFileDialog(sfd, owner);
			// Only an explicit true counts; false (cancel) and null both leave the flag as it was.
			if (retValue != null && retValue == true)
				DialogService.IsFirstDialogOpened = false;
			return retValue;
		}

		public bool? ShowDialog()
		{
			return ShowDialog(false, string.Empty);
		}


		public bool? ShowDialog(bool doCustomFileNameValidation, string defaultFileExtension)
		{
			return ShowDialog(doCustomFileNameValidation, defaultFileExtension, true);
		}

		public bool? ShowDialog(bool doCustomFileNameValidation, string defaultFileExtension, bool setOwner)
		{
			return ShowDialogInternal(doCustomFileNameValidation, defaultFileExtension, setOwner, UtilityFunctions.GetLastSavedLocation());
		}

		public bool? ShowDialog(bool doCustomFileNameValidation, string defaultFileExtension, bool setOwner, string customInitialDirectory)
		{
			return ShowDialogInternal(doCustomFileNameValidation, defaultFileExtension, setOwner, customInitialDirectory);
		}

		private bool? ShowDialogInternal(bool doCustomFileNameValidation, string defaultFileExtension, bool setOwner, string customInitialDirectoryPath)
		{ 
			if (!string.IsNullOrEmpty(Filter))
				sfd.Filter = Filter;
			if (!DialogService.IsFirstDialogOpened)
				sfd.InitialDirectory = customInitialDirectoryPath;
			sfd.OverwritePrompt = OverwritePrompt;
			// Saved so that the dialog's own name checking can be restored after a show with
			// custom validation.
			bool validateNamesForStd = sfd.ValidateNames;

			//as per guidelines from the below link, set ValidateNames to false only in case of custom validation
			//https://msdn.microsoft.com/en-us/library/microsoft.win32.filedialog.filenames(v=vs.110).aspx
			//Remarks section
			if (doCustomFileNameValidation)
			{
				sfd.ValidateNames = false;
				// Removing before adding keeps a single subscription even if an earlier call left
				// the handler attached.
				sfd.FileOk -= FileCancelEventHandler;
				sfd.FileOk += FileCancelEventHandler;
			}

			//as per recommendation from the below link apply default file extension only if the DefaultExt is null or empty
			//https://msdn.microsoft.com/en-us/library/microsoft.win32.filedialog.defaultext(v=vs.110).aspx
			if (!string.IsNullOrEmpty(defaultFileExtension))
				DefaultExt = defaultFileExtension;

			bool? retValue = null;
			//If the dialog needs to be opened on top of owner
			if (setOwner) 
				retValue = UtilityFunctions.ShowFileDialog(sfd, Application.Current.MainWindow);			
			else
				retValue = UtilityFunctions.ShowFileDialog(sfd);

			if (retValue != null && retValue == true)
			{
				// Stores the folder part of the chosen path, e.g. C:\Projects\plan.xml gives
				// C:\Projects.
				UtilityFunctions.UpdateOrSaveLastLocation(sfd.FileName.Substring(0, sfd.FileName.LastIndexOf("\\")));
				DialogService.IsFirstDialogOpened = false;
			}

			// Undone after every show, whatever the result, so the next plain call gets the
			// standard validation back.
			if (doCustomFileNameValidation)
			{
				sfd.FileOk -= FileCancelEventHandler;
				sfd.ValidateNames = validateNamesForStd;
			}
				
			return retValue;
		}

		public bool? ShowDialog(bool doCustomFileNameValidation)
		{
			// Passes the current DefaultExt back in, so an extension set by an earlier call is
			// applied again.
			return ShowDialog(doCustomFileNameValidation, DefaultExt);
		}			

		/// <summary>
		/// Runs when the user confirms a name; setting e.Cancel keeps the dialog open so the name
		/// can be corrected.
		/// </summary>
		private void FileCancelEventHandler(object sender, CancelEventArgs e)
		{
			var fileDialog = sender as SaveFileDialog;
			if (fileDialog != null)
			{
				if (!UtilityFunctions.ValidateFileName(fileDialog.FileName, true))
				{
					e.Cancel = true;
				}
				else
				{
					if (!string.IsNullOrEmpty(DefaultExt))
					{
						string defaultExtension = DefaultExt;
						// Normalises to a leading dot, so both xml and .xml become .xml.
						if (DefaultExt[0] != '.')
							defaultExtension = "." + DefaultExt;
						string currentFileExtension = System.IO.Path.GetExtension(fileDialog.FileName);
						// The comparison ignores case, so plan.XML is kept as it is; with default
						// xml, plan becomes plan.xml and plan.txt becomes plan.txt.xml.
						if (string.IsNullOrEmpty(currentFileExtension) || !string.Equals(currentFileExtension, defaultExtension, StringComparison.InvariantCultureIgnoreCase))
						{
							fileDialog.FileName = fileDialog.FileName + defaultExtension;

							//make sure validation is applied even for above change
							//this should not loop infinitely 
							//because UtilityFunctions.ValidateFileName never adds extension to filename
							if (!UtilityFunctions.ValidateFileName(fileDialog.FileName, true))
							{
								e.Cancel = true;
							}
						}
					}
				}
			}
		}


		public string FileName
		{
			get
			{
				return sfd.FileName;
			}
			set
			{
				sfd.FileName = value;
			}
		}

		public string Filter
		{
			get
			{
				return sfd.Filter;
			}
			set
			{
				sfd.Filter = value;
			}
		}

		public string InitialDirectory
		{
			get
			{
				return sfd.InitialDirectory;
				
			}
			set
			{
				sfd.InitialDirectory = value;
			}
		}

		public bool OverwritePrompt
		{
			get
			{
				return sfd.OverwritePrompt;
			}
			set
			{
				sfd.OverwritePrompt = value;
			}
		}

		public string SafeFileName
		{
			get
			{
				return sfd.SafeFileName;
			}
			set
			{
				throw new NotImplementedException();
			}
		}

        public string DefaultExt
        {
            get
            {
                return sfd.DefaultExt;
            }
            set
            {
                sfd.DefaultExt = value;
            }
        }
    }
}
