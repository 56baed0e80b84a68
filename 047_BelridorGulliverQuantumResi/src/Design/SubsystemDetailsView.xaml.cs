/*
 * Hosts the subsystem details area; its UIContext lives in the control's resources under the
 * UIContext key and is stored before InitializeComponent runs.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
	public partial class  SubsystemDetailsView : UserControl, IView, IUIContextAware
	{
		public SubsystemDetailsView(UIContext uiContext)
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
