/*
 * Code-behind for ReplacedUnaddressBallastView. It writes the supplied UIContext into its
 * resources under the key UIContext before InitializeComponent, so the entry is present while the
 * markup loads, and reads it back through the UIContext property.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions
{
    public partial class ReplacedUnaddressBallastView : UserControl, Belridor.Gulliver.UIFramework.WpfCore.IView, Belridor.Gulliver.UIFramework.WpfCore.IUIContextAware
    {
        #region Constructors

        public ReplacedUnaddressBallastView(Belridor.Gulliver.UIFramework.WpfCore.UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        #endregion Constructors

        #region Public Properties

        public Belridor.Gulliver.UIFramework.WpfCore.UIContext UIContext
        {
            // Null when the entry is absent or is not a UIContext.
            get { return Resources["UIContext"] as Belridor.Gulliver.UIFramework.WpfCore.UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        #endregion Public Properties
    }
}
