/*
 * Opens the vacation-mode time-clock events report as a modal dialog when a ShowReport UI event
 * arrives for the matching UI context. ShowReport finds the standalone report option of the
 * vacation type and marks it visible. It then prepares the dialog and publishes a RefreshReport
 * event carrying that option. Only after that does it show the dialog modally, so the report is
 * asked to refresh before the window opens. ReportTemplates supplies the single template of the
 * vacation events history kind.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
	using Belridor.Gulliver.ModelViews;
	using Belridor.Gulliver.UIFramework.WpfCore;
	using Belridor.Gulliver.UIFramework.WpfCore.Events;
	using Belridor.Gulliver.Infrastructure.I18N;

	/// <summary>
	///     ViewModel for the Vacation Mode Time Clock Events report container.
	/// </summary>
	public class VacationModeTimeClockEventsReportViewModel : ReportContainerViewModel
	{
		#region Protected Methods and Operators

		/// <summary>
		///     Subscribes to events.
		/// </summary>
		protected override void ConfigureEventSubscriptions()
		{
			// Base subscriptions stay in place; the filter below ignores ShowReport events meant
			// for other report contexts.
			base.ConfigureEventSubscriptions();

			// Register for a UI event to show this report
			this.SubscribeToUICommunicationEvent<UICommunicationEvent>( this.ShowReport, QuantumResiUICommunicationType.ShowReport, args => args.UIContext == QuantumResiUIContext.VacationModeTimeClockEventsReport );
		}

		#endregion

		#region Private Methods and Operators

		/// <summary>
		///     Shows the Vacation Mode Time Clock Events report
		/// </summary>
		/// <param name="args">UI event args</param>
		private void ShowReport( UIEventArgs args )
		{
			var vacationModeTimeClockEventsReportUIContext = QuantumResiUIContext.VacationModeTimeClockEventsReport;

			ReportOption selectedReportOption = null;
			// If no standalone option has the vacation type, selectedReportOption stays null and
			// is still sent with the refresh event.
			foreach ( var businessOption in ReportOption.GetStandaloneReportOptions() )
			{
				if ( businessOption.ReportType == ReportType.VacationModeTimeClockEvents )
				{
					selectedReportOption = businessOption;
					selectedReportOption.IsReportVisible = true; //Make it visible so the tab is selectable

					break;
				}
			}

			var dialogHandle = this.PrepareDialog( "VacationEventsReportWindow" );

			var refreshParam = new UICommunicationEventArgs( vacationModeTimeClockEventsReportUIContext, QuantumResiUICommunicationType.RefreshReport, selectedReportOption );

			this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>( refreshParam );

			// Show the report dialog.
			this.ShowViewAsModalDialog( dialogHandle, languageManager.GetString( I18NStringKey.VacationModeTimeClockEventsReport ) );
		}

		#endregion

		protected override ReportTemplateModelView[] ReportTemplates
		{
			get
			{
				var reportTemplate = ProjectModelView.GetInstance.GetReportTemplate( Infrastructure.ReportingFramework.ReportFunctionType.VacationModeTimeClockEventsReport );
				return new ReportTemplateModelView[]
				{
					reportTemplate
				};
			}
		}
	}
}
