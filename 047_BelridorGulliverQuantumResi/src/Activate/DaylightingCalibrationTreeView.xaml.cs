/*
 * Hosts the daylighting calibration tree as a WPF user control and implements IView. Its UIContext
 * lives in the control's resource dictionary, and the IView DataContext passes straight through to
 * the control's DataContext.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Activate
{
	/// <summary>
	/// Interaction logic for DaylightingCalibrationTreeView.xaml
	/// </summary>
	public partial class DaylightingCalibrationTreeView : UserControl, IView
	{
		public DaylightingCalibrationTreeView(UIContext uiContext)
		{
			UIContext = uiContext;

			InitializeComponent();
		}

		#region IView Members

		object IView.DataContext
		{
			get
			{
				return DataContext;
			}
			set
			{
				DataContext = value;
			}
		}

		#endregion IView Members

		#region IUIContextAware Members

		/// <summary>
		/// Reads the "UIContext" resource entry and yields null if it is missing or not a
		/// UIContext.
		/// </summary>
		public UIContext UIContext
		{
			get
			{
				return Resources["UIContext"] as UIContext;
			}
			private set
			{
				Resources["UIContext"] = value;
			}
		}

		#endregion IUIContextAware Members
	}
}
