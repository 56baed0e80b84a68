/*
 * Shared constants for the UI library: theme names, a resource path format, dialog opacities,
 * string keys naming dialogs, windows, wizards and regions, a default DPI, and page sizes in
 * device-independent units.
 */
using System.Windows;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// Constants used in the Belridor.Gulliver.UIFramework library.
    /// This class will contain all the constants that are being
    /// used while interacting with the application/other applications.
    /// </summary>
    public class Constants
    {
        public const short DOUBLE_CLICK = 2;
        public const string DefaultThemeName = "Default";
        public const string DarkBlackThemeName = "DarkBlack";
        /// <summary>
        /// This is a format string: string.Format(ResourcePathTemplate, "Icons") gives
        /// "Resources/Icons".
        /// </summary>
        public const string ResourcePathTemplate = "Resources/{0}";
        /// <summary>
        /// Opacities use WPF's 0 to 1 range, with DialogOpacityMaximum at the fully opaque end.
        /// </summary>
        public const double ModalDialogGrayoutOpacity = 0.5;
        public const double ModalDialogLightGrayOpacity = 0.75;
        public const double DialogOpacityMaximum = 1;
        /// <summary>
        /// Keys act through their string values, not their field names, and the two do not always
        /// match. This value keeps the Key suffix while SubmitNewFeedbackDialogKey's value drops
        /// it, so changing a value changes the key that every user of the constant gets.
        /// </summary>
        public const string RequestAccessDialogKey = "RequestAccessDialogKey";
        public const string SubmitNewFeedbackDialogKey = "SubmitNewFeedbackDialog";
        public const string UserLoginForFeedbackDialogKey = "UserLoginForFeedbackDialog";
        public const string SuggestionBoxDialogKey = "SuggestionBoxDialog";
        public const string AboutDialogKey = "AboutDialog";
        public const string SaveWithNotesDialogKey = "SaveWithNotesDialog";
        public const string SupportDialogKey = "SupportDialog";
        public const string SupportFileDialogKey = "SupportFileDialog";
        public const string OnPremPackageDialogKey = "OnPremPackageDialog";
        public const string XCBulkOperationDialogKey = "XCBulkOperationDialog";
        public const string ReportCenterWindowKey = "ReportCenterWindow";
        public const string StandaloneReportWindowKey = "StandaloneReportWindow";
        public const string VacationEventsReportWindowKey = "VacationEventsReportWindow";
        public const string WelcomeScreenWindowKey = "WelcomeScreenWindow";
        public const string ProjectWizardKey = "ProjectWizard";
        public const string ChannelViewKey = "ChannelView";
        public const string AsBuiltWizardKey = "AsBuiltWizardView";
        public const string AthenaMigrationWizardKey = "AthenaMigrationWizardView";
        public const string LoadQFileRegionKey = "LoadQFileRegion";
        public const string EngravingManagerWizardKey = "EngravingManagerWizard";
        public const string HelpMeChooseWindowKey = "HelpMeChooseWindow";
        public const string LoadBoostPercentageWindow = "LoadBoostPercentageWindow";
        public const string IntegrationProtocolPDFKey = "IntegrationProtocolPDFKey";
        public const string RemoteLimitsDialogView = "RemoteLimitsDialogView";
        public const string RemoteIHADialogView = "RemoteIHADialogView";
        public const string FlexibleBacnetConversionView = "FlexibleBacnetConversionView";
        public const string ShortcutDialogKey = "ShortcutDialog";
        /// <summary>
        /// WPF's 96 units per inch; the page sizes below follow it, for example 816 / 96 = 8.5 and
        /// 1056 / 96 = 11 inches.
        /// </summary>
        public const double DefaultDPI = 96;
        public const string PrivacyNoticeDialogKey = "PrivacyNoticeDialog";
        public const string SavedColorSwatchTemplatesWindow = "SavedColorSwatchTemplatesWindow";
        public const string CertificateGuideWindow = "CertificateGuideWindow";
        /// <summary>Processor press report - Constants</summary>
        public const string ProcessorMountingGuideDialogKey = "ProcessorMountingGuideDialog";

        /// <summary>
        /// Page Sizes Forms
        /// </summary>
        public static readonly Size LANDSCAPE_PAGE_SIZE = new Size(1056, 816);
        /// <summary>
        /// Same dimensions as AnsiD_PAGE_SIZE with width and height swapped, making it landscape:
        /// 3264 / 96 = 34 by 2112 / 96 = 22 inches.
        /// </summary>
        public static readonly Size D_PAGE_SIZE = new Size(3264, 2112);
        /// <summary>
        /// Identical to Letter_PAGE_SIZE, 8.5 by 11 inches at 96 units per inch.
        /// </summary>
        public static readonly Size PORTRAIT_PAGE_SIZE = new Size(816, 1056);
        /// <summary>
        /// From here down, every Size has a width smaller than its height, so all of them are
        /// portrait.
        /// </summary>
        public static readonly Size AnsiE_PAGE_SIZE = new Size(3264, 4224);
        public static readonly Size AnsiD_PAGE_SIZE = new Size(2112, 3264);
        public static readonly Size ArchE_PAGE_SIZE = new Size(3456, 4608);
        public static readonly Size ArchD_PAGE_SIZE = new Size(2304, 3456);
        public static readonly Size A0_PAGE_SIZE = new Size(3178.56, 4493.76);
        public static readonly Size A1_PAGE_SIZE = new Size(2245.44, 3178.56);
        /// <summary>
        /// Metric sizes are not whole numbers at 96 per inch: 793.92 / 96 = 8.27 inches, about 210
        /// mm.
        /// </summary>
        public static readonly Size A4_PAGE_SIZE = new Size(793.92, 1122.24);
        public static readonly Size Letter_PAGE_SIZE = new Size(816, 1056);
    }
}
