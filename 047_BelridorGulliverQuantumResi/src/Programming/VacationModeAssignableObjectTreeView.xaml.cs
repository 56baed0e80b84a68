/*
 * Code-behind for the tree of lights and areas that can be assigned to vacation mode. It only
 * stores the given UI context in the control's resources under "UIContext", before
 * InitializeComponent loads the markup.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for VacationModeAssignableObjectTreeView.xaml
    /// </summary>
    public partial class VacationModeAssignableObjectTreeView : UserControl, IView
    {
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public VacationModeAssignableObjectTreeView(UIContext uiContext)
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
