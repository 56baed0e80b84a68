using Belridor.Gulliver.UIFramework.WpfCore;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for VacationModePresetAssignmentGridView.xaml
    /// </summary>
    public partial class VacationModePresetAssignmentGridView : UserControl, IView
    {
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public VacationModePresetAssignmentGridView(UIContext uiContext)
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
