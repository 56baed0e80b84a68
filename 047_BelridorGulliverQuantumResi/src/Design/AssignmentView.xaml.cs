/*
 * The view that the application context registers and creates as AssignmentView and that the first commit lacks: in its
 * plainest form, a user control that the shell shows in the UI context it is created with; its view
 * model is handed in by its composer.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class AssignmentView : UserControl, IView
    {
        public AssignmentView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext { get; }

        /// <summary>
        /// A tree item that expands or collapses hands its area to the Quantum assignment's commands (the application
        /// context registers QuantumAssignmentViewModel as AssignmentViewModel); an item's event that bubbles up
        /// through its parents reaches only its own handler.
        /// </summary>
        private void TreeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource == sender && DataContext is QuantumAssignmentViewModel viewModel)
            {
                viewModel.ExpandedCommand.Execute(((FrameworkElement)sender).DataContext);
            }
        }

        private void TreeViewItem_Collapsed(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource == sender && DataContext is QuantumAssignmentViewModel viewModel)
            {
                viewModel.CollapsedCommand.Execute(((FrameworkElement)sender).DataContext);
            }
        }
    }
}
