/*
 * Hosts the USB transfer view and exposes a resolver function as a dependency property, so markup
 * can fetch named elements from the view's own resources. The constructor stores the UI context in
 * the resources, loads the markup, and then points the resolver at GetResource.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public partial class UsbFileTransferView : UserControl, IView, IUIContextAware
    {
        public static readonly DependencyProperty DynamicViewTemplateResolverDependencyProperty =
       DependencyProperty.Register("DynamicViewTemplateResolver", typeof(Func<string, FrameworkElement>), typeof(UsbFileTransferView));

        public Func<string, FrameworkElement> DynamicViewTemplateResolver
        {
            get { return (Func<string, FrameworkElement>)GetValue(DynamicViewTemplateResolverDependencyProperty); }
            set { SetValue(DynamicViewTemplateResolverDependencyProperty, value); }
        }

        public UsbFileTransferView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            InitializeComponent();
            // Assigned as a method group, so each caller gets an element whose DataContext matches
            // this view's at the time of the call.
            // handed on to the view model, which builds its popups' content with it (its DynamicMessageContentResolver)
            SetBinding(DynamicViewTemplateResolverDependencyProperty, new System.Windows.Data.Binding("DynamicMessageContentResolver") { Mode = System.Windows.Data.BindingMode.OneWayToSource });
            this.DynamicViewTemplateResolver = this.GetResource;
        }

        public UIContext UIContext
        {
            get
            {
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        public FrameworkElement GetResource(string resourceName)
        {
            // The name must refer to a FrameworkElement in this view's resource dictionary. The
            // DataContext is copied at call time rather than bound, so later changes to the view's
            // DataContext do not reach the returned element.
            var fe = this.Resources[resourceName] as FrameworkElement;
            fe.DataContext = this.DataContext;
            return fe;
        }

        #region IView Members

        object IView.DataContext
        {
            get
            {
                return base.DataContext;
            }
            set
            {
                base.DataContext = value;
            }
        }

        #endregion
    }
}
