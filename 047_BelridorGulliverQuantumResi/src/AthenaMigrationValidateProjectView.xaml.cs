/*
 * Code-behind for the validation step's view: it loads its markup, keeps the given UIContext as a
 * resource, and forwards IView.DataContext to the control's DataContext.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for AthenaMigrationValidateProjectView.xaml
    /// </summary>
    public partial class AthenaMigrationValidateProjectView : UserControl, IView, IUIContextAware
    {
        public AthenaMigrationValidateProjectView(UIContext uiContext)
        {
            InitializeComponent();

            // Stored under the key "UIContext" in this control's Resources, where the getter reads
            // it back.
            UIContext = uiContext;
        }

        #region IView

        object IView.DataContext
        {
            get => DataContext;
            set => DataContext = value;
        }

        #endregion // IView

        #region IUIContextAware

        public UIContext UIContext
        {
            get => Resources[nameof(UIContext)] as UIContext;
            private set => Resources[nameof(UIContext)] = value;
        }

        #endregion // IUIContextAware
    }
}
