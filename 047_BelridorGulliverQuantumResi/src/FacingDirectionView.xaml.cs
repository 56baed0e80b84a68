/*
 * An empty view that only keeps the UI context it is given in its resource dictionary, under the
 * ViewModelBase.UiContext key.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for FacingDirectionView.xaml
    /// </summary>
    public partial class FacingDirectionView : UserControl, IView, IUIContextAware
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FacingDirectionView"/> class.
        /// </summary>
        /// <param name="uiContext">The UI context.</param>
        public FacingDirectionView(UIContext uiContext)
        {
            // Stored before InitializeComponent so the resource exists while the XAML loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Properties.
        /// </summary>
        public UIContext UIContext
        {
            // Returns null if the entry is missing or is not a UIContext.
            get { return Resources[ViewModelBase.UiContext] as UIContext; }

            private set
            {
                Resources[ViewModelBase.UiContext] = value;
            }
        }
    }
}
