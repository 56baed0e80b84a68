/*
 * Code-behind for the shadow sensor area and device tree. It stores the supplied UI context in the
 * control's resources under the "UIContext" key, so the markup can reach it as a resource.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
	/// <summary>
	/// SensorAssignableObjectTreeView.xaml 의 상호 작용 논리
	/// </summary>
	public partial class SensorAssignableObjectTreeView : UserControl, IView, IUIContextAware
	{
		#region Constructors

		public SensorAssignableObjectTreeView(UIContext uiContext)
		{
			// The context is stored before InitializeComponent, so the "UIContext" resource
			// already exists while the markup loads.
			UIContext = uiContext;
			this.InitializeComponent();
		}

		#endregion

        #region IUIContextAware Members

        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
        #endregion
    }
}
