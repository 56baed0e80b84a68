/*
 * Code-behind for the door-programming assignable object tree. It stores its UIContext in the
 * resource dictionary before the XAML loads, and it calls ExpandCollapseTreeNodes(true) once the
 * tree has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class DoorProgrammingAssignableObjectTreeView : UserControl, IView
    {
        public DoorProgrammingAssignableObjectTreeView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        #region IView Implementation
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
        #endregion

        /// <summary>
        /// Runs on load, and the nodes already exist when it does.
        /// </summary>
        private void AssignableObjectTree_Loaded(object sender, RoutedEventArgs e)
        {
            TreeView treeView = sender as TreeView;
            if (treeView != null)
                treeView.ExpandCollapseTreeNodes(true);
        }
    }
}
