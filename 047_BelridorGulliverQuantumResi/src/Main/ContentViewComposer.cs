/*
 * Composes the main content area: the constructor registers a fixed set of pop-up dialogs under
 * string keys, and LoadContent fills the region named ContentRegion with the list-style content
 * composer. A registration names either a single composer type or a view-model type paired with a
 * view type. Derived composers run this constructor first, so these dialogs are available to them
 * too, and they may override LoadContent to pick a different layout.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.QuantumResi.FirmwareUpgrade;
using Belridor.Gulliver.QuantumResi.FloorPlan;
using Belridor.Gulliver.QuantumResi.ProjectSetting;
using Belridor.Gulliver.QuantumResi.Quotes;
using Belridor.Gulliver.QuantumResi.Quotes.QTT;
using Belridor.Gulliver.QuantumResi.ExportToMyProject;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public class ContentViewComposer : CompositeViewComposer<ContentView>
    {
        #region Constructors and Destructors

        public ContentViewComposer(ContentViewModel contentViewModel)
            : base(contentViewModel)
        {
            // Registration happens in the constructor, so every dialog is known before LoadContent
            // creates any content.
            RegisterViewAsPopUp<FixtureScheduleViewComposer>("FixtureSchedule");
            RegisterViewAsPopUp<ReportCenterViewComposer>("ReportCenterWindow");
            RegisterViewAsPopUp<LoadBoostPercentageViewComposer>("LoadBoostPercentageWindow");
            RegisterViewAsPopUp<ColorSwatchesViewModel, ColorSwatchesView>("SavedColorSwatchTemplatesWindow");
            RegisterViewAsPopUp<FirmwareUpgradeViewComposer>("FirmwareUpgradeMainViewKey");
            RegisterViewAsPopUp<ProcessorFirmwareUpgradeWizardViewComposer>("ProcessorsOSUpgradeKey");
            RegisterViewAsPopUp<ProjectInformationMainViewComposer>("ProjectInformationMainView");
            RegisterViewAsPopUp<CertificateGuideViewModel, CertificateGuideView>("CertificateGuideWindow");
            RegisterViewAsPopUp<ProcessorNotRespondingViewModel, ProcessorNotRespondingView>("ProcessorNotRespondingView");
            RegisterViewAsPopUp<QuoteViewComposer>("QuoteView");
            RegisterViewAsPopUp<CPQQuoteViewComposer>("CPQQuoteView");
            RegisterViewAsPopUp<ExportToMyProjectViewModel, ExportToMyProjectView>("ExportToMyProjectView");
            RegisterViewAsPopUp<ProcessorMountingGuideViewModel, ProcessorMountingGuideView>("ProcessorMountingGuideDialog");
            RegisterViewAsPopUp<VerifyTuningSettingsViewModel, VerifyTuningSettingsView>("VerifyTuningSettingsView");
            RegisterViewAsPopUp<HomeOwnerEditReportViewComposer>("StandaloneReportWindow");
            RegisterViewAsPopUp<CanvasWarningViewModel, PalleteWarningView>("PalleteWarningView");
            RegisterViewAsPopUp<SendToQuotesToolSummaryViewModel, SendToQuotesToolSummaryView>("SendToQuotesToolSummaryView");
        }

        #endregion

        /// <summary>
        /// Always places ClassicContentViewComposer under the key ClassicContentView; the
        /// floor-plan variants override this to choose between the canvas and list layouts.
        /// </summary>
        internal virtual void LoadContent()
        {
            CreateViewComposer<ClassicContentViewComposer>("ContentRegion", "ClassicContentView");
        }
    }
}
