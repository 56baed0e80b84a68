/*
 * Code-behind for the activation details view. Pressing Enter in a device TextBox runs the view
 * model's EscapeKeyPressCommand with that row's LinkNodeModelView. The device grid sits inside a
 * DataTemplate, so it is found by name once its ContentControl loads. The checkbox click then
 * refreshes that grid's items. The composer pairs the view with its view model.
 */
using Belridor.Gulliver.CommonWpfControls;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Interaction logic for ActivateDevicesDetailsView.xaml
    /// </summary>
    [BelridorLogging]
    public partial class ActivateDevicesDetailsView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// The template-generated grid gets no generated field; it is assigned in
        /// ContentControl_Loaded and is null until then.
        /// </summary>
        private ExtendedDataGrid defineDevicesGrid;

        public ActivateDevicesDetailsView(UIContext uiContext)
        {
            // Stored in Resources before InitializeComponent, so the context is already present
            // when the markup loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }

        object IView.DataContext { get => DataContext; set => DataContext = value; }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Reacts only to Enter and does not mark the event handled, so other keys and normal
            // TextBox input continue.
            if (e.Key == Key.Enter)
            {
                var txtBox = (TextBox)sender;
                (DataContext as ActivateDevicesDetailsViewModel).EscapeKeyPressCommand.Execute(((FrameworkElement)txtBox).DataContext as LinkNodeModelView);
            }
        }
        private void ContentControl_Loaded(object sender, RoutedEventArgs e) =>
            defineDevicesGrid = UtilityFunctions.FindChild<ExtendedDataGrid>(this, "defineDevicesGrid");

        /// <summary>
        /// Items.Refresh makes the grid re-run its view, so the unactivated-only filter set by the
        /// checkbox takes effect.
        /// </summary>
        private void ShowOnlyUnactivatedDevicesCheckBox_Click(object sender, RoutedEventArgs e) => defineDevicesGrid.Items.Refresh();
    }

    public class ActivateDevicesDetailsViewComposer : CompositeViewComposer<ActivateDevicesDetailsView>
    {
        public ActivateDevicesDetailsViewComposer(ActivateDevicesDetailsViewModel activateDevicesDetailsViewModel) :
            base(activateDevicesDetailsViewModel)
        {
        }
    }
}
