/*
 * Code-behind for the manual file transfer screen. It keeps the UIContext in the control's
 * resource dictionary so XAML can reach it as a resource. It also exposes a resolver function as a
 * dependency property, which lets templates fetch a named resource element at run time with this
 * view's DataContext applied. The IView interface forwards DataContext to the control's own
 * property.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Interaction logic for ManualFileTransferView.xaml
    /// </summary>
    public partial class ManualFileTransferView : UserControl, IView, IUIContextAware
    {
        #region Depedency Properties

        /// <summary>
        /// Registered without metadata, so the default value is null until the constructor assigns
        /// GetResource.
        /// </summary>
        public static readonly DependencyProperty DynamicViewTemplateResolverDependencyProperty = DependencyProperty.Register
                                                            (
                                                                "DynamicViewTemplateResolver",
                                                                typeof(Func<string, FrameworkElement>),
                                                                typeof(ManualFileTransferView)
                                                            );

        #endregion Depedency Properties

        /// <summary>
        /// Init
        /// </summary>
        /// <param name="uiContext"></param>
        public ManualFileTransferView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            this.InitializeComponent();
            // handed on to the view model, which builds its popups' content with it (its DynamicMessageContentResolver)
            SetBinding(DynamicViewTemplateResolverDependencyProperty, new System.Windows.Data.Binding("DynamicMessageContentResolver") { Mode = System.Windows.Data.BindingMode.OneWayToSource });
            DynamicViewTemplateResolver = new Func<string, FrameworkElement>(GetResource);
        }

        #region Properties

        /// <summary>
        /// UI Context associated with this control
        /// </summary>
        public UIContext UIContext
        {
            // The context lives in Resources under the "UIContext" key instead of a field; the
            // getter returns null if that entry is missing or of another type.
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

        public Func<string, FrameworkElement> DynamicViewTemplateResolver
        {
            get { return ((Func<string, FrameworkElement>)GetValue(DynamicViewTemplateResolverDependencyProperty)); }
            set { SetValue(DynamicViewTemplateResolverDependencyProperty, value); }
        }

        #endregion Properties

        #region IView Members

        /// <summary>
        /// The explicit interface member just forwards to FrameworkElement.DataContext, so both
        /// views of the property always agree.
        /// </summary>
        object IView.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }

        #endregion IView Members

        #region Methods

        /// <summary>
        /// Returns the element stored under the given key, after overwriting its DataContext with
        /// this view's DataContext at the time of the call. Repeated calls with the same key return
        /// that same dictionary entry.
        /// </summary>
        public FrameworkElement GetResource(string resourceName)
        {
            FrameworkElement view = this.Resources[resourceName] as FrameworkElement;
            view.DataContext = this.DataContext;
            return view;
        }

        #endregion Methods
    }
}
