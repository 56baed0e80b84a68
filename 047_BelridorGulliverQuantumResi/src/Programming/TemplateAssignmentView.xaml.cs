/*
 * Code-behind for the template assignment layout, which keeps the UI context it is created for in
 * the control's resources under the key UIContext, where markup can look it up.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for TemplateAssignmentView.xaml
    /// </summary>
    public partial class TemplateAssignmentView : UserControl, IView, IUIContextAware
    {
        public TemplateAssignmentView(UIContext uiContext)
        {
            // Set before InitializeComponent so the resource already exists when the markup loads.
            this.UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        #region IView Members

        /// <summary>
        /// Explicit IView member that forwards to the control's own DataContext.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }

        #endregion       
    }
}
