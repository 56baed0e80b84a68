/*
 * Keeps the given UIContext in this view's resource dictionary under the key "UIContext", where
 * the loaded markup can reach it.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for PegasusFirmwareUpgradeProcessorSelectionView.xaml
    /// </summary>
    public partial class PegasusFirmwareUpgradeProcessorSelectionView : UserControl, IView, IUIContextAware
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="PegasusFirmwareUpgradeProcessorSelectionView" /> class.
        /// </summary>
        /// <param name="uiContext">The ui context.</param>
        public PegasusFirmwareUpgradeProcessorSelectionView(UIContext uiContext)
        {
            // Stored before InitializeComponent, so the resource already exists when the markup
            // loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        ///Gets/Sets UI context
        /// </summary>
        public UIContext UIContext
        {
            // Reads back through "as", so this yields null when the entry is missing or holds
            // another type.
            get { return Resources["UIContext"] as UIContext; }
            // Only the constructor sets this.
            private set { Resources["UIContext"] = value; }
        }
    }
}
