/*
 * Code-behind for the project information host view, which keeps the UI context as a resource
 * named UIContext; it is stored before InitializeComponent so the XAML can resolve it while
 * loading.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    /// <summary>
    /// Interaction logic for ProjectInformationMainView.xaml
    /// </summary>
    public partial class ProjectInformationMainView : UserControl, IView
    {
        public ProjectInformationMainView(UIContext uiContext)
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
