/*
 * View model that exports automatic shade (Hyperion) settings to a CSV file. Initialize attaches
 * the shared ProgrammingHyperionCommonData singleton, ConfigureCommands wires the export command,
 * and ConfigureEventSubscriptions listens for the ViewAllShadeGroupsChanged UI event. That event
 * keeps ShowInEligibleShadeGroups current, and the export passes this flag to the CSV writer.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ProgramHyperionViewModel : ViewModelBase
    {
        public const string fileFilter = "Belridor Fixtures Files (.csv)|*.csv";
        public const string hyperionSettingsFileExtension = ".csv";
        public const string defaultHyperionSettingsFilename = "Belridor Hyperion Settings";
        public ProgrammingHyperionCommonData ProgrammingHyperionCommonData { get; set; }
        /// <summary>
        /// Stays false until the first ViewAllShadeGroupsChanged event arrives.
        /// </summary>
        public bool ShowInEligibleShadeGroups { get; set; }

        public ICommand ExportHyperionSettingsCommand { get; private set; }

        #region override

        public override void Initialize()
        {
            base.Initialize();
            // Every holder of Singleton<ProgrammingHyperionCommonData>.Instance gets the same
            // object, so state set elsewhere is visible here.
            ProgrammingHyperionCommonData = Singleton<ProgrammingHyperionCommonData>.Instance;
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            ExportHyperionSettingsCommand = new DelegateCommand<object>(ExportHyperionSettings);

        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnShowAllShadesOptionChanged, (UICommunicationType)QuantumResiUICommunicationType.ViewAllShadeGroupsChanged);
        }

        #endregion

        private void ExportHyperionSettings(object parameter)
        {
            // An empty or null path means no file was chosen, and the method then does nothing.
            string filepath = UtilityFunctions.GetFileNameFromFileService
                (
                    fileFilter,
                    defaultHyperionSettingsFilename,
                    true,
                    hyperionSettingsFileExtension
                );

            if (!string.IsNullOrEmpty(filepath))
            {
                // Write access to the chosen path is checked first; on failure the returned
                // message is shown and no file is written.
                ActionResult<bool> actionResults = UtilityFunctions.HasWriteAccessToFolder(filepath,false);
                if (!actionResults.Result)
                {
                    MessageDialogService.ShowError(actionResults.Message);
                    return;
                }
                // The wait cursor covers the export call and is reset once the export returns.
                UtilityFunctions.SetWaitCursor();
                ImportExportCsvUtility.ExportHyperionSettings
                    (filepath,ShowInEligibleShadeGroups);
                UtilityFunctions.SetDefaultCursor();
            }
        }

        private void OnShowAllShadesOptionChanged(UIEventArgs args)
        {
            // The payload is cast to UIEventArgs<object> and unboxed to bool, so any other event
            // args type or data type throws here.
            ShowInEligibleShadeGroups = (bool)((UIEventArgs<object>)args).Data;
        }
    }
}
