/*
 * Code-behind for the currency dialog view. It stores the UI context in the resource named
 * UIContext. When the view unloads, it runs the view model's close command, so the entered code
 * and the validity flag are reset however the popup was dismissed.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ChangeCurrencyCode
{
    /// <summary>
    /// Interaction logic for ChangeCurrencyCodeView.xaml
    /// </summary>
    public partial class ChangeCurrencyCodeView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeCurrencyCodeView"/> class.
        /// </summary>
        /// <param name="uiContext">The UI context.</param>
        public ChangeCurrencyCodeView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent so that markup built during
            // initialization can already find the UIContext resource.
            this.UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Gets the UI context.
        /// </summary>
        public UIContext UIContext
        {
            get=>this.Resources["UIContext"] as UIContext;

            private set => this.Resources["UIContext"] = value;
        }

        /// <summary>
        /// Change Currency Code unloaded event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeCurrencyCode_UnLoaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is ChangeCurrencyCodeViewModel)
            {
                (this.DataContext as ChangeCurrencyCodeViewModel).CloseChangeCurrencyPopupCommand.Execute(null);
            }
        }
    }
}
