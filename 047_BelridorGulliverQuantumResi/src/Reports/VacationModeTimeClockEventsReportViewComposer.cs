/*
 * Builds the composite vacation events report view around its view model and places the supplied
 * report view composer into the view's standalone report region.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
	using Belridor.Gulliver.UIFramework.WpfCore;

	/// <summary>
	///     View Composer for Vacation Mode Time Clock Events — contains a ReportViewComposer.
	/// </summary>
	public class VacationModeTimeClockEventsReportViewComposer : CompositeViewComposer<VacationModeTimeClockEventsReportView>
	{
		#region Construction and Finalization

		/// <summary>
		///     Initializes a new instance of the <see cref="VacationModeTimeClockEventsReportViewComposer" /> class.
		/// </summary>
		/// <param name="vacationModeEventsViewModel">the view model</param>
		/// <param name="reportViewComposer">report view composer to embed</param>
		public VacationModeTimeClockEventsReportViewComposer( VacationModeTimeClockEventsReportViewModel vacationModeEventsViewModel, ReportViewComposer reportViewComposer ) : base( vacationModeEventsViewModel )
		{
			// The embedded report composer renders inside this named region of the composite view.
			this.AddViewComposerToRegion( "VacationModeEventStandaloneReportRegion", reportViewComposer );

			// NOTE
			// Important that the view model name for any ViewComposers within regions of a composite view
			// are unique for each ViewComposer since some view model APIs use the ViewName to perform actions.
			reportViewComposer.ViewName = nameof( VacationModeTimeClockEventsReportView );
			// The composite takes the same view name as its embedded report composer.
			this.ViewName = nameof( VacationModeTimeClockEventsReportView );
		}

		#endregion
	}
}
