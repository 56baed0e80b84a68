/*
 * Provides the paste-special popup view and its composer. The view keeps its UI context in its own
 * resource dictionary under the key "UIContext", so markup can reach it as a resource. The
 * composer pairs the view with a PasteSpecialDeviceLocationViewModel and gets the view instance
 * from the service locator.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// PasteSpecialDeviceLocationView
    /// </summary>
    public partial class PasteSpecialDeviceLocationView : UserControl, IView, IUIContextAware
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PasteSpecialDeviceLocationView"/> class.
        /// </summary>
        /// <param name="uiContext"></param>
        public PasteSpecialDeviceLocationView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent, so the resource entry already
            // exists while the markup loads.
            this.UIContext = uiContext;
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the UI context.
        /// </summary>
        /// <value>The UI context.</value>
        public UIContext UIContext
        {
            // The `as` cast gives null when the entry is missing or holds another type.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
        #endregion
    }

    #region Helpers
    public class PasteSpecialDeviceLocationViewComposer : ViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PasteSpecialDeviceLocationViewComposer"/> class.
        /// </summary>
        /// <param name="pasteSpecialDeviceLocationViewModel">The PasteSpecialDeviceLocationViewModel.</param>
        public PasteSpecialDeviceLocationViewComposer(PasteSpecialDeviceLocationViewModel pasteSpecialDeviceLocationViewModel)
            : base(pasteSpecialDeviceLocationViewModel)
        {   // Empty body
        }

        /// <summary>
        /// Creates the view.
        /// </summary>
        /// <returns></returns>
        protected override IView CreateView()
        {
            // The view is obtained from the service locator rather than constructed here.
            return this.ServiceLocator.GetView(typeof(PasteSpecialDeviceLocationView));
        }
    }
    #endregion
}
