/*
 * WPF control for the project options step, keeping its UIContext as a resource and exposing
 * DataContext via IView.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard
{
    /// <summary>
    /// Interaction logic for ProjectOptionsView.xaml
    /// </summary>
    public partial class ProjectOptionsView : UserControl, IView, IUIContextAware
    {
        public ProjectOptionsView(UIContext uiContext)
        {
            // Stored before InitializeComponent, so the resource already exists when the markup
            // loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        object IView.DataContext { get => base.DataContext; set => base.DataContext = value; }

        public UIContext UIContext
        {
            // Null if the resource is missing or is not a UIContext.
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }

    }
}
