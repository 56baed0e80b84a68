/*
 * Hosts the available-components list. Like the advanced-settings view, it stores its UI context
 * in its own resources and merges the shared design resources before the markup loads. When the
 * list box finishes loading with an item already selected, keyboard focus moves to that item's
 * container. Dispose detaches the Loaded handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for AvailableComponentsView.xaml
    /// </summary>
    public partial class AvailableComponentsView : UserControl, IView, IUIContextAware, IDisposable
    {
        /// <summary>
        /// Set once Dispose has run, so the handler is detached only once.
        /// </summary>
        private bool isDisposed;

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="uiContext">The UI context to associate with this view.</param>
        public AvailableComponentsView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            InitializeComponent();
        }
        #endregion
        #region UIContext

        /// <summary>
        /// Gets or sets the UI context with which this view is associated.
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                return Resources["UIContext"] as UIContext;
            }

            private set
            {
                Resources["UIContext"] = value;
                ResourceDictionary resourceDictionary = Application.LoadComponent(new Uri(@"Design/Resources.xaml", UriKind.Relative)) as ResourceDictionary;
                Resources.MergedDictionaries.Add(resourceDictionary);
            }
        }
        private void AvailableComponentsListBox_Loaded(object sender, RoutedEventArgs e)
        {
            ListBox? listBox = sender as ListBox;

            // Nothing happens when the selection is empty. ContainerFromIndex returns null when no
            // container has been generated for the selected index, and in that case focus is not
            // moved.
            if (listBox != null && listBox.SelectedItems.Count > 0)
            {
                ListBoxItem? listBoxItem = listBox.ItemContainerGenerator.ContainerFromIndex(listBox.SelectedIndex) as ListBoxItem;
                if (listBoxItem != null)
                {
                    UtilityFunctions.Focus(listBoxItem);
                }
            }
        }
        #endregion

        #region IDispose
        /// <summary>
        /// Disposes of the all disposable resources owned by this IDisposable
        /// object.
        /// </summary>
        /// <param name="disposing">
        /// <code>true</code> if the method is being invoked from <see cref="Dispose()"/>;
        /// otherwise <code>false</code>.
        /// </param>
        private void Dispose(bool disposing)
        {
            // Only the call from Dispose() does any work, and a second call does nothing because
            // isDisposed is already true.
            if (!this.isDisposed && disposing)
            {
                // A new RoutedEventHandler for the same method and target compares equal to the
                // one added by the markup, so this removes it.
                this.AvailableComponentsListBox.Loaded -= new RoutedEventHandler(AvailableComponentsListBox_Loaded);
                this.isDisposed = true;
            }

            return;
        }

        /// <summary>
        /// Disposes of the all disposable resources owned by this IDisposable
        /// object.
        /// </summary>
        public void Dispose() // Implementing IDisposable.
        {
            this.Dispose(true);
            // Tells the runtime not to finalize this object, since Dispose has already released
            // its resources.
            GC.SuppressFinalize(this);
        }

        #endregion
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
    }
}
