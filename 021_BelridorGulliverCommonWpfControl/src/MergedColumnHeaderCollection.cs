/*
 * Builds MergedColumnHeader items from a grid's column collection, putting adjacent columns with
 * the same group name under one header. It exposes them for enumeration and raises a change
 * notification each time a new header is placed. The constructor walks the existing columns in order,
 * then listens for later additions. Dispose stops that listening. With a null column collection,
 * no headers are built and nothing is subscribed.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class MergedColumnHeaderCollection : IEnumerable, INotifyCollectionChanged, IDisposable
    {
        /// <summary>
        /// Source columns whose CollectionChanged this object subscribes to; Dispose detaches from
        /// the same instance.
        /// </summary>
        private ObservableCollection<DataGridColumn> internalCoulmns;
        /// <summary>
        /// Stays null when the constructor is given null columns.
        /// </summary>
        private ObservableCollection<MergedColumnHeader> internalHeaderCollection;

        public MergedColumnHeaderCollection(ObservableCollection<DataGridColumn> columns)
        {
            internalCoulmns = columns;

            if (internalCoulmns != null)
            {
                internalHeaderCollection = new ObservableCollection<MergedColumnHeader>();

                foreach (DataGridColumn dataGridColumn in columns)
                {
                    AddMergedColumnHeader(dataGridColumn);
                }

                internalCoulmns.CollectionChanged += internalColumns_CollectionChanged;
            }
        }

        private void internalColumns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions are handled, and each event places just NewItems[0]; removals, moves
            // and resets leave the headers unchanged.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                AddMergedColumnHeader(e.NewItems[0] as DataGridColumn);
            }
        }

        /// <summary>
        /// Compares only with the last header, so grouping follows column order: names A, A, B, A
        /// give headers A(2 columns), B(1) and A(1).
        /// </summary>
        private void AddMergedColumnHeader(DataGridColumn dgColumn)
        {
            string columnGroupName = 
                (string)dgColumn.GetValue(ExtendedDataGridColumnBehaviour.ColumnGroupNameProperty);

            MergedColumnHeader mergedColumnHeader = internalHeaderCollection.LastOrDefault();

            bool isNewHeader = mergedColumnHeader == null || mergedColumnHeader.MergedHeader != columnGroupName;
            if (isNewHeader)
            {
                mergedColumnHeader = new MergedColumnHeader();
                mergedColumnHeader.MergedHeader = columnGroupName;
                internalHeaderCollection.Add(mergedColumnHeader);
            }

            mergedColumnHeader.AddColumn(dgColumn);

            // Raised only for a new header; a column that joined an existing header is not
            // reported again.
            if (isNewHeader)
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, mergedColumnHeader));
        }

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            // Enumerates the live header list, so headers added later appear on the next
            // enumeration.
            return internalHeaderCollection.GetEnumerator();
        }

        #endregion

        #region INotifyCollectionChanged Members

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Only the subscription to the source columns is released; the headers and their notifiers
        /// are left as they are.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if (isDisposing && internalCoulmns != null)
            {
                internalCoulmns.CollectionChanged -= internalColumns_CollectionChanged;
            }
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, args);
            }
        }
    }
}
