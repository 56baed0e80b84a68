/*
 * Input area of the transfer window, following the same view pattern as the other transfer views:
 * the UI context is kept in the control's resources, and the framework's IView data context maps
 * to WPF's DataContext.
 */
using Belridor.Gulliver.QuantumResi.Transfer.TransferInput;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Transfer.TransferInput
{
    /// <summary>
    /// Interaction logic for TransferInputView.xaml
    /// </summary>
    public partial class TransferInputView : UserControl, IView, IUIContextAware
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TransferInputView" /> class.
        /// </summary>
        /// <param name="uiContext">The UI context.</param>
        public TransferInputView(UIContext uiContext)
        {
            // Assigned before InitializeComponent so it is already in the resources when the XAML
            // is loaded.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        #endregion
        #region IUIContextAware Members
        /// <summary>
        /// Gets the associated UI context key.
        /// </summary>
        /// <value>The UI context key.</value>
        public UIContext UIContext
        {
            get
            {
                // Returns null when no UIContext is stored under the key.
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
        /// Setting the data context through IView sets the WPF property, so the XAML bindings pick
        /// up the view model.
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
