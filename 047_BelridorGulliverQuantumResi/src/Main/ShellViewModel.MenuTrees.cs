/*
 * Builds the shell's Reports, Tools and Help menu trees from menu item types and the view model's
 * commands. It also keeps the File menu's recent-projects submenu in step with the recent-files
 * list. Every report entry shares one report-center command and differs only by a report type
 * value read from its menu type. Tutorials come from a tree of groups and leaves that is walked
 * recursively. The remaining helpers run around opening a project: a progress bar wired to the
 * abort command, dialogs for design-only builds and last-session errors, and notices about legacy
 * panels and links that have no channel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.Specialized;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using Autofac;
using Belridor.Gulliver.AppAutoUpdater;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore.Validation;
using Belridor.Gulliver.TemplateProjectFramework;
using Belridor.Gulliver.QuantumResi.Main;


namespace Belridor.Gulliver.QuantumResi.Main
{
    public partial class ShellViewModel : ViewModelBase, ISupportFileConsumer
    {
        #region Static Fields
        /// <summary>
        /// These texts are read from languageManager once, when the class's static fields are
        /// initialized. Because they are static readonly, a later change of language does not
        /// update them.
        /// </summary>
        private static readonly string creatingProjectMessage = languageManager.GetString(I18NStringKey.StatusCreatingProject);

        /// <summary>
        /// Used as the status text of the open-project progress bar in ShowOpenProjectProgressBar.
        /// </summary>
        private static readonly string openingProjectMessage = languageManager.GetString(I18NStringKey.OpenFilePaneSubHeadingProjectFile);

        private static readonly string recoveringProjectMessage = languageManager.GetString(I18NStringKey.StatusRecoveringProject);

        private static readonly string supportFilePrefix = languageManager.GetString(I18NStringKey.SupportFileName);

        private static readonly string customerSupportFilePrefixQuantum = languageManager.GetString(I18NStringKey.CustomerSupportFileNameQuantum);

        private static readonly string customerSupportFilePrefixHWQS = languageManager.GetString(I18NStringKey.CustomerSupportFileNameHWQS);

        private static readonly string recoveredProjectName = languageManager.GetString(I18NStringKey.RecoveredProjectDefaultName);
        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the top-level Reports item. All report entries run ShowReportCenterCommand, and
        /// the third argument, ReportTypeAttribute.GetValue for the entry's own menu type, is what
        /// tells the entries apart. Only the RFIReport and EngravingReport entries also receive
        /// this view model. The order of the Add calls is the display order: report center, a
        /// separator, the main reports, the More Reports submenu, then a separator and the report
        /// package last.
        /// </summary>
        private BelridorMenuItem CreateReportsMenu()
        {
            BelridorMenuItem reportCenterMenuItem = new BelridorMenuItem(MenuItemTypes.Reports)
            {
                ChildMenuItems = {
                    new BelridorMenuItem(MenuItemTypes.ReportCenter, ShowReportCenterCommand),
                    new BelridorMenuItem(MenuItemTypes.ReportCenterSeparator),
                    new BelridorMenuItem(MenuItemTypes.RFIReport, ShowReportCenterCommand,  ReportTypeAttribute.GetValue(MenuItemTypes.RFIReport), this),
                    new BelridorMenuItem(MenuItemTypes.BOMReport, ShowReportCenterCommand,  ReportTypeAttribute.GetValue(MenuItemTypes.BOMReport)),
                    new BelridorMenuItem(MenuItemTypes.EngravingReport, ShowReportCenterCommand,  ReportTypeAttribute.GetValue(MenuItemTypes.EngravingReport), this),
                    new BelridorMenuItem(MenuItemTypes.DMXChannelReport, ShowReportCenterCommand,  ReportTypeAttribute.GetValue(MenuItemTypes.DMXChannelReport)),
                    new BelridorMenuItem(MenuItemTypes.FixtureAssumptionsReport, ShowReportCenterCommand,  ReportTypeAttribute.GetValue(MenuItemTypes.FixtureAssumptionsReport)),
                    new BelridorMenuItem(MenuItemTypes.PanelScheduleReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.PanelScheduleReport)),
                    new BelridorMenuItem(MenuItemTypes.ShadeDriveLayoutReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.ShadeDriveLayoutReport)),
                    new BelridorMenuItem(MenuItemTypes.LoopLayoutReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.LoopLayoutReport)),
                    new BelridorMenuItem(MenuItemTypes.WiringReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.WiringReport)),
                    new BelridorMenuItem(MenuItemTypes.OneLineReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.OneLineReport)),
                    new BelridorMenuItem(MenuItemTypes.PoEConnectionReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.PoEConnectionReport)),
                    new BelridorMenuItem(MenuItemTypes.RiserReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.RiserReport)),
                    new BelridorMenuItem(MenuItemTypes.SequenceOfOperationsReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.SequenceOfOperationsReport)),
                    new BelridorMenuItem(MenuItemTypes.GraphicalAreaTemplatesReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.GraphicalAreaTemplatesReport)),
                    new BelridorMenuItem(MenuItemTypes.ControlIntentReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.ControlIntentReport)),
                    new BelridorMenuItem(MenuItemTypes.SpecSheetsCoverReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.SpecSheetsCoverReport)),
                    new BelridorMenuItem(MenuItemTypes.KeypadProgrammingReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.KeypadProgrammingReport)),
                    new BelridorMenuItem(MenuItemTypes.IntegrationReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.IntegrationReport)),
                    new BelridorMenuItem(MenuItemTypes.BACnetReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.BACnetReport)),
                    new BelridorMenuItem(MenuItemTypes.DeviceInstallationReport,ShowReportCenterCommand,  ReportTypeAttribute.GetValue(MenuItemTypes.DeviceInstallationReport)),
                    new BelridorMenuItem(MenuItemTypes.LoadWiringReport,ShowReportCenterCommand,  ReportTypeAttribute.GetValue(MenuItemTypes.LoadWiringReport))
                }
            };

            // The More Reports submenu is attached before its children are added. That is harmless
            // because the same object is filled afterwards, and it places the submenu directly
            // after LoadWiringReport.
            BelridorMenuItem moreReports = new BelridorMenuItem(MenuItemTypes.MoreReports);
            reportCenterMenuItem.ChildMenuItems.Add(moreReports);

            // Each of these entries follows the same pattern as the main list: one shared command,
            // with the report type value taken from the entry's own menu type.
            moreReports.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.ProjectInformationReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.ProjectInformationReport)));
            moreReports.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.LoadScheduleReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.LoadScheduleReport)));
            moreReports.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.DevicesReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.DevicesReport)));
            moreReports.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.DMXScheduleReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.DMXScheduleReport)));
            moreReports.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.BallastLinkScheduleReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.BallastLinkScheduleReport)));
            moreReports.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.ShadeScheduleReport, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.ShadeScheduleReport)));
            moreReports.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.PreStartupChecklist, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.PreStartupChecklist)));

            // Added after More Reports so the package separator and the report package always
            // close the menu.
            reportCenterMenuItem.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.ReportPackageSeparator));
            reportCenterMenuItem.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.ReportPackage, ShowReportCenterCommand, ReportTypeAttribute.GetValue(MenuItemTypes.ReportPackage)));
            return reportCenterMenuItem;
        }

        /// <summary>
        /// Returns the top-level Tools item. The cloud connectivity entries come first, then groups
        /// marked off by separator items, in the order of the Add calls. Most entries and
        /// separators receive this view model as an extra argument. Several on-premise and
        /// diagnostics entries use dedicated menu item subclasses instead of the base type.
        /// </summary>
        private BelridorMenuItem CreateToolsMenu()
        {
            BelridorMenuItem toolsMenu = new BelridorMenuItem(MenuItemTypes.Tools);
            CreateBelridorConnectivityMenuItems(toolsMenu);
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.ProjectSettingsSeparator, this));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.ProjectSettings, ShowUserPreferenceCommand, this));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.GenerateFinalRecordSet, NewAsBuiltProjectCommand));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.SyncAppEdits, SyncHomeownersEditCommand));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.MergeDatabase, MergeDatabaseCommand));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.WhereProgrammed, ShowWhereProgrammedWindowCommand));
            // The header text is computed once, here, when the menu is built. The command is set
            // through the object initializer rather than passed to the constructor.
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.SwitchServiceConfig, GetSwitchServiceConfigMenuItemHeader()) { Command = SwitchServiceConfigCommand });
            // Same pattern as the service config entry: the header comes from a helper at build
            // time, and the command is assigned afterwards.
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.ToggleMSIXDatabaseTroubleShooting, GetToggleMSIXDatabaseTroubleShootingMenuItemHeader()) { Command = ToggleMSIXDatabaseTroubleShootingCommand });

            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.GenesisImport, GenesisImportCommand));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.ConfigureBACNetSeparator, this));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.ConfigureIntegration, ShowEditIntegrationCommandSetsCommand, this));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.ConfigureBACNet, ShowEditBACnetIntegrationCommandSetsCommand, this));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.SetShadeLimitsSeparator, this));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.VerifyDimmerLowEnd, ShowVerifyDimmerLowEndWindowCommand));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.SetShadeLimits, SetShadeLimitsCommand, this));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.SetShadeSpeedAlignment, SetShadeSpeedAlignmentCommand, this));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.UpgradeProcessorsSeparator, this));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.UpgradeProcessors, UpdateProcessorFirmwareCommand, this));
            // Passes a function rather than a fixed command. It returns QSUpgradeCommand when the
            // configured product type satisfies IsQuantumOrMyRoomOrHWQS, and
            // ShowFirmwareUpgradeViewCommand otherwise. The product type is read each time the
            // function is called, not when the menu is built.
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.UpgradeQSDevices, () => GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQS() ? QSUpgradeCommand : ShowFirmwareUpgradeViewCommand, this));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.UpgradeQSGWPMDevices, QSGOSUpgradeCommand, this));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.UpgradeCCXDevices, UpgradeOblaniaDevicesCommand, this));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.NetworkModeSeparator, this));

            // The network mode submenu is attached first and filled afterwards with the two mode
            // choices.
            BelridorMenuItem networkModeMenu = new BelridorMenuItem(MenuItemTypes.NetworkMode, this);
            toolsMenu.ChildMenuItems.Add(networkModeMenu);

            //Online / Offline
            networkModeMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.Online, CommunicationModeCommand, TransferMode.Online));
            // Online and Offline share CommunicationModeCommand; the TransferMode value passed
            // with each entry is what distinguishes them.
            networkModeMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.Offline, CommunicationModeCommand, TransferMode.Offline));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.ExtractDaliParameterValuesSeparator, this));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.ExtractDaliParameterValues, DALIParameterValuesExtractionCommand));

            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.Terminal, ShowTerminalWindowCommand, this));
            // The separator uses the same NetworkDiagnosticsMenuItem subclass as the entry it
            // precedes.
            toolsMenu.ChildMenuItems.Add(new NetworkDiagnosticsMenuItem(MenuItemTypes.NetworkDiagnosticsSeparator, this));
            toolsMenu.ChildMenuItems.Add(new NetworkDiagnosticsMenuItem(MenuItemTypes.NetworkDiagnostics, ShowNetworkDiagnosticsCommand, this));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.LoadBoostPrecentageSeparator, this));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.LoadBoostPrecentage, ShowLoadBoostPercentageCommand, this));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.CreateEditColors, ShowSavedColorsCommand, this));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.ProjectInformation, ShowProjectInformationCommand));
            // The header is assigned directly by the initializer, overriding whatever the
            // constructor set from the menu type.
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.FeatureFlagOverrides, ShowFeatureFlagOverridesCommand) { Header = "Feature Flag Overrides" });
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.OnPremMenuSeparator, this));
            // The on-premise entries use their own menu item subclasses, each given its command
            // and this view model.
            toolsMenu.ChildMenuItems.Add(new OnPremPackageMenuItem(MenuItemTypes.CreateAndUploadOnPremPackage, ShowOnPremPackageDialogCommand, this));
            toolsMenu.ChildMenuItems.Add(new ServerModeMenuItem(MenuItemTypes.ConfigureOnPremServer, ConfigureOnPremCommand, this));
            // The global preference manager is resolved from InstanceContainer at the moment the
            // menu is built and handed to the menu item.
            toolsMenu.ChildMenuItems.Add(new DeletePlacesOnServerMenuItem(MenuItemTypes.DeletePlacesOnServer, ShowDeletePlacesOnServerDialogCommand, this, InstanceContainer.Get<INonProductSpecificGlobalPreferenceManager>()));
            toolsMenu.ChildMenuItems.Add(new SwitchBetweenOnPremAndBelridorConnectMenuItem(MenuItemTypes.SwitchBetweenOnPremAndBelridorConnectMode, MigrateBetweenOnPremAndBelridorConnectCommand, this));
            return toolsMenu;
        }

        /// <summary>
        /// Adds the cloud connectivity header and its entries to the Tools list itself, not as
        /// children of the header item. Each entry is passed the enum name of
        /// BelridorCloudConnectivity as its submenuHeader argument, and that string is the only
        /// thing linking the entries to the header.
        /// </summary>
        private void CreateBelridorConnectivityMenuItems(BelridorMenuItem toolsMenu)
        {
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.BelridorCloudConnectivity));
            // The string comes from the enum member's name, so renaming that member changes the
            // value every entry receives.
            string submenuHeader = MenuItemTypes.BelridorCloudConnectivity.ToString();
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.SyncWithMyProjects, SyncWithMyProjectsCommand, submenuHeader));
            toolsMenu.ChildMenuItems.Add(new ExportToMyProjectMenuItem(this, ExportToMyProjectCommand, submenuHeader));

            // Unlike the two entries above, these also receive this view model.
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.RestoreFromCloud, ShowRestoreFromCloudCommand, submenuHeader, this));
            toolsMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.MoveSystemCluster, ShowMoveSystemClusterCommand, submenuHeader, this));
        }

        /// <summary>
        /// Returns the Help item. Three parts appear only under certain conditions, each checked
        /// once at build time: the user guide when its configured file exists, the tutorials when
        /// hasTutorials is set, and the download entry when the app is not running as a Windows
        /// package. All other entries are always added, in the order shown.
        /// </summary>
        private BelridorMenuItem CreateHelpMenu()
        {
            BelridorMenuItem helpMenu = new BelridorMenuItem(MenuItemTypes.Help);
            helpMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.WhatsNew, LaunchReleaseNotesCommand));

            // Add User Guide if it exists
            string userGuideFile = GulliverCoreConfiguration.Instance.UserGuideFile;
            // The empty-path test runs first and short-circuits, so no disk check happens when no
            // guide is configured. If the file appears later, the entry only shows up once the
            // menu is rebuilt.
            if (!string.IsNullOrEmpty(userGuideFile) && File.Exists(userGuideFile))
            {
                helpMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.UserGuide, LaunchUserGuideCommand));
            }

            // The tutorial tree is expanded recursively by AddTutorialMenuItems. Groups become
            // nested submenus and leaves become entries that open the tutorial.
            if (hasTutorials)
            {
                BelridorMenuItem tutorialMenu = new BelridorMenuItem(MenuItemTypes.Tutorials);
                helpMenu.ChildMenuItems.Add(tutorialMenu);

                AddTutorialMenuItems(tutorialMenu, SampleTutorialItems);
            }

            helpMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.HelpMenuSeparator));

            BelridorMenuItem supportMenu = new BelridorMenuItem(MenuItemTypes.Support, ShowSupportDialogCommand);
            helpMenu.ChildMenuItems.Add(supportMenu);

            // Packaged installs never get the download-latest entry.
            if (!CoreInfrastructureUtilities.IsRunningAsWindowsPackage)
            {
                helpMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.DownloadLatestDesigner, DownloadLatestDesignerCommand));
            }

            helpMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.LEDControlCenterExcellence, LedControlCenterCommand));

            // The training submenu is attached before its two children are added.
            BelridorMenuItem trainingSubmenu = new BelridorMenuItem(MenuItemTypes.TrainingSubMenu);
            helpMenu.ChildMenuItems.Add(trainingSubmenu);

            trainingSubmenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.OnlineTraining, HelpManualCommand));
            trainingSubmenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.SaveTrainingFile, SaveTrainingFileCommand));

            helpMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.FindCompatibleLEDs, ProductSelectionMenuCommand));
            helpMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.Shortcuts, ShowShortcutDialogCommand));
            helpMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.PrivacySettings, ShowPrivacyNoticeDialogCommand));
            helpMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.Feedback, OpenFeedbackCommand));
            helpMenu.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.About, ShowAboutDialogCommand));

            return helpMenu;
        }

        /// <summary>
        /// Rebuilds the whole recent-projects submenu on any change to the collection, whatever the
        /// action in the event arguments.
        /// </summary>
        private void RecentFilesCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetRecentProjectMenuItems();
        }

        private void SetRecentProjectMenuItems()
        {
            // Each First call throws InvalidOperationException if nothing matches. The File menu
            // and its RecentProjects child must therefore already be in MenuItems before this
            // runs.
            SetRecentProjectMenuItems(MenuItems
                .First(menu => menu.MenuItemType == MenuItemTypes.File)
                .ChildMenuItems.First(item => item.MenuItemType == MenuItemTypes.RecentProjects));
        }

        /// <summary>
        /// Rebuilds the given submenu from the list returned by MRUManager.GetMRUMenuItems,
        /// skipping files whose extension does not suit the current storage type. For example, a
        /// list of three names with only two valid extensions yields two entries, each opening its
        /// file through OpenProjectCommand. A null item does nothing.
        /// </summary>
        private void SetRecentProjectMenuItems(BelridorMenuItem recentProjectMenuItem)
        {
            try
            {
                if (recentProjectMenuItem != null)
                {
                    // Clearing first keeps repeated calls from duplicating entries.
                    recentProjectMenuItem.ChildMenuItems.Clear();
                    foreach (string filename in MRUManager.GetMRUMenuItems())
                    {
                        // Entries that fail this check are left out of the menu but are not
                        // removed from the stored list.
                        if (IsValidExtensionForCurrentStorageType(filename))
                        {
                            // The file name serves both as the header and as the command
                            // parameter, so OpenProjectCommand receives the path that was shown.
                            recentProjectMenuItem.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.RecentProjects, filename)
                            {
                                Command = OpenProjectCommand,
                                CommandParameter = filename
                            });
                        }
                    }
                }
            }
            catch (FileNotFoundException ex)
            {
                // Only FileNotFoundException is caught: it is logged and a localized storage error
                // is shown, and any other exception propagates. Because the submenu was cleared
                // before the loop, an exception part-way through leaves only the entries added so
                // far.
                Log.LogError(ex);
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.StorageError));
            }
        }

        /// <summary>
        /// Walks the tutorial tree depth-first and keeps its order. Leaves become entries that run
        /// OpenTutorialCommand with the tutorial as the parameter. Groups become submenus named
        /// after the group and are filled by recursing into SubItems. For example, a group holding
        /// two tutorials produces one submenu with two entries.
        /// </summary>
        private void AddTutorialMenuItems(BelridorMenuItem belridorMenuItem, IList<ISampleTutorialItem> sampleTutorialItems)
        {
            foreach (ISampleTutorialItem tut in sampleTutorialItems)
            {
                if (tut.IsLeafItem)
                {
                    // The IsLeafItem flag decides which cast is used.
                    SampleTutorial tutorial = tut as SampleTutorial;
                    belridorMenuItem.ChildMenuItems.Add(new BelridorMenuItem(MenuItemTypes.Tutorials, tutorial.Name)
                    {
                        Command = OpenTutorialCommand,
                        CommandParameter = tutorial
                    });
                }
                else
                {
                    SampleTutorialGroup tutGroup = tut as SampleTutorialGroup;
                    BelridorMenuItem tutGroupTelneria = new BelridorMenuItem(MenuItemTypes.Tutorials, tutGroup.Name);
                    belridorMenuItem.ChildMenuItems.Add(tutGroupTelneria);

                    // The recursion adds children to the new group item, so nesting depth follows
                    // the data with no fixed limit.
                    AddTutorialMenuItems(tutGroupTelneria, tutGroup.SubItems);
                }
            }
        }

        /// <summary>
        /// Show a message if the running executable is DesignOnly
        /// </summary>
        private void ShowDesignOnlyWarningMessage()
        {
            // Only design-only builds show the message. Dispatcher.Invoke runs the call on that
            // dispatcher's thread and returns only after the call completes.
            if (ApplicationViewModel.Instance.IsDesignOnlyBuild)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.DesignOnlyModeMessage), null, false);
                }));
            }
        }

        /// <summary>
        /// Shows the exceptions cached during the last session
        /// </summary>
        private void OnHandleCachedException()
        {
            // Hands the work to RunOnUIThreadAsync with Dispatcher.CurrentDispatcher, the
            // dispatcher of the thread that calls this method, at Normal priority.
            UtilityFunctions.RunOnUIThreadAsync(Dispatcher.CurrentDispatcher, new Action(() =>
            {
                // To show Last session exception view
                DialogHandle dialogHandle = PrepareDialog(nameof(SessionExceptionCache.LastSessionExceptionCacheView));
                // Prepares the dialog by the view's name, then shows it as a modal dialog with a
                // localized message.
                ShowViewAsModalDialog(dialogHandle, true, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PleaseMaximizedExceedingViewManager));
            }), DispatcherPriority.Normal);
        }

        #endregion

       
        /// <summary>
        /// Tears down the current UI first, then creates a fresh progress bar and keeps it in
        /// OpenFileProgressBar. The bar's close command is set to AbortProjectLoadCommand before
        /// the bar is shown, so closing it aborts the load from the moment it appears.
        /// </summary>
        private void ShowOpenProjectProgressBar()
        {
            TearDownUI(false);
            this.OpenFileProgressBar = new ProjectFileOperationsProgressBar();
            this.OpenFileProgressBar.CloseProgressBarCommand = this.AbortProjectLoadCommand;
            this.ShowProgressBar(this.OpenFileProgressBar, ShellViewModel.openingProjectMessage);
        }

        /// <summary>
        /// Disposes both the open-file bar and the project-loading bar. DisposeProjectProgressBars
        /// and ShowOpenProjectProgressBar share the OpenFileProgressBar field.
        /// </summary>
        private void DisposeProjectProgressBars(object parameter)
        {
            this.DisposeProgressBar(this.OpenFileProgressBar);
            this.DisposeProgressBar(this.projectLoadingProgressBar);
        }

        /// <summary>
        /// Acts only when the open project has legacy panels. It first notifies when a legacy panel
        /// has more than one circuit selector, then passes the same list to ProjectOpenedHandler to
        /// handle the QS interface addition.
        /// </summary>
        private void HandleLegacyPanels()
        {
            List<EnclosureModelView> legacyPanels = ProjectModelView.GetInstance.GetAllLegacyPanels();
            if (legacyPanels.Any())
            {
                this.NotifyWhenMoreThanOneCircuitSelectorInLegacyPanel(legacyPanels);
                ProjectOpenedHandler.HandleAdditionOfQSInterfaceOnLegacyPanel(legacyPanels);
            }
        }

        private void NotifyPegasusLinksWithoutChannel()
        {
            // The template check short-circuits, so template databases never fetch links. A single
            // message is shown however many links lack a channel. For example, three links with
            // one null Channel give one message, and all three with channels give none.
            if (!TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsTemplateDB && Project.Fetch().GetPegasusLinks().Any(link => !link.Channel.HasValue))
            {
                this.MessageDialogService.ShowInformation(ShellViewModel.languageManager.GetString(I18NStringKey.PegasusChannelNotFound), null, false);
            }
        }

        /// <summary>
        /// A record holds the displayed identifier and the automation id. Equality compares both
        /// values. ToString returns only Ident, so anything that shows the object through ToString
        /// shows Ident.
        /// </summary>
        public record CreateProjectOption(string Ident, string AutomationId)
        {
            public override string ToString() => Ident;
        }
    }
}
