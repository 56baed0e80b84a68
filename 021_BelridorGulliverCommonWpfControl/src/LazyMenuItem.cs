/*
 * Menu items that fetch their submenu only when it opens. When an item's DataContext is an
 * ILazyDataSource with items, it shows a single Generating placeholder so the submenu arrow
 * appears. Opening asks the source for the next level and swaps those items in, closing restores
 * the placeholder, and nested items are LazyMenuItem containers that repeat the pattern.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class LazyMenuItem : MenuItem
    {
        static LazyMenuItem()
        {
            PreLoadItems = new List<object>() { "Generating" } ;

            DataContextProperty.AddOwner(typeof(LazyMenuItem));

            FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata(default(object),
                FrameworkPropertyMetadataOptions.Inherits, OnDataContextChanged);
            // Overriding MenuItem's DataContext metadata adds an inherited-value change callback
            // for every menu item; the callback acts only on LazyMenuItem instances.
            FrameworkElement.DataContextProperty.OverrideMetadata(typeof(MenuItem), metadata);
            IsItemSourceEmptyProperty = DependencyProperty.Register("IsItemSourceEmpty", typeof(bool), typeof(LazyMenuItem), new PropertyMetadata(false));
            ItemSourceFilterCommandProperty = DependencyProperty.Register("ItemSourceFilterCommand", typeof(ICommand), typeof(LazyMenuItem));
        }

        private static void OnDataContextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            LazyMenuItem lazyMenuItem = obj as LazyMenuItem;
            if (lazyMenuItem != null)
            {
                lazyMenuItem.UpdateDataSource();
            }
        }

        public ILazyDataSource lazyDataSource;

        /// <summary>
        /// One static placeholder list shared by all items.
        /// </summary>
        public static IEnumerable PreLoadItems;

        public static readonly DependencyProperty IsItemSourceEmptyProperty;

        public bool IsItemSourceEmpty
        {
            get { return (bool)GetValue(IsItemSourceEmptyProperty); }
            private set { SetValue(IsItemSourceEmptyProperty, value); }
        }

        public static DependencyProperty ItemSourceFilterCommandProperty;

        public ICommand ItemSourceFilterCommand
        {
            get { return (ICommand)GetValue(ItemSourceFilterCommandProperty); }
            set { SetValue(ItemSourceFilterCommandProperty, value); }
        }

        private void UpdateDataSource()
        {
            // A DataContext that is not an ILazyDataSource sets the field to null, so opening and
            // closing then leave ItemsSource alone.
            lazyDataSource = DataContext as ILazyDataSource;
            if (lazyDataSource != null && lazyDataSource.HasItems)
            {
                this.ItemsSource = PreLoadItems;
            }
        }

        protected override void OnSubmenuClosed( RoutedEventArgs e )
        {
            if (lazyDataSource != null)
            {
                // Deferred to ApplicationIdle so the close finishes before the items are swapped
                // back; the next opening then fetches a fresh list.
                Dispatcher.BeginInvoke((System.Action) (() => { if (!this.IsSubmenuOpen) this.ItemsSource = PreLoadItems; }),System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
            base.OnSubmenuClosed(e);
        }

        protected override void OnSubmenuOpened( RoutedEventArgs e )
        {
            if( lazyDataSource != null )
            {
                IList list = lazyDataSource.GetNextLevelItems();
                // Example: three items come back, so they replace the placeholder and
                // IsItemSourceEmpty is false; an empty list sets it true and leaves the
                // placeholder shown.
                if(list.Count > 0)
                {
                    this.SetValue( IsItemSourceEmptyProperty, false);
                    this.ItemsSource = list;
                }
                else
                {
                    this.SetValue( IsItemSourceEmptyProperty, true);
                }
            }

            // Runs on every opening, with a null parameter, after the items are in place.
            if(ItemSourceFilterCommand != null)
                ItemSourceFilterCommand.Execute(null);

            base.OnSubmenuOpened( e );
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new LazyMenuItem();
        }

        protected override bool IsItemItsOwnContainerOverride( object item )
        {
            return item is LazyMenuItem;
        }
    }
}
