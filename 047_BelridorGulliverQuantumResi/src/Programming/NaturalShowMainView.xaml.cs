/*
 * Code-behind for the main area of the natural show page, whose XAML holds only an empty grid; it
 * keeps the UI context it is constructed with in its own resources under the key UIContext, where
 * the property getter reads it back.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// This class represents the Main view of the natural show page.
    /// </summary>
    public sealed partial class NaturalShowMainView : UserControl, IView, IUIContextAware
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NaturalShowMainView"/> class.
        /// </summary>
        /// <param name="uiContext">The UI context.</param>
        public NaturalShowMainView(UIContext uiContext)
        {
            // Set before InitializeComponent so the resource exists while the XAML loads.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the UI context.
        /// </summary>
        /// <value>The UI context.</value>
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
        #endregion
    }
}
