using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class HvacSchedulingDetailView : UserControl, IView, IUIContextAware, IComponentConnector, IStyleConnector
    {
        internal BelridorListBox ScheduleListBox;
        private bool _contentLoaded;
        public HvacSchedulingDetailView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        private void HvacScheduleListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Escape)
            {
                ScheduleListBox.Focus();
            }
        }

        private void EditScheduleNameTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
        }

        private void ValueRevertingTextBox_IsMouseCaptureWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
        }

        #region Generated Code

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.7.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Belridor.Gulliver.QuantumResi;component/programming/hvacscheduling/hvacschedulingdetail" +
                    "/hvacschedulingdetailview.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.7.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            if (connectionId == 1)
            {
                this.ScheduleListBox = ((Belridor.Gulliver.UIFramework.WpfCore.BelridorListBox)(target));

            #line 13 "..\..\..\..\..\Programming\HVAC Scheduling\HVAC SchedulingDetail\HvacSchedulingDetailView.xaml"
                this.ScheduleListBox.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.HvacScheduleListBox_PreviewKeyDown);

            #line default
            #line hidden
                return;
            }
            this._contentLoaded = true;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.7.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 2:

                #line 69 "..\..\..\..\..\Programming\HVAC Scheduling\HVAC SchedulingDetail\HvacSchedulingDetailView.xaml"
                    ((System.Windows.Controls.TextBox)(target)).Loaded += new System.Windows.RoutedEventHandler(this.EditScheduleNameTextBox_Loaded);

                #line default
                #line hidden
                    break;
                case 3:

                #line 88 "..\..\..\..\..\Programming\HVAC Scheduling\HVAC SchedulingDetail\HvacSchedulingDetailView.xaml"
                    ((Belridor.Gulliver.UIFramework.WpfCore.ValueRevertingTextBox)(target)).GotFocus += new System.Windows.RoutedEventHandler(this.EditScheduleNameTextBox_Loaded);

                #line default
                #line hidden

                #line 89 "..\..\..\..\..\Programming\HVAC Scheduling\HVAC SchedulingDetail\HvacSchedulingDetailView.xaml"
                    ((Belridor.Gulliver.UIFramework.WpfCore.ValueRevertingTextBox)(target)).IsMouseCaptureWithinChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.ValueRevertingTextBox_IsMouseCaptureWithinChanged);

                #line default
                #line hidden
                    break;
                case 4:

                #line 271 "..\..\..\..\..\Programming\HVAC Scheduling\HVAC SchedulingDetail\HvacSchedulingDetailView.xaml"
                    ((Belridor.Gulliver.UIFramework.WpfCore.ValueRevertingTextBox)(target)).GotFocus += new System.Windows.RoutedEventHandler(this.EditScheduleNameTextBox_Loaded);

                #line default
                #line hidden

                #line 272 "..\..\..\..\..\Programming\HVAC Scheduling\HVAC SchedulingDetail\HvacSchedulingDetailView.xaml"
                    ((Belridor.Gulliver.UIFramework.WpfCore.ValueRevertingTextBox)(target)).IsMouseCaptureWithinChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.ValueRevertingTextBox_IsMouseCaptureWithinChanged);

                #line default
                #line hidden
                    break;
                case 5:

                #line 322 "..\..\..\..\..\Programming\HVAC Scheduling\HVAC SchedulingDetail\HvacSchedulingDetailView.xaml"
                    ((Belridor.Gulliver.UIFramework.WpfCore.ValueRevertingTextBox)(target)).GotFocus += new System.Windows.RoutedEventHandler(this.EditScheduleNameTextBox_Loaded);

                #line default
                #line hidden

                #line 323 "..\..\..\..\..\Programming\HVAC Scheduling\HVAC SchedulingDetail\HvacSchedulingDetailView.xaml"
                    ((Belridor.Gulliver.UIFramework.WpfCore.ValueRevertingTextBox)(target)).IsMouseCaptureWithinChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.ValueRevertingTextBox_IsMouseCaptureWithinChanged);

                #line default
                #line hidden
                    break;
                case 6:

                #line 405 "..\..\..\..\..\Programming\HVAC Scheduling\HVAC SchedulingDetail\HvacSchedulingDetailView.xaml"
                    ((Belridor.Gulliver.UIFramework.WpfCore.ValueRevertingTextBox)(target)).GotFocus += new System.Windows.RoutedEventHandler(this.EditScheduleNameTextBox_Loaded);

                #line default
                #line hidden

                #line 406 "..\..\..\..\..\Programming\HVAC Scheduling\HVAC SchedulingDetail\HvacSchedulingDetailView.xaml"
                    ((Belridor.Gulliver.UIFramework.WpfCore.ValueRevertingTextBox)(target)).IsMouseCaptureWithinChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.ValueRevertingTextBox_IsMouseCaptureWithinChanged);

                #line default
                #line hidden
                    break;
            }
        }

        #endregion
    }
}
