/*
 * Supplies the one-line report's parameter view. The composer gets the view from the service
 * locator. The view keeps its UIContext in its resources and refreshes a text box from its binding
 * when the box loses focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class OneLineReportParametersViewComposer : ViewComposer
    {
        public OneLineReportParametersViewComposer(OneLineReportParametersViewModel oneLineReportParametersViewModel)
            : base(oneLineReportParametersViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(OneLineReportParametersView));
        }
    }

    public partial class OneLineReportParametersView : UserControl, IView, IUIContextAware
    {
        public OneLineReportParametersView(UIContext uiContext)
        {
            // UIContext is stored before InitializeComponent so that the "UIContext" resource
            // exists while the components initialize.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            // The context lives in Resources under the key "UIContext", not in a field; the getter
            // returns null if the key is missing or holds another type.
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            BindingExpression b = BindingOperations.GetBindingExpression((DependencyObject)sender, TextBox.TextProperty);
            // UpdateTarget reads the bound source value back into the text box, so after editing
            // the box shows what the source holds.
            b.UpdateTarget();
        }

        // Provide an explicit mapping to resolve the ambiguous DataContext inherited member reference. 
        object IView.DataContext
        {
            // The explicit IView member forwards to the control's own DataContext in both
            // directions.
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
