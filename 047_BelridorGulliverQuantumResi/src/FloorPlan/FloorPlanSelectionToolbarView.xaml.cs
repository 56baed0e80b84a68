/*
 * Code-behind for the toolbar view: the constructor loads the XAML and then stores the shared
 * context under the "UIContext" resource key, where XAML can look it up. A key handler hides the
 * scaling pop-up on Enter.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Input;
using UIView = Belridor.Gulliver.UIFramework.WpfCore.IView;
using Keys = System.Windows.Input.Key;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public partial class FloorPlanSelectionToolbarView : UserControl, UIView
    {
        public FloorPlanSelectionToolbarView(UIContext uiContext) : base()
        {
            this.InitializeComponent();
            // Assigned after InitializeComponent, so the entry goes into the resource dictionary
            // the XAML has already loaded.
            UIContext = uiContext;
        }

        public UIContext UIContext
        {
            // Yields null if the entry is missing or is not a UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        private void ScaleFloorPlanOnBoardingPopUp_KeyUp(object sender, KeyEventArgs e)
        {
            ContentControl contentControl = sender as ContentControl;
            // Senders that are not ContentControls are ignored.
            if (contentControl is not null)
            {
                if (e.Key == Keys.Enter)
                {
                    // Collapsed also frees the pop-up's layout space; other keys leave it visible.
                    contentControl.Visibility = Visibility.Collapsed;
                }
            }
        }
    }
}
