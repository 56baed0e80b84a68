/*
 * Code-behind for ReplacedAddressNewBallastView. It stores the given UIContext in its resources
 * under the key UIContext, writing it before InitializeComponent so the entry already exists while
 * the markup loads.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions
{
    public partial class ReplacedAddressNewBallastView : UserControl, Belridor.Gulliver.UIFramework.WpfCore.IView, Belridor.Gulliver.UIFramework.WpfCore.IUIContextAware
    {
        #region Constructors

        public ReplacedAddressNewBallastView(Belridor.Gulliver.UIFramework.WpfCore.UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        #endregion Constructors

        #region Public Properties

        public Belridor.Gulliver.UIFramework.WpfCore.UIContext UIContext
        {
            // Returns null if the entry is missing or is not a UIContext.
            get { return Resources["UIContext"] as Belridor.Gulliver.UIFramework.WpfCore.UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        #endregion Public Properties
    }
}
