/*
 * Wraps an ObservableCollectionViewSource so that a view model can set its source, filter, custom
 * sort, grouping, sorting and property-name descriptions through plain properties and collections.
 * Setting Source, Filter or CustomSort raises PropertyChanged, and this class's own handler for
 * that event pushes the new value to the view source or to its ListCollectionView. The group, sort
 * and property-name collections are mirrored into the matching collections of the view source by
 * CollectionChanged handlers wired in the constructor. Dispose clears Source, and that null is
 * passed on to the view source.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    [BelridorLogging]
    public class ObservableCollectionView : INotifyPropertyChanged, IDisposable
    {
        ObservableCollectionViewSource observableCollectionViewSource; // Provides a proxy value that can be used as a Binding
        object source;
        Predicate<object> filter;
        IComparer customSort;
        ObservableCollection<string> propertyChangedDescriptions;
        public ListCollectionView View // Exposes the wrapped ObservableCollectionViewSource as a ListCollectionView
        {
            get
            {
                // Throws InvalidCastException if the view source ever exposes a view that is not a
                // ListCollectionView.
                return (ListCollectionView)observableCollectionViewSource.View;
            }
        }

        public object Source // Exposes the object on which to apply the view as a property
        {
            get
            {
                return source;
            }
            set
            {
                // Assigning the same reference again raises nothing, so nothing is pushed to the
                // view source again.
                if (source != value)
                {
                    source = value;
                    OnPropertyChanged("Source");
                }
            }
        }

        /// <summary>
        /// A null predicate is passed to the view as null, which shows every item.
        /// </summary>
        public Predicate<object> Filter
        {
            get
            {
                return filter;
            }

            set
            {
                if (filter != value)
                {
                    filter = value;
                    OnPropertyChanged("Filter");
                }
            }
        }
        /// <summary>
        /// Created on first access, like GroupDescriptions and SortDescriptions; the constructor
        /// touches all three to subscribe, so none is null afterwards.
        /// </summary>
        public ObservableCollection<string> PropertyChangedDescriptions
        {
            get
            {
                if (propertyChangedDescriptions == null)
                {
                    propertyChangedDescriptions = new ObservableCollection<string>();
                }
                return propertyChangedDescriptions;
            }
        }

        /// <summary>
        /// On a ListCollectionView, setting CustomSort clears that view's own SortDescriptions.
        /// </summary>
        public IComparer CustomSort
        {
            get
            {
                return customSort;
            }
            set
            {
                if (customSort != value)
                {
                    customSort = value;
                    OnPropertyChanged("CustomSort");
                }
            }
        }

        ObservableCollection<GroupDescription> groupDescriptions; // Exposes the GroupDescription of the ListCollectionView as an observable collection to allow creation binding of groups
        ObservableCollection<SortDescription> sortDescriptions; // Exposes the SortDescription of the ListCollectionView as an observable collection to allow creation binding of sorts
        public ObservableCollection<GroupDescription> GroupDescriptions
        {
            get
            {
                if (groupDescriptions == null)
                {
                    groupDescriptions = new ObservableCollection<GroupDescription>();
                }
                return groupDescriptions;
            }
        }

        public ObservableCollection<SortDescription> SortDescriptions
        {
            get
            {
                if (sortDescriptions == null)
                {
                    sortDescriptions = new ObservableCollection<SortDescription>();
                }
                return sortDescriptions;
            }
        }

        public ObservableCollectionView(object source)
        {
            observableCollectionViewSource = new ObservableCollectionViewSource();
            // The PropertyChanged handler is attached before Source is set, so the initial source
            // reaches the view source; a null source changes nothing, because Source already
            // starts as null.
            PropertyChanged += ObservableCollectionView_PropertyChanged;
            PropertyChangedDescriptions.CollectionChanged += PropertyChangedDescriptions_CollectionChanged;
            GroupDescriptions.CollectionChanged += GroupDescriptions_CollectionChanged;
            SortDescriptions.CollectionChanged += SortDescriptions_CollectionChanged;
            Source = source;
        }

        /// <summary>
        /// Only Add and Remove are mirrored, and only the first item of each change is read.
        /// ObservableCollection reports Add and Remove one item at a time, while Clear, Replace and
        /// Move are not passed on.
        /// </summary>
        private void PropertyChangedDescriptions_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                string propertyName = e.NewItems[0].ToString();

                // The mirror holds no duplicates. Adding "Name" here twice leaves one "Name" in
                // the view source, and removing one copy here then removes it there as well, even
                // though one copy remains in this collection.
                if ((!observableCollectionViewSource.PropertyChangedDescriptions.Contains(propertyName)))
                {
                    observableCollectionViewSource.PropertyChangedDescriptions.Add(propertyName);
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                string propertyName = e.OldItems[0].ToString();

                if ((observableCollectionViewSource.PropertyChangedDescriptions.Contains(propertyName)))
                {
                    observableCollectionViewSource.PropertyChangedDescriptions.Remove(propertyName);
                }
            }
        }
        /// <summary>
        /// Follows the same mirroring rule as the property-name handler, matching group
        /// descriptions with Contains.
        /// </summary>
        void GroupDescriptions_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                GroupDescription groupDescription = e.NewItems[0] as GroupDescription;
                if ((!observableCollectionViewSource.GroupDescriptions.Contains(groupDescription)))
                {
                    observableCollectionViewSource.GroupDescriptions.Add(groupDescription);
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                GroupDescription groupDescription = e.OldItems[0] as GroupDescription;
                if ((observableCollectionViewSource.GroupDescriptions.Contains(groupDescription)))
                {
                    observableCollectionViewSource.GroupDescriptions.Remove(groupDescription);
                }
            }
        }

        void SortDescriptions_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                // SortDescription is a value type that compares by property name and direction, so
                // an equal description added here is not repeated in the view source.
                SortDescription sortDescription = (SortDescription)e.NewItems[0];
                if ((!observableCollectionViewSource.SortDescriptions.Contains(sortDescription)))
                {
                    observableCollectionViewSource.SortDescriptions.Add(sortDescription);
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                SortDescription sortDescription = (SortDescription)e.OldItems[0];
                if ((observableCollectionViewSource.SortDescriptions.Contains(sortDescription)))
                {
                    observableCollectionViewSource.SortDescriptions.Remove(sortDescription);
                }
            }
        }

        /// <summary>
        /// Reacts to this object's own change notifications; any other property name is ignored.
        /// </summary>
        void ObservableCollectionView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Source goes to the view source, while Filter and CustomSort are applied straight to
            // its current View, which re-evaluates its items when either one is set.
            if (e.PropertyName == "Source")
            {
                observableCollectionViewSource.Source = Source;
            }
            else if (e.PropertyName == "Filter")
            {
                ((System.ComponentModel.ICollectionView)View).Filter = Filter;
            }
            else if (e.PropertyName == "CustomSort")
            {
                View.CustomSort = CustomSort;
            }
        }

        /// <summary>
        /// Set by the first Dispose, so later calls do nothing.
        /// </summary>
        bool isDisposed;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Also drives the internal handler above, so an override that skips the base call stops
        /// Source, Filter and CustomSort from reaching the view.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool isDisposing)
        {
            if (!isDisposed)
            {
                if (isDisposing)
                {
                    OnDispose();
                }
                isDisposed = true;
            }
        }
        /// <summary>
        /// Only clears Source; the event subscriptions made in the constructor and the Filter and
        /// CustomSort on the view stay in place.
        /// </summary>
        protected virtual void OnDispose()
        {
            if (Source != null)
            {
                Source = null;
            }
        }

        private static ILogger<ObservableCollectionView> Log => BelridorLogging<ObservableCollectionView>.Log;
    }
}
