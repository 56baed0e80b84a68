/*
 * Hosts the wizard's top-level WPF control. It keeps its UIContext in the control's resources and
 * exposes DataContext through IView. When the control is unloaded it runs the view model's cancel
 * command, so leaving the view without pressing a button still goes through the wizard's closing
 * path.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// A Class represents interaction logic for Hyperion Settings Wizard View.xaml
    /// </summary>
    public partial class HyperionSettingsWizardView : UserControl, IView, IUIContextAware
    {
        public HyperionSettingsWizardView(UIContext uiContext)
        {
            // Set before InitializeComponent so the "UIContext" resource already exists while the
            // XAML content is built.
            UIContext = uiContext;

            InitializeComponent();
        }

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

        /// <summary>
        /// Handles Unloaded event on HyperionSettingsWizardView form.
        /// </summary>
        private void HyperionSettingsWizardView_Unloaded(object sender, RoutedEventArgs e)
        {
            // The command runs only when the data context is the wizard view model; with any other
            // data context, or none, unloading does nothing.
            if(DataContext is HyperionSettingsWizardViewModel settingsWizardViewModel)
            {
                //acts like cancel.
                //Calls close wizard method.
                settingsWizardViewModel.CancelCommand.Execute(null);
            }
        }

        #region Plumbing methods

        object IView.DataContext
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }

        #endregion

    }
}
