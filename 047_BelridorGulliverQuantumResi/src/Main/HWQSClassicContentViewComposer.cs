/*
 * Builds the list-style content for one product variant: the standard tabs are registered first,
 * then four pop-up dialogs that this subclass adds on top of those from
 * ClassicContentViewComposer.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.QuantumResi.Transfer;
namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// Overriden ClassicContentViewComposer for HomeworksQS
    /// </summary>
    public class HWQSClassicContentViewComposer : Main.ClassicContentViewComposer
    {
        public HWQSClassicContentViewComposer(ClassicContentViewModel contentViewModel) : base(contentViewModel)
        {
            // The base constructor has already run by this point, so the base composer's
            // registrations come before these.
            RegisterStandardTabs();
            RegisterViewAsPopUp<VacationModeTimeClockEventsReportViewComposer>("VacationEventsReportWindow");
            RegisterViewAsPopUp<EngravingManagerMailDetailsViewModel, EngravingManagerMailDetailsView>("EngravingManagerEmailView");
            RegisterViewAsPopUp<SensorDataLoggingViewComposer>("SensorDataLoggingView");
            RegisterViewAsPopUp<ApplyPostActivationSettingsViewModel, ApplyPostActivationSettingsView>("ApplyPostActivationSettingsView");
        }
    }
}
