/*
 * Code-behind for the shadow sensor detail view, whose markup defines the two ContentControl
 * regions filled by SensorProgrammingDetailViewComposer. The UI context is kept as the "UIContext"
 * resource, stored before the markup loads.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Belridor.Gulliver.QuantumResi.Programming
{
	/// <summary>
	/// Interaction logic for SensorProgrammingDetailView.xaml
	/// </summary>
	public partial class SensorProgrammingDetailView : UserControl, IView, IUIContextAware
	{
		public SensorProgrammingDetailView(UIContext uiContext)
		{
			UIContext = uiContext;
			InitializeComponent();
		}
        #region IUIContextAware Members

        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
        #endregion
    }
}
