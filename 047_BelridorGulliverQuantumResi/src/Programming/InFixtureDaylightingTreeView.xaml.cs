/*
 * Code-behind for the in-fixture daylighting tree view. It stores the UI context it is built with
 * in the control's resource dictionary under the "UIContext" key, then loads the markup, whose
 * tree binds to AreasCollectionView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    ///     Interaction logic for InFixtureDaylightingTreeView.xaml
    /// </summary>
    public partial class InFixtureDaylightingTreeView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InFixtureDaylightingTreeView"/> class.
        /// </summary>
        /// <param name="uiContext"></param>
        public InFixtureDaylightingTreeView ( UIContext uiContext )
        {
            // Set before InitializeComponent so the resource entry already exists while the markup
            // loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the UI context.
        /// </summary>
        /// <value>
        /// The UI context.
        /// </value>
        public UIContext UIContext
        {
            // The as-cast returns null if the entry is missing or holds another type.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
    }
}
