/*
 * Hosts the circuit selector panel preferences UI. It stores its UI context in the control's
 * resource dictionary under the key UIContext, where the XAML can reach it, and exposes
 * DataContext through IView so the framework can attach the view model.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    /// <summary>
    /// Interaction logic for CircuitSelectorPanelPreferencesView.xaml
    /// </summary>
    public partial class CircuitSelectorPanelPreferencesView : UserControl, IView, IUIContextAware
    {
        public CircuitSelectorPanelPreferencesView(UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext;
        }

        public UIContext UIContext
        {
            get => Resources["UIContext"] as UIContext;
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        #region IView Impletementation

        object IView.DataContext
        {
            get => DataContext;
            set
            {
                DataContext = value;
            }
        }
        #endregion
    }
}
