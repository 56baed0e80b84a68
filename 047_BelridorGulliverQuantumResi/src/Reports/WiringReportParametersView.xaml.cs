/*
 * Hosts the wiring report parameter controls as a WPF user control. It keeps the supplied
 * UIContext in its resource dictionary under "UIContext" and forwards the IView data context to
 * its own DataContext.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
	using System.Windows;
	using System.Windows.Controls;

	using Belridor.Gulliver.UIFramework.WpfCore;

	/// <summary>
	///     Interaction logic for WiringReportParametersView.xaml
	/// </summary>
	public partial class WiringReportParametersView : UserControl, IView, IUIContextAware
	{
		#region Construction and Finalization

		/// <summary>
		///     Initializes a new instance of the <see cref="WiringReportParametersView" /> class.
		/// </summary>
		/// <param name="uiContext">context to associate with this view</param>
		public WiringReportParametersView( UIContext uiContext )
		{
			// Set before InitializeComponent so the resource entry exists while the markup loads.
			this.UIContext = uiContext;

			this.InitializeComponent();
		}

		#endregion

		#region Properties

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
