/*
 * Code-behind for the template assignment grid, which keeps its UI context in the control's
 * resources under the key UIContext and exposes its DataContext through IView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for TemplateAssignmentGridView.xaml
    /// </summary>
    public partial class TemplateAssignmentGridView : UserControl, IView, IUIContextAware
    {
        public TemplateAssignmentGridView(UIContext uiContext)
        {
            // Stored before InitializeComponent so the resource is present as the markup loads.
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
        /// Explicit IView member that reads and writes the control's DataContext.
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
