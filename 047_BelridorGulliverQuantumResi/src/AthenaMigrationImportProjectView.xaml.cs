/*
 * Code-behind for the import step's view: it takes a UIContext at construction, keeps it in the
 * control's resources, and lets callers set the WPF DataContext through the IView interface.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for AthenaMigrationImportProjectView.xaml
    /// </summary>
    public partial class AthenaMigrationImportProjectView : UserControl, IView, IUIContextAware
    {
        public AthenaMigrationImportProjectView(UIContext uiContext)
        {
            InitializeComponent();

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
            // Reads the entry back under the key "UIContext"; `as` gives null if that entry is
            // missing or of another type.
            get => Resources[nameof(UIContext)] as UIContext;
            private set => Resources[nameof(UIContext)] = value;
        }

        #endregion // IUIContextAware
    }
}
