/*
 * Code-behind for the sequence list control, plus the composer that produces it. The constructor
 * stores the UI context in the control's resources before loading the markup. The handlers give an
 * edited name focus and scroll the selected sequence into view. SequenceTreeViewComposer gets the
 * control from the service locator by type, and IView.DataContext forwards to the control's own
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for SequenceTreeView.xaml
    /// </summary>
    public partial class SequenceTreeView : UserControl, IView, IUIContextAware
    {
        #region Constructors

        public SequenceTreeView(UIContext uiContext)
        {
            // Set before InitializeComponent so the "UIContext" resource entry already exists when
            // the markup is loaded.
            this.UIContext = uiContext;
            InitializeComponent();
        }

        #endregion

        #region Properties

        public UIContext UIContext
        {
            // Kept in Resources under the "UIContext" key rather than in a field, so markup can
            // reach it by resource lookup; the as cast yields null if the entry holds anything
            // else.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs when the editable item template's TextBox loads, so a sequence name being edited
        /// gets focus with its text selected.
        /// </summary>
        private void EditableSequenceTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).FocusTextBoxWithSelection();
        }

        private void Sequence_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only a ListBox sender is scrolled; any other sender is ignored.
            if (sender is ListBox)
            {
                (sender as ListBox).ScrollSelectedItemIntoView();
            }
        }

        #endregion

        #region IView Members

        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        #endregion
    }

    public class SequenceTreeViewComposer : ViewComposer
    {
        public SequenceTreeViewComposer(SequenceTreeViewModel sequenceTreeViewModel)
            : base(sequenceTreeViewModel) { }

        /// <summary>
        /// The view comes from the service locator by type rather than being constructed here.
        /// </summary>
        protected override IView CreateView()
        {
            return this.ServiceLocator.GetView(typeof(SequenceTreeView));
        }
    }
}
