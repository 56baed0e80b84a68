/*
 * Code-behind for the shadow sensor preset assignment grid. It keeps the given UI context in the
 * control's resources under "UIContext", ahead of InitializeComponent, so the markup can resolve
 * it while it loads.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
	/// <summary>
	/// Interaction logic for SensorPresetAssignmentGridView.xaml
	/// </summary>
	public partial class SensorPresetAssignmentGridView : UserControl, IView, IUIContextAware
	{
		#region Constructor

		public SensorPresetAssignmentGridView(UIContext uiContext)
		{
			UIContext = uiContext;
			InitializeComponent();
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
