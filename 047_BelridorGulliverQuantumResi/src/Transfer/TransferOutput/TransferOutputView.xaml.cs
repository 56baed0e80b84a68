/*
 * Pop-up control for choosing the transfer logging mode. It stores its UI context in its resources
 * and maps the framework's IView data context onto WPF's DataContext.
 */
using Belridor.Gulliver.QuantumResi.Transfer.TransferOutput;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Transfer.TransferOutput
{
    /// <summary>
    /// Interaction logic for TransferOutputView.xaml
    /// </summary>
    public partial class TransferOutputView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransferOutputView"/> class.
        /// </summary>
        /// <param name="uiContext">The UI context.</param>
        public TransferOutputView(UIContext uiContext)
        {
            // The context is put into the resources before InitializeComponent loads the XAML.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        #region IUIContextAware Members
        /// <summary>
        /// Gets the associated UI context key.
        /// </summary>
        /// <value>The UI context key.</value>
        public UIContext UIContext
        {
            get
            {
                // Returns null when nothing, or a value of another type, is stored under
                // "UIContext".
                return this.Resources["UIContext"] as UIContext;
            }

            private set
            {
                this.Resources["UIContext"] = value;
            }
        }
        #endregion

        #region IView Members
        /// <summary>
        /// Explicit interface member that forwards to FrameworkElement.DataContext, so bindings see
        /// the view model the framework assigns.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }
        #endregion
    }
}
