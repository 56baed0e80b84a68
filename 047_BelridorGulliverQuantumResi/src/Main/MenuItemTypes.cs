/*
 * Lists every entry of the main window's menus as one flat enum and attaches each entry's display
 * and filtering data as attributes, with no code of its own. An entry may carry a caption key
 * (I18NInformation), shortcut text (InputGestureText), the product lines it is offered for
 * (ValidProductTypes), a pair of project-kind flags (ApplicableProjectType), one or more feature
 * flags, a NotSupportedInTemplateSystemEditLive marker, or the report function it opens
 * (ReportType). The indentation below suggests submenus, but C# sees only a flat list, so any
 * parent-child layout has to be built by whatever reads these attributes. Members are grouped
 * under regions named for menu order, and the declaration order also fixes each member's integer
 * value.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Reports;

namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// No member has an explicit value, so File is 0, New is 1 and so on down the list. Inserting a
    /// member anywhere shifts the number of every member after it, which matters wherever these
    /// values are stored or compared as integers.
    /// </summary>
    public enum MenuItemTypes
    {
        #region File Menu Order
        /// <summary>
        /// File carries only a caption key and no product, project-kind or flag restriction. The
        /// deeper indentation of the entries after it is layout only.
        /// </summary>
        [I18NInformation(9710)]
        File,
            /// <summary>
            /// The shortcut is kept as a plain string in the attribute, so a mistyped key
            /// combination is not caught at compile time.
            /// </summary>
            [I18NInformation(9717), InputGestureText("Ctrl+N")]
            New,
            [I18NInformation(9718), InputGestureText("Ctrl+O")]
            Open,
            /// <summary>
            /// The ApplicableProjectType(false, true) pair here recurs on SwitchToView, RFIReport,
            /// EngravingReport, ProjectSettings and others, so all of them share whatever
            /// project-kind rule that pair encodes.
            /// </summary>
            [I18NInformation(28438), ValidProductTypes(ProductTypes = [ProductType.HomeWork, ProductType.Spencer, ProductType.Homeowner]), ApplicableProjectType(false, true)]
            ImportFloorPlans,
            [I18NInformation(9720), InputGestureText("Ctrl+S")]
            Save,
            [I18NInformation(37171), InputGestureText("Ctrl+Shift+S")]
            SaveWithNotes,
            /// <summary>
            /// Four product lines are listed here; Homeowner, which ImportFloorPlans allows, is not
            /// among them.
            /// </summary>
            [I18NInformation(35858), ValidProductTypes(ProductTypes = [ProductType.HomeWork, ProductType.RadioRA2, ProductType.Spencer, ProductType.QuantumResi])]
            ExportToFile,
            [I18NInformation(9721)]
            SaveAs,
            [I18NInformation(9719)]
            Close,
            /// <summary>
            /// The separator has no caption and uses the same (true, true) pair as RecentProjects,
            /// so the two are filtered alike by project kind.
            /// </summary>
            [ApplicableProjectType(true,true)]
            RecentProjectsSeparator,
            [I18NInformation(7361), ApplicableProjectType(true,true)]
            RecentProjects,
            /// <summary>
            /// ExitSeparator carries no attributes at all, so nothing in this enum restricts it by
            /// product, project kind or flag.
            /// </summary>
            ExitSeparator,
            [I18NInformation(9722), InputGestureText("Alt+F4")]
            Exit,
        #endregion

        #region Edit Menu Order
        /// <summary>
        /// Edit, View, Reports and Tools are the entries marked
        /// NotSupportedInTemplateSystemEditLive. The marker sits on those headings, not on the
        /// items listed after them.
        /// </summary>
        [I18NInformation(9711), NotSupportedInTemplateSystemEditLive]
        Edit,
            [I18NInformation(16303), InputGestureText("Ctrl+X")]
            Cut,
            [I18NInformation(16304), InputGestureText("Ctrl+C")]
            Copy,
            [I18NInformation(16305), InputGestureText("Ctrl+V")]
            Paste,
            /// <summary>
            /// Of the clipboard entries, only PasteSpecial is limited by product line; Cut, Copy
            /// and Paste have no ValidProductTypes.
            /// </summary>
            [I18NInformation(16306), ValidProductTypes(ProductTypes = [ProductType.HomeWork, ProductType.Spencer, ProductType.Homeowner, ProductType.RadioRA2])]
            PasteSpecial,
        #endregion

        #region View Menu Order
        [I18NInformation(9712), NotSupportedInTemplateSystemEditLive]
        View,
            /// <summary>
            /// SwitchToView has no I18NInformation, so no caption key is stored for it here.
            /// </summary>
            [ApplicableProjectType(false, true)]
            SwitchToView,
            /// <summary>
            /// CreateQuoteFeatureFlagTypeAttribute can be repeated only because that attribute
            /// allows multiple uses. Whether the four values must all hold or any one is enough is
            /// decided by the code that reads them, not here.
            /// </summary>
            [CreateQuoteFeatureFlagTypeAttribute(CreateQuoteValue.Level2Or4), CreateQuoteFeatureFlagTypeAttribute(CreateQuoteValue.SFPushPullFT), CreateQuoteFeatureFlagTypeAttribute(CreateQuoteValue.SpencerPack), CreateQuoteFeatureFlagTypeAttribute(CreateQuoteValue.ManageQuote), I18NInformation(34913)]
            Quote,
            /// <summary>
            /// The quote entries fall into two groups by flag pair. GenerateQuote,
            /// GenerateChangeOrder and UpdateQuotes use SpencerPack and ManageQuote. The two
            /// Salesforce entries use Level2Or4 and SFPushPullFT. Quote above lists all four
            /// values.
            /// </summary>
            [CreateQuoteFeatureFlagTypeAttribute(CreateQuoteValue.SpencerPack), CreateQuoteFeatureFlagTypeAttribute(CreateQuoteValue.ManageQuote), ValidProductTypes(ProductTypes = [ProductType.HomeWork]), I18NInformation(36638)]
            GenerateQuote,
            [CreateQuoteFeatureFlagTypeAttribute(CreateQuoteValue.SpencerPack), CreateQuoteFeatureFlagTypeAttribute(CreateQuoteValue.ManageQuote),ValidProductTypes(ProductTypes = [ProductType.HomeWork]), I18NInformation(36639)]
            GenerateChangeOrder,
            [CreateQuoteFeatureFlagTypeAttribute(CreateQuoteValue.SpencerPack), CreateQuoteFeatureFlagTypeAttribute(CreateQuoteValue.ManageQuote),ValidProductTypes(ProductTypes = [ProductType.HomeWork]), I18NInformation(36640)]
            UpdateQuotes,
            /// <summary>
            /// Both Salesforce entries are limited to HomeWork, like the quote entries before them,
            /// but they are gated by the other flag pair.
            /// </summary>
            [CreateQuoteFeatureFlagTypeAttribute(CreateQuoteValue.Level2Or4),CreateQuoteFeatureFlagTypeAttribute(CreateQuoteValue.SFPushPullFT), ValidProductTypes(ProductTypes = [ProductType.HomeWork]), I18NInformation(36612)]
            SalesforceCreateQuote,
            [CreateQuoteFeatureFlagTypeAttribute(CreateQuoteValue.Level2Or4),CreateQuoteFeatureFlagTypeAttribute(CreateQuoteValue.SFPushPullFT), ValidProductTypes(ProductTypes = [ProductType.HomeWork]), I18NInformation(36637)]
            SalesforceManageQuote,
            [I18NInformation(9715), NotSupportedInTemplateSystemEditLive]
            Reports,
                [I18NInformation(12289)]
                ReportCenter,
                /// <summary>
                /// The separator carries no caption and no ReportType, so it opens no report.
                /// </summary>
                ReportCenterSeparator,
                /// <summary>
                /// Each report entry pairs a caption key with a ReportFunctionType, and the member
                /// name need not match that value. For example, BOMReport maps to BillOfMaterial,
                /// so look up the ReportType rather than the name.
                /// </summary>
                [I18NInformation(29653),ReportType(ReportFunctionType.RFIReport), ApplicableProjectType(false, true)]
                RFIReport,
                [I18NInformation(15408), ReportType(ReportFunctionType.BillOfMaterial)]
                BOMReport,
                [I18NInformation(18277),ReportType(ReportFunctionType.DMXChannelReport)]
                DMXChannelReport,
                [I18NInformation(28818),ReportType(ReportFunctionType.FixtureAssumptionsReport)]
                FixtureAssumptionsReport,
                [I18NInformation(20149),ReportType(ReportFunctionType.PanelScheduleReport)]
                PanelScheduleReport,
                [I18NInformation(29127),ReportType(ReportFunctionType.ShadeDriveLayoutReport)]
                ShadeDriveLayoutReport,
                [I18NInformation(24620), ReportType(ReportFunctionType.LoopLayoutReport)]
                LoopLayoutReport,
                [I18NInformation(15587),ReportType(ReportFunctionType.WiringReport)]
                WiringReport,
                [I18NInformation(13653),ReportType(ReportFunctionType.OneLineReport)]
                OneLineReport,
                [I18NInformation(33684),ReportType(ReportFunctionType.PoEConnectionReport)]
                PoEConnectionReport,
                [I18NInformation(30569),ReportType(ReportFunctionType.RiserReport)]
                RiserReport,
                [I18NInformation(19617),ReportType(ReportFunctionType.SequenceOfOperationsReport)]
                SequenceOfOperationsReport,
                [I18NInformation(28665),ReportType(ReportFunctionType.GraphicalAreaTemplatesReport)]
                GraphicalAreaTemplatesReport,
                [I18NInformation(27912),ReportType(ReportFunctionType.ControlIntent)]
                ControlIntentReport,
                [I18NInformation(29582),ReportType(ReportFunctionType.SpecSheetsCoverReport)]
                SpecSheetsCoverReport,
                [I18NInformation(20588),ReportType(ReportFunctionType.KeypadProgrammingReport)]
                KeypadProgrammingReport,
                [I18NInformation(9725),ReportType(ReportFunctionType.IntegrationReport)]
                IntegrationReport,
                [I18NInformation(6259),ReportType(ReportFunctionType.BACnetReport)]
                BACnetReport,
                [I18NInformation(18727), ReportType(ReportFunctionType.DeviceInstallationReport)]
                DeviceInstallationReport,
                [I18NInformation(21450), ReportType(ReportFunctionType.LoadWiringReport)]
                LoadWiringReport,
                /// <summary>
                /// MoreReports carries only a caption and no ReportType, unlike the entries
                /// declared after it up to ReportPackageSeparator.
                /// </summary>
                [I18NInformation(29830)]
                MoreReports,
                    [I18NInformation(9726),ReportType(ReportFunctionType.ProjectInformationReport)]
                    ProjectInformationReport,
                    /// <summary>
                    /// EngravingReport is the only entry after MoreReports that also carries a
                    /// project-kind pair.
                    /// </summary>
                    [I18NInformation(13652),ReportType(ReportFunctionType.Engraving), ApplicableProjectType(false, true)]
                    EngravingReport,
                    [I18NInformation(13651),ReportType(ReportFunctionType.LoadSchedule)]
                    LoadScheduleReport,
                    [I18NInformation(31557),ReportType(ReportFunctionType.DevicesReport)]
                    DevicesReport,
                    [I18NInformation(27868),ReportType(ReportFunctionType.DMXScheduleReport)]
                    DMXScheduleReport,
                    [I18NInformation(29625),ReportType(ReportFunctionType.BallastLinkScheduleReport)]
                    BallastLinkScheduleReport,
                    [I18NInformation(15697),ReportType(ReportFunctionType.ShadeSchedule)]
                    ShadeScheduleReport,
                    /// <summary>
                    /// The member is PreStartupChecklist, while the ReportFunctionType value is
                    /// PreStartUpChecklist.
                    /// </summary>
                    [I18NInformation(21600),ReportType(ReportFunctionType.PreStartupChecklistReport)]
                    PreStartupChecklist,
                ReportPackageSeparator,
                /// <summary>
                /// ReportPackage is the last entry with a ReportType. Every entry after it has
                /// none.
                /// </summary>
                [I18NInformation(15026),ReportType(ReportFunctionType.ReportPackage)]
                ReportPackage,
            /// <summary>
            /// Tools is indented like Quote and Reports, but C# does not nest enum members, so its
            /// place after ReportPackage is only declaration order.
            /// </summary>
            [I18NInformation(9713), NotSupportedInTemplateSystemEditLive]
            Tools,
            [I18NInformation(20412), ApplicableProjectType(false, true)]
            ProjectSettings,
            [I18NInformation(29980), ValidProductTypes(ProductTypes = [ProductType.HomeWork])]
            GenerateFinalRecordSet,
            [I18NInformation(34078), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.QuantumResi])]
            SyncAppEdits,
            [I18NInformation(32861), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.QuantumResi])]
            GenesisImport,
            /// <summary>
            /// This entry is gated by UploadServicesCloudPost. The separator after it and the
            /// on-prem server entries later in the list use CreateandUploadOnPremPackage, so
            /// switching one flag does not affect the others.
            /// </summary>
            [I18NInformation(37752), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.QuantumResi, ProductType.Homeowner]), FeatureFlagTypeAttribute(FeatureFlagType.UploadServicesCloudPost)]
            CreateAndUploadOnPremPackage,
            [FeatureFlagTypeAttribute(FeatureFlagType.CreateandUploadOnPremPackage), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.QuantumResi, ProductType.Homeowner])]
            OnPremMenuSeparator,
            [I18NInformation(35159)]
            BelridorCloudConnectivity,
            /// <summary>
            /// ExportToMyProjects is gated by LegacyExportMyProjects. SyncWithMyProjects has the
            /// same two product lines but no feature flag.
            /// </summary>
            [FeatureFlagTypeAttribute(FeatureFlagType.LegacyExportMyProjects), I18NInformation(36110), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.QuantumResi])]
            ExportToMyProjects,
            [I18NInformation(33527), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.QuantumResi])]
            SyncWithMyProjects,
            [I18NInformation(21206), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.Homeowner, ProductType.QuantumResi])]
            WhereProgrammed,
            [I18NInformation(20780)]
            RepairProjectFileInTools,
            /// <summary>
            /// SwitchServiceConfig and ToggleMSIXDatabaseTroubleShooting have no caption key, only
            /// a feature flag each.
            /// </summary>
            [FeatureFlagTypeAttribute(FeatureFlagType.SwitchServiceconfig)]
            SwitchServiceConfig,
            [FeatureFlagTypeAttribute(FeatureFlagType.MSIXTroubleshooting)]
            ToggleMSIXDatabaseTroubleShooting,
            [I18NInformation(35770)]
            SwitchBetweenLegacyAndPlaceFirstViews,
            [I18NInformation(36171)]
            SwitchWorkFlow,
            /// <summary>
            /// The separator's product list matches ConfigureBACNet's, which excludes QuantumResi,
            /// but it carries no project-kind pair.
            /// </summary>
            [ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.Homeowner])]
            ConfigureBACNetSeparator,
            [I18NInformation(21337), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.QuantumResi, ProductType.Homeowner])]
            ConfigureIntegration,
            [I18NInformation(34251), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.Homeowner]), ApplicableProjectType(true, false)]
            ConfigureBACNet,
            [ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.Homeowner, ProductType.QuantumResi]), ApplicableProjectType(true, false)]
            SetShadeLimitsSeparator,
            [I18NInformation(35600), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.QuantumResi, ProductType.Spencer])]
            VerifyDimmerLowEnd,
            [I18NInformation(18129),ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.Homeowner, ProductType.QuantumResi]), ApplicableProjectType(true,false)]
            SetShadeLimits,
            [I18NInformation(18134),ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.Homeowner, ProductType.QuantumResi]), ApplicableProjectType(true,false)]
            SetShadeSpeedAlignment,
            /// <summary>
            /// The separator shares both its product list and its (true, false) pair with
            /// UpgradeProcessors and UpgradeCCXDevices. UpgradeQSDevices and UpgradeQSGWPMDevices
            /// drop QuantumResi.
            /// </summary>
            [ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.Homeowner, ProductType.QuantumResi]), ApplicableProjectType(true, false)]
            UpgradeProcessorsSeparator,
            [I18NInformation(33275), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.Homeowner, ProductType.QuantumResi]), ApplicableProjectType(true, false)]
            UpgradeProcessors,
            [I18NInformation(33134), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.Homeowner]), ApplicableProjectType(true, false)]
            UpgradeQSDevices,
            [I18NInformation(33277), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.Homeowner]), ApplicableProjectType(true, false)]
            UpgradeQSGWPMDevices,
            [I18NInformation(34112),ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.Homeowner, ProductType.QuantumResi]), ApplicableProjectType(true, false)]
            UpgradeCCXDevices,
            [ValidProductTypes(ProductTypes = [ProductType.Spencer, ProductType.Homeowner]), ApplicableProjectType(true, false)]
            NetworkModeSeparator,
            /// <summary>
            /// NetworkMode, Online and Offline are limited to Spencer and Homeowner. Only
            /// NetworkMode also carries the (true, false) pair.
            /// </summary>
            [I18NInformation(1797),ValidProductTypes(ProductTypes = [ProductType.Spencer, ProductType.Homeowner]), ApplicableProjectType(true,false)]
            NetworkMode,
            [I18NInformation(1798),ValidProductTypes(ProductTypes = [ProductType.Spencer, ProductType.Homeowner])]
            Online,
            [I18NInformation(1799),ValidProductTypes(ProductTypes = [ProductType.Spencer, ProductType.Homeowner])]
            Offline,
            [ApplicableProjectType(false, true)]
            ProjectSettingsSeparator,
            [I18NInformation(35175), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.Homeowner, ProductType.QuantumResi]), ApplicableProjectType(true,true)]
            RestoreFromCloud,
            /// <summary>
            /// MoveSystemCluster has the same product and project-kind filters as RestoreFromCloud,
            /// plus the Move_System_Cluster flag.
            /// </summary>
            [FeatureFlagTypeAttribute(FeatureFlagType.Move_System_Cluster),I18NInformation(35879), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.Homeowner, ProductType.QuantumResi]), ApplicableProjectType(true,true)]
            MoveSystemCluster,
            [ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.Homeowner, ProductType.QuantumResi]),ApplicableProjectType(true, false)]
            ExtractDaliParameterValuesSeparator,
            /// <summary>
            /// Only Radiora2 is listed here, although the separator before it allows four product
            /// lines.
            /// </summary>
            [I18NInformation(27730), ValidProductTypes(ProductTypes = [ProductType.RadioRA2])]
            ExtractDaliParameterValues,
            /// <summary>
            /// C# merges attributes written in separate bracket sections on one member, so Terminal
            /// is filtered exactly as if both lists were written together.
            /// </summary>
            [I18NInformation(18130), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.Homeowner, ProductType.QuantumResi])]
            [ApplicableProjectType(true, false)]
            Terminal,
            [ApplicableProjectType(true, false)]
             NetworkDiagnosticsSeparator,
            /// <summary>
            /// This caption uses a string key instead of a numeric id, so I18NInformation must
            /// accept both forms.
            /// </summary>
            [I18NInformation("networkDiagnostics.tool.name"), ApplicableProjectType(true, false)]
             NetworkDiagnostics,
            /// <summary>
            /// MergeDatabase is the only Tools entry limited to Spencer alone, and it is also gated
            /// by MergeLatestProjectData.
            /// </summary>
            [I18NInformation(35388), ValidProductTypes(ProductTypes = [ProductType.Spencer]), FeatureFlagTypeAttribute(FeatureFlagType.MergeLatestProjectData)]
            MergeDatabase,
            /// <summary>
            /// The separator and LoadBoostPrecentage share the (false, true) pair, so they are
            /// filtered alike.
            /// </summary>
            [ApplicableProjectType(false, true)]
            LoadBoostPrecentageSeparator,
            [I18NInformation(12793), ApplicableProjectType(false, true)]
            LoadBoostPrecentage,
            [I18NInformation(32877), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.Homeowner, ProductType.HomeWork]), ApplicableProjectType(false, true)]
            CreateEditColors,
            [I18NInformation(20505)]
            ProjectInformation,
            [I18NInformation(37724), FeatureFlagTypeAttribute(FeatureFlagType.CreateandUploadOnPremPackage), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.QuantumResi, ProductType.Homeowner])]
            ConfigureOnPremServer,
            [I18NInformation(38059), FeatureFlagTypeAttribute(FeatureFlagType.CreateandUploadOnPremPackage), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.QuantumResi, ProductType.Homeowner])]
            DeletePlacesOnServer,
            /// <summary>
            /// FeatureFlagOverrides has neither a caption key nor a product filter and is gated
            /// only by the Configuration flag.
            /// </summary>
            [FeatureFlagTypeAttribute(FeatureFlagType.Configuration)]
            FeatureFlagOverrides,
            /// <summary>
            /// These two attribute sections combine into one list. The entry needs the
            /// CreateandUploadOnPremPackage flag as well as the product and project-kind filters.
            /// </summary>
            [FeatureFlagTypeAttribute(FeatureFlagType.CreateandUploadOnPremPackage), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.Spencer, ProductType.Homeowner, ProductType.QuantumResi]), ApplicableProjectType(true,false)]
            [I18NInformation(37961)]
            SwitchBetweenOnPremAndBelridorConnectMode,
            /// <summary>
            /// Unlike Edit, View, Reports and Tools, the Help heading has no
            /// NotSupportedInTemplateSystemEditLive marker.
            /// </summary>
            [I18NInformation(9716)]
            Help,
            [I18NInformation(18690)]
            WhatsNew,
            /// <summary>
            /// UserGuide, Tutorials and HelpMenuSeparator are limited to HomeWork.
            /// </summary>
            [I18NInformation(18689), ValidProductTypes(ProductTypes = [ProductType.HomeWork])]
            UserGuide,
            [I18NInformation(18733), ValidProductTypes(ProductTypes = [ProductType.HomeWork])]
            Tutorials,
            [ValidProductTypes(ProductTypes = [ProductType.HomeWork])]
            HelpMenuSeparator,
            [I18NInformation(18691)]
            Support,
            [I18NInformation(36295)]
            DownloadLatestDesigner,
            [I18NInformation(24182)]
            LEDControlCenterExcellence,
            /// <summary>
            /// ApplicationNotes through FindCompatibleLEDs are all limited to Radiora2 and
            /// QuantumResi.
            /// </summary>
            [I18NInformation(25085), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.QuantumResi])]
            ApplicationNotes,
            [I18NInformation(37844), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.QuantumResi])]
            TrainingSubMenu,
            [I18NInformation(20960), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.QuantumResi])]
            OnlineTraining,
            [I18NInformation(37794), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.QuantumResi])]
            SaveTrainingFile,
            [I18NInformation(29190), ValidProductTypes(ProductTypes = [ProductType.RadioRA2, ProductType.QuantumResi])]
            FindCompatibleLEDs,
            [I18NInformation(30207)]
            Shortcuts,
            [I18NInformation(30650)]
            PrivacySettings,
            [I18NInformation(9730)]
            About,
            /// <summary>
            /// Feedback is the last member and has no trailing comma, so appending an entry needs a
            /// comma added here. Appending at the end leaves every existing value unchanged.
            /// </summary>
            [I18NInformation(35425)]
            Feedback
            #endregion
    }
}
