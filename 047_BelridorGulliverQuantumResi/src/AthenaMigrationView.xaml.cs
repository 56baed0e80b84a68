/*
 * Code-behind for the migration wizard's main view, whose markup holds a SubSystemComboBox; it
 * takes a UIContext at construction, keeps it in the control's resources, and passes
 * IView.DataContext through to the WPF DataContext.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for AthenaMigrationView.xaml
    /// </summary>
    public partial class AthenaMigrationView : UserControl, IView, IUIContextAware
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AthenaMigrationView"/> class.
        /// Constructor.
        /// </summary>
        public AthenaMigrationView(UIContext uiContext) 
        {
            this.InitializeComponent();
            // Kept in Resources under "UIContext" and not in a field, so the getter returns
            // whatever that entry holds, or null if it is not a UIContext.
            UIContext = uiContext;
        }

        #endregion // Constructor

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
