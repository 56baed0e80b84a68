/*
 * Code-behind for the parameters view. It stores the UI context passed to its constructor in the
 * view's resource dictionary under the key UIContext, where resource lookups in the view's element
 * tree can find it, and reads it back from there.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for View.xaml
    /// </summary>
    public partial class ShadeDriveLayoutParametersView : System.Windows.Controls.UserControl, Belridor.Gulliver.UIFramework.WpfCore.IView
        , Belridor.Gulliver.UIFramework.WpfCore.IUIContextAware
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ShadeDriveLayoutParametersView"/> class.
        /// </summary>
        /// <param name="uiContext">The UI context.</param>
        public ShadeDriveLayoutParametersView(Belridor.Gulliver.UIFramework.WpfCore.UIContext uiContext)
        {
            this.InitializeComponent();
            this.UIContext = uiContext;
        }
        #endregion

        #region UIContextAware

        /// <summary>
        /// Gets the UI context.
        /// </summary>
        /// <value>
        /// The UI context.
        /// </value>
        public Belridor.Gulliver.UIFramework.WpfCore.UIContext UIContext
        {
            get
            {
                // Returns null if the resource is missing or holds another type, because of the as
                // cast.
                return this.Resources["UIContext"] as Belridor.Gulliver.UIFramework.WpfCore.UIContext;
            }

            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        #endregion
    }
}
