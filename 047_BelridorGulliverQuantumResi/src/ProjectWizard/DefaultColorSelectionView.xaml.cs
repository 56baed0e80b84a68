/*
 * A WPF wizard-step view that keeps its UIContext in its own resource dictionary under the key
 * "UIContext", where XAML resource lookups can reach it. Both device-type TabControls share one
 * SelectionChanged handler, which scrolls the newly selected tab into view. Dispose detaches that
 * handler from both controls, and only once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard
{
    /// <summary>
    /// Interaction logic for DefaultColorSelectionView.xaml
    /// </summary>
    public partial class DefaultColorSelectionView : UserControl, IView, IDisposable, IUIContextAware
    {
        #region Fields(Private)

        /// <summary>
        /// Indicates whether the object has already been disposed or not.
        /// </summary>
        private bool isDisposed = false;

        #endregion

        #region Constructor
        /// <summary>
        /// Initialize a new instance of <see cref="DefaultColorSelectionView" />
        /// </summary>
        /// <param name="uiContext">UI context to be used for the view</param>
        public DefaultColorSelectionView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent, so the resource already exists
            // when the XAML elements are built.
            UIContext = uiContext;
            InitializeComponent();
        }        
        #endregion

        #region Properties(Public)
        public UIContext UIContext
        {
            get
            {
                // Returns null if the key holds nothing or holds something other than a UIContext.
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }
   

        #endregion

        private void DeviceType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both TabControls route here, so the sender tells which control changed.
            TabControl deviceTypeTab = sender as TabControl;
            if (deviceTypeTab != null && deviceTypeTab.SelectedItem != null)
            {
                // Maps the selected data item to its generated container. The result is null if no
                // TabItem container exists for it.
                TabItem tabItem = deviceTypeTab.ItemContainerGenerator.ContainerFromItem(deviceTypeTab.SelectedItem) as TabItem;
                UtilityFunctions.BringIntoView(tabItem);
            }
        }

        #region IView Members

        object IView.DataContext
        {
            // Forwards to the inherited FrameworkElement.DataContext, so IView callers and
            // bindings see the same value.
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }

        #endregion

        #region Implementations(IDisposable Interface)
        /// <summary>
        /// Perform application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose the object.
        /// </summary>
        /// <param name="disposing">If true means explicit dispose, if false means, 
        /// implicit dispose by finalizer.</param>
        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops. A call with disposing false never
            // detaches anything.
            if (!this.isDisposed && disposing)
            {
                DeviceTypes.SelectionChanged -= DeviceType_SelectionChanged;
                DeviceTypesForGlobal.SelectionChanged -= DeviceType_SelectionChanged;
                this.isDisposed = true;
            }
        }
        #endregion
    }
}
