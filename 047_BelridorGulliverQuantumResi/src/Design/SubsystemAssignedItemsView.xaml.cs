/*
 * Hosts the assigned-items list and keeps its UIContext in the control's resources, stored before
 * InitializeComponent so it is there when the markup loads.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
	public partial class SubsystemAssignedItemsView : UserControl, IView, IUIContextAware
	{
		public SubsystemAssignedItemsView(UIContext uiContext)
		{
			this.UIContext = uiContext;
			this.InitializeComponent();
		}

		public UIContext UIContext
		{
			get
			{
				return this.Resources["UIContext"] as UIContext;
			}
			private set
			{
				this.Resources["UIContext"] = value;
			}
		}
	}
}
