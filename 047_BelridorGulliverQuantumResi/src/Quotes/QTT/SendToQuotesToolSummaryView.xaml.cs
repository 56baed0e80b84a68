/*
 * Code-behind for a user control that keeps its UIContext in its own resource dictionary under the
 * key "UIContext" and exposes its WPF DataContext through the IView interface.
 */
namespace Belridor.Gulliver.QuantumResi.Quotes.QTT
{
    using System.Windows.Controls;
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// Interaction logic for SendToQuotesToolSummaryView.xaml
    /// </summary>
    public partial class SendToQuotesToolSummaryView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SendToQuotesToolSummaryView" /> class.
        /// </summary>
        /// <param name="uiContext">UIContext</param>
        public SendToQuotesToolSummaryView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent runs, so the resource already
            // exists while the control's XAML loads.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        #region Public Properties
        /// <summary>
        /// Gets ViewContext
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // Returns null if the resource entry is missing or is not a UIContext.
                return this.Resources["UIContext"] as UIContext;
            }

            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the data context for this view.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return this.DataContext;
            }

            set
            {
                // Forwards to the control's own DataContext, which WPF passes on to child elements
                // that do not set one.
                this.DataContext = value;
            }
        }
        #endregion
    }
}
