/*
 * Code-behind for the programming preferences view, which keeps the UI context passed in as a
 * resource named UIContext; it is stored before InitializeComponent so the XAML can find it while
 * loading.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    /// <summary>
    /// Interaction logic for ProgrammingPreferencesView.xaml
    /// </summary>
    public partial class ProgrammingPreferencesView : UserControl, IView
    {
        public ProgrammingPreferencesView(UIContext uiContext)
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
