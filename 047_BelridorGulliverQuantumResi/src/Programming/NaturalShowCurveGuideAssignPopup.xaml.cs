/*
 * Code-behind for the curve-guide assignment popup. The UIContext given to the constructor is kept
 * only in the control's Resources under "UIContext", and the getter reads it back with an as-cast,
 * so it returns null if the entry is missing or has another type.
 */
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for NaturalShowCurveGuideAssignPopup.xaml
    /// </summary>
    public partial class NaturalShowCurveGuideAssignPopup : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NaturalShowCurveGuideAssignPopup"/> class.
        /// </summary>
        /// <param name="uiContext">The UI context.</param>
        public NaturalShowCurveGuideAssignPopup(UIContext uiContext)
        {
            // Stored before InitializeComponent so the resource entry already exists when the
            // markup loads.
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
