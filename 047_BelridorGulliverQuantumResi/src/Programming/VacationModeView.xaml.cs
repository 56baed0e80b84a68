/*
 * Code-behind for the outer vacation mode screen. It stores the UI context in the control's
 * resources under "UIContext" before InitializeComponent loads the markup.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for VacationModeView.xaml
    /// </summary>
    public partial class VacationModeView : UserControl, IView
    {
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public VacationModeView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
    }
}
