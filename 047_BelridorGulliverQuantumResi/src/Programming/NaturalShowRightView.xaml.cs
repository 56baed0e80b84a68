/*
 * Code-behind for the natural show's right-hand pane, which the main composer places in the
 * curve-guide region. The UIContext from the constructor is stored in Resources under "UIContext"
 * before InitializeComponent, and the getter reads it back with an as-cast, so it returns null if
 * the entry is missing.
 */
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for NaturalShowRightView.xaml
    /// </summary>
    public sealed partial class NaturalShowRightView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NaturalShowRightView"/> class.
        /// </summary>
        /// <param name="uiContext">The UI context.</param>
        public NaturalShowRightView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <inheritdoc />
        public UIContext UIContext
        {
            get
            {
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }
    }
}
