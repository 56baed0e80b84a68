/*
 * Hosts the vacation-mode time-clock events report as a WPF user control that a view composer
 * drives through IView. The supplied UIContext lives in the control's own resource dictionary
 * under the "UIContext" key, and the IView data context is forwarded to the control's DataContext.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
	using System.Windows;
	using System.Windows.Controls;

	using Belridor.Gulliver.UIFramework.WpfCore;

	/// <summary>
	///     Interaction logic for VacationModeTimeClockEventsReportView.xaml
	/// </summary>
	public partial class VacationModeTimeClockEventsReportView : UserControl, IView, IUIContextAware
	{
		#region Construction and Finalization

		/// <summary>
		///     Initializes a new instance of the <see cref="VacationModeTimeClockEventsReportView" /> class.
		/// </summary>
		/// <param name="uiContext">context to associate with this view</param>
		public VacationModeTimeClockEventsReportView( UIContext uiContext )
		{
			// Stored before InitializeComponent so the resource entry already exists while the
			// markup loads.
			this.UIContext = uiContext;

			this.InitializeComponent();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Returns null if the entry is missing or holds another type, because of the as cast.
		/// </summary>
		public UIContext UIContext
		{
			get => this.Resources[ "UIContext" ] as UIContext;
			private set => this.Resources[ "UIContext" ] = value;
		}

		#endregion

		#region IView Members

		#region DataContext

		object IView.DataContext
		{
			get { return this.DataContext; }
			set { this.DataContext = value; }
		}

		#endregion

		#endregion
	}
}
