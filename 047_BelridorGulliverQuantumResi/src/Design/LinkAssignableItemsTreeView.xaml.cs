/*
 * Hosts the stretching tree inside a scroll viewer and stores the UI context as a resource so the
 * markup can reach it. The constructor sets the context before InitializeComponent, so the
 * "UIContext" key and the merged design resources are already present when the markup loads. The
 * wheel handler scrolls this viewer directly.
 */
using System;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class LinkAssignableItemsTreeView : UserControl, IView, IUIContextAware
    {

        #region Constructor
        public LinkAssignableItemsTreeView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            InitializeComponent();
        }
        #endregion Constructor

        public UIContext UIContext
        {
            // The as cast returns null if the key is missing or holds a different type.
            get { return Resources["UIContext"] as UIContext; }
            private set
            {
                Resources["UIContext"] = value;
                // Each set merges another copy of the design resources, but the setter is private
                // and only the constructor calls it.
                var themes = Application.LoadComponent(new Uri("Design/Resources.xaml", UriKind.Relative)) as ResourceDictionary;
                base.Resources.MergedDictionaries.Add(themes);
            }
        }

        #region View Events

        /// <summary>
        /// Scrolls the View
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollviewer = (ScrollViewer) sender;
            if(scrollviewer.IsMouseOver)
            {
                // Delta is positive when the wheel rolls away from the user, so subtracting it
                // scrolls up; one notch of 120 moves the offset up by 120.
                scrollviewer.ScrollToVerticalOffset(scrollviewer.VerticalOffset - e.Delta);
                // Marking the preview event handled keeps the inner tree from also handling the
                // same wheel turn.
                e.Handled = true;
            }
        }

        #endregion View Events

        #region IView implementation

        object IView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
        #endregion IView implementation
    }
}
