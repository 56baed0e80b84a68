/*
 * Code-behind for the engraving view. It checks the engraving text length as the user types, stops
 * double-clicks on engraving icons from going further, and opens the engraving editor popup.
 * Opening the popup gives the view model's data provider to the popup and to its web browser
 * control, and chooses the no-internet message based on the selected device.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using Belridor.Gulliver.CommonWpfControls;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.RealisticControls;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Belridor.Gulliver.CoreInfrastructure.MicroWebControls;

    public partial class EngravingView : UserControl, IView, IUIContextAware
    {
        public EngravingView(UIContext uiContext)
        {
            // This is set before InitializeComponent, so the "UIContext" resource already exists
            // while the markup loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            // Kept in Resources rather than a field so markup can reach it by key; the getter
            // returns null if the entry is not a UIContext.
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

        private void EngravingTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            var rawSource = tb.GetBindingExpression(TextBox.TextProperty);
            // Validation runs only when Text is bound, and it is skipped when the control's
            // DataContext is not an EngravingViewModel.
            if (rawSource != null)
            {
                var viewModel = this.DataContext as EngravingViewModel;
                if (viewModel == null)
                {
                    return;
                }
                EngravingHelper.ValidateEngravingTextLength(tb, ((EngravingViewModel)this.DataContext).SelectedEngravingData, viewModel.SelectedButtonEngravingSlotNumber);
            }
        }

        private void Icon_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Added if user used double click on engraving icon it should not open the popup. it should just select the engraving
            e.Handled = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MFEPopup popup = UtilityFunctions.FindVisualElementInVisualTree<MFEPopup>(sender as Button);
            EngravingViewModel engravingViewModel = (EngravingViewModel)DataContext;
            IMicroWebControlDataProvider engravingInputDataProvider = engravingViewModel.EngravingInputDataProvider;
            popup.DataContext = engravingInputDataProvider;
            popup.WebBrowserUserControl.DataContext = engravingInputDataProvider;

            ControlStationDeviceModelView controlStation = (ControlStationDeviceModelView)(engravingViewModel.SelectedDevice);

            IBelridorI18NReaderInstance reader = BelridorI18NReader.GetReader().GetInstance();

            // Vierti keypads get their own message, and every other control station gets the
            // HomeWorks message.
            if (controlStation.IsViertiKeypad)
            {
                popup.ErrorMessageWhenNoInternet = reader.GetString(I18NStringKey.VIERTI_ENGRAVING_NOT_AVAILABLE_175);
            }
            else
            {
                popup.ErrorMessageWhenNoInternet = reader.GetString(I18NStringKey.HOMEWORKS_ENGRAVING_NOT_AVAILABLE_46);
            }

            popup.Open((UIElement)sender);
        }
    }
}
