/*
 * Wraps one OpenFileDialog, opens it on a starting folder, and exposes its settings and results as
 * properties. The first dialog in the session starts in the application's folder under My
 * Documents, falling back to the last saved location if reading that folder throws. After that,
 * each dialog starts in the last saved location, and DialogService.IsFirstDialogOpened is cleared
 * after the first successful pick. Only the overload without an owner also records the chosen
 * folder as the new last location.
 */
using System;
using System.Windows;

using Microsoft.Extensions.Logging;
using Microsoft.Win32;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    [BelridorLogging]
    public class OpenFileService : IOpenFileService
    {
        /// <summary>
        /// One dialog instance is reused for every call, so the filter, title and multiselect
        /// settings carry over between calls.
        /// </summary>
        protected OpenFileDialog ofd;
        private static ILogger<OpenFileService> Log => BelridorLogging<OpenFileService>.Log;

        public OpenFileService()
        {
            ofd = new OpenFileDialog();

            //the very first dialog opened.  This is for cases in which the windows file
            //  dialog crashes and "InitialDirectory" is simply ignored, but the first file dialog will look at whatever
            //  user directory they wish to open it to first.  However, if the file dialog crashes,
            //  our service locks up, entire application locks..  hence blocking any
            //  other access to the file open functionality of the UI.  So we
            //  are adding the first open file dialog to be open gulliver's applcation/project
            //  independent directory, if the first dialog open fails, we open it to the user directory
            if (DialogService.IsFirstDialogOpened)
            {
                // If the configured folder cannot be read, the error is logged and the dialog
                // opens in the last saved location instead.
                try
                {
                    ofd.InitialDirectory = GulliverConfiguration.Instance.ApplicationVersionIndependentFolderPathWRTMyDocuments;
                }
                catch (Exception ex)
                {
                    ofd.InitialDirectory = UtilityFunctions.GetLastSavedLocation();
                    Log.LogError(ex);
                }
            }
            else //any other file dialog opened we will open it to the last known save location of the user
            {
                ofd.InitialDirectory = UtilityFunctions.GetLastSavedLocation();
            }

            // The title is always set to the localised update-file title, and callers can override
            // it through Title.
            ofd.Title = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SelectUpdateFileTitle);
        }

        public bool? ShowDialog(Window owner)
        {
            if (!string.IsNullOrEmpty(this.Filter))
            {
                ofd.Filter = this.Filter;
            }

            // After the first pick, the starting folder is refreshed before each show, so a folder
            // recorded by another dialog is picked up.
            if (!DialogService.IsFirstDialogOpened)
            {
                ofd.InitialDirectory = UtilityFunctions.GetLastSavedLocation();
            }
            // Clearing FileName stops the previous selection from appearing in the name box.
            ofd.FileName = string.Empty;
            bool? dialogResult = UtilityFunctions.ShowFileDialog(ofd, owner);

            // Only an explicit true result clears the first-dialog flag; cancelling, which gives
            // false, or a null result leaves it unchanged. This overload does not update the last
            // saved location.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                DialogService.IsFirstDialogOpened = false;
            }
            return dialogResult;
        }

        public bool? ShowDialog()
        {
            if (!string.IsNullOrEmpty(this.Filter))
            {
                ofd.Filter = this.Filter;
            }

            if (!DialogService.IsFirstDialogOpened)
            {
                ofd.InitialDirectory = UtilityFunctions.GetLastSavedLocation();
            }
            ofd.FileName = string.Empty;
            bool? dialogResult = UtilityFunctions.ShowFileDialog(ofd);
            if (!string.IsNullOrWhiteSpace(ofd.FileName) && dialogResult.HasValue && dialogResult.Value)
            {
                // Keeps everything before the last backslash, so a selected "D:\Designs\plan.lgt"
                // is recorded as "D:\Designs".
                UtilityFunctions.UpdateOrSaveLastLocation(ofd.FileName.Substring(0, ofd.FileName.LastIndexOf("\\")));
                DialogService.IsFirstDialogOpened = false;
            }
            return dialogResult;
        }

        public string FileName
        {
            get { return ofd.FileName; }
            set { }
        }

        public string Filter
        {
            get { return ofd.Filter; }
            set { ofd.Filter = value; }
        }

        public string InitialDirectory
        {
            get { return ofd.InitialDirectory; }
            set { ofd.InitialDirectory = value; }
        }

        public string SafeFileName
        {
            get { return ofd.SafeFileName; }
            set { throw new NotImplementedException(); }
        }

        public bool MultiSelect
        {
            get { return ofd.Multiselect; }
            set { ofd.Multiselect = value; }
        }

        public string[] FileNames
        {
            get { return ofd.FileNames; }
            set { throw new NotImplementedException(); }
        }

        public string[] SafeFileNames
        {
            get { return ofd.SafeFileNames; }
            set { throw new NotImplementedException(); }
        }

        public string Title
        {
            get { return ofd.Title; }
            set { ofd.Title = value; }
        }
    }
}
