/*
 * Serves as the outer title block view. It keeps the UI context from its constructor under the
 * resource key UIContext and exposes DataContext through IView so composers can assign the title
 * block view model.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows.Controls;

    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// Interaction logic for AreaTemplatesTitleBlockView.xaml - [ Outer Most ]
    /// </summary>
    public partial class AreaTemplatesTitleBlockView : UserControl, IView, IUIContextAware
    {
        public AreaTemplatesTitleBlockView(UIContext uiContext)
        {
            this.InitializeComponent();

            this.UIContext = uiContext;
        }

        public UIContext UIContext
        {
            // The getter yields null when the resource entry is missing or is not a UIContext.
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

        #region IView Implementation
        object IView.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }
        #endregion
    }
}
