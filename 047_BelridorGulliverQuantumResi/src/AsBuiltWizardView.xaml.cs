/*
 * Shows the wizard steps as a scrolling list of expanders, each with a content region named by its
 * step. When a step's content control loads, ViewLoaded reports that region name so listeners can
 * load the step's view at that point. The expander's header binding is then refreshed so the
 * header shows text in the current language.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Interfaces;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Represents the As-Built Wizard view
    /// </summary>
    public partial class AsBuiltWizardView : UserControl , IView, ILazyLoadableView, IUIContextAware
    {
        /// <summary>
        /// Constructor to initialize the view
        /// </summary>
        /// <param name="uiContext">UI Context.</param>
        public AsBuiltWizardView(UIFramework.WpfCore.UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext;
        }

        /// <summary>
        /// UI context
        /// </summary>
        public UIContext UIContext
        {
            // The UIContext is kept in the control's resource dictionary under the key
            // "UIContext", so it can be reached as a resource. It is stored after
            // InitializeComponent.
            get => Resources["UIContext"] as UIContext;
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        private void ExpanderControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Does nothing, including the header refresh, when no listener is attached. The
            // sender's DataContext must be an AsBuiltWizardStep.
            if (ViewLoaded != null)
            {
                FrameworkElement fc = sender as FrameworkElement;
                var data = fc.DataContext as Belridor.Gulliver.QuantumResi.AsBuiltWizardStep;
                ViewLoaded(sender, new ViewLoadedEventArg() { ViewName = data.ContainerRegionName });
                //Temporary hack to fix localization issue during showing First run wizard after mandatory login.
                // Our localization is not cool apparently, it does not refresh bindings on culture changes properly
                // Here we are updating bindings explicitly for the Expanders HeaderProperty in our wizard UI.
                var parentForExpanderControl = fc.Parent as Expander;
                // Re-reading the Header binding picks up HeaderString in the current language,
                // because that property raises no change notification.
                if (parentForExpanderControl != null)
                {
                    var headerExpression = parentForExpanderControl.GetBindingExpression(Expander.HeaderProperty);
                    if (headerExpression != null)
                        headerExpression.UpdateTarget();
                }
            }
        }

        /// <inheritdoc/>
        public event EventHandler<ViewLoadedEventArg> ViewLoaded;
    }
}
