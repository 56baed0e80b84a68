/*
 * Code-behind for a tree screen that stores its UIContext in the control's resource dictionary and
 * expands every node of a TreeView when that tree loads. Each checkbox whose Loaded handler runs
 * is recorded once in a list. Disposing clears those checkboxes' internal values, detaches the
 * handler from each, empties the list, and does this work only once.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Interaction logic for ActivateQSMDevicesTreeView.xaml
    /// </summary>
    public partial class ActivateQSMDevicesTreeView : System.Windows.Controls.UserControl, IView, IUIContextAware, IDisposable
    {
        /// <summary>
        /// Detect redundant calls
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Represents list of checkboxes.
        /// </summary>
        private List<CheckBox> checkBoxCollection = new List<CheckBox>();

        /// <summary>
        /// Parameterized constructor of ActivateQSMDevicesTreeView
        /// get UIContext and set in resources
        /// </summary>
        public ActivateQSMDevicesTreeView(UIContext uiContext)
        {
            // Stored before InitializeComponent, so the entry is already in the resources when the
            // XAML content is created.
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the UIContext of the ActivateQSMDevicesTreeView.
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // Yields null if the entry is missing or is not a UIContext, because as does not
                // throw.
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// Used to expand or collapse all the nodes 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void stretchingAreaTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            //get TreeView
            TreeView treeView = sender as TreeView;
            // Any sender that is not a TreeView is ignored.
            if (treeView != null)
            {
                //expand the nodes
                UtilityFunctions.ExpandCollapseTreeNodes(treeView, true);
            }
        }

        /// <summary>
        /// To add checkbox to collection.
        /// This is to clear the checkbox reference.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowActivationRequiringLinksCheckBox_Loaded(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            // Loaded can fire again when the control re-enters the visual tree, so Contains keeps
            // each checkbox in the list only once.
            if (checkBox != null && !checkBoxCollection.Contains(checkBox))
            {
                checkBoxCollection.Add(checkBox);
            }
        }

        /// <summary>
        /// This method is for Cleanup Resources Or Release Unmanaged Object 
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime that no finalization is needed for this object once cleanup has
            // run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// <param name="disposing"></param>
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // A repeated Dispose call skips all cleanup.
            if (!this.disposed)
            {
                // The checkboxes are only touched when called through the public Dispose.
                if (disposing)
                {
                    UtilityFunctions.ClearCheckBoxInternalValues(checkBoxCollection);

                    //Un-Subscribe Events.
                    foreach (CheckBox checkBox in checkBoxCollection)
                    {
                        checkBox.Loaded -= ShowActivationRequiringLinksCheckBox_Loaded;
                    }
                    checkBoxCollection.Clear();
                }
            }
            // Set even when disposing is false, so any later call does nothing.
            disposed = true;
        }
    }
}
