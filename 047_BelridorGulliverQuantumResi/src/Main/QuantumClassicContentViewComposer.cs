/*
 * Fills the Quantum classic work area with all standard tabs, plus two pop-ups registered under
 * string keys.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class QuantumClassicContentViewComposer : ClassicContentViewComposer
	{
		/// <summary>
		/// Eager unloading is on only when the configuration is in large-system mode, and it is
		/// read each time the property is evaluated.
		/// </summary>
		protected override bool IsEagerUnload => GulliverConfiguration.Instance.LargeSystemMode;
		public QuantumClassicContentViewComposer(ClassicContentViewModel contentViewModel) : base(contentViewModel)
		{
			RegisterStandardTabs();
			// The pop-up key is a plain string, separate from the composer type, so it must match
			// the key used when the window is opened.
			RegisterViewAsPopUp<VacationModeTimeClockEventsReportViewComposer>("VacationEventsReportWindow");
			RegisterViewAsPopUp<EngravingManagerMailDetailsViewModel, EngravingManagerMailDetailsView>("EngravingManagerEmailView");
		}
	}
}
