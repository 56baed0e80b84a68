/*
 * Code-behind for a canvas-selection control that keeps its UI context in the control's resources
 * and, while the onboarding popup shows, lets Enter close it through the view model and keeps
 * keyboard focus on it.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for FloorCanvasSelectionView.xaml
    /// </summary>
    public partial class FloorCanvasSelectionView : UserControl, IView, IUIContextAware
    {
        public UIContext UIContext
        {
            get
            {
                // Yields null when the resource is missing or is not a UIContext.
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }
        public FloorCanvasSelectionView(UIContext uiContext)
        {            
            // Set before InitializeComponent so markup loaded there can already resolve the
            // "UIContext" resource.
            this.UIContext = uiContext;
            InitializeComponent();
        }

        private void OnBoardingPopUp_KeyDown(object sender, KeyEventArgs e)
        {

            // With any other DataContext, Enter is left unhandled.
            if (onBoardingPopupControl.IsVisible && e.Key == Key.Enter && this.DataContext is FloorCanvasSelectionViewModel)
            {
                (this.DataContext as FloorCanvasSelectionViewModel).CloseOnBoardingPopViewCommand.Execute(null);
                // Marking Enter handled keeps it from reaching later handlers on the route.
                e.Handled = true;
            }
        }
        private void onBoardingPopupControl_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (onBoardingPopupControl.IsVisible)
            {
                onBoardingPopupControl.Focus();
            }
            else
            {
                // When the popup hides, focus returns to the view rather than staying on a hidden
                // element.
                this.Focus();
            }
        }
    }
}
