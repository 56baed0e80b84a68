/*
 * Hosts the upgrade progress list. It stores the UI context in its resources before the markup
 * loads and exposes its data context through IView.
 */
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.FirmwareUpgrade
{
	/// <summary>
	/// Interaction logic for FirmwareUpgradeProgressView.xaml
	/// </summary>
	public partial class FirmwareUpgradeProgressView : UserControl, IView, IUIContextAware
	{
		public FirmwareUpgradeProgressView(UIContext uiContext)
		{
			// Stored before InitializeComponent, so the UIContext resource already exists while
			// the markup loads.
			UIContext = uiContext;
			InitializeComponent();
		}

		public UIContext UIContext
		{
			// The as-cast yields null if the resource holds something other than a UIContext.
			get { return Resources["UIContext"] as UIContext; }
			private set { Resources["UIContext"] = value; }
		}

		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic",
Justification = "This is needed to comply with interface.")]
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
	}
}
