/*
 * Code-behind for the tuning-settings verification screen. It keeps its UIContext in the control's
 * resources under the key "UIContext", passes the loaded tree view to a shared expand/collapse
 * helper, and exposes DataContext through IView.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi
{
	/// <summary>
	/// Interaction logic for VerifyTuningSettingsView.xaml
	/// </summary>
	public partial class VerifyTuningSettingsView : UserControl, IView, IUIContextAware
	{
        public VerifyTuningSettingsView(UIContext uiContext)
		{
            // The resource entry is written before InitializeComponent, so it already exists while
            // the XAML loads.
            this.UIContext = uiContext;
			InitializeComponent();
		}

        public VerifyTuningSettingsView()
        {
            // The parameterless form falls back to the VerifyTuningSettings context.
            this.UIContext = UIContext.VerifyTuningSettings;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            // Returns null if the resource under "UIContext" is missing or is not a UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        private void AreaZoneTree_Loaded(object sender, RoutedEventArgs e)
        {
            StretchingTreeView treeView = sender as StretchingTreeView;
            // Does nothing unless the sender is a StretchingTreeView. The tree is passed to the
            // helper with true.
            if (treeView != null)
            {
                UtilityFunctions.ExpandCollapseTreeNodes(treeView, true);
            }
        }

        #region IView Members

        object IView.DataContext
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }

        #endregion
    }
}
