/*
 * Holds a row's merge state for binding. The item key is fixed at construction, while an index and
 * a last-item-of-block flag are set only from inside this library; both raise property change
 * notifications on every set, even when the value is the same.
 */
using Belridor.Gulliver.UIFramework;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class MergeCellInfo : NotifiableDependencyObjectBase
    {
        private int index;

        private bool isMergeCellGroupLastItem;

        internal MergeCellInfo(int itemKey)
        {
            ItemKey = itemKey;
        }

        internal MergeCellInfo(int itemKey, int index)
        {
            this.ItemKey = itemKey;
            this.Index = index;
        }

        public int Index
        {
            get
            {
                return this.index;
            }

            internal set
            {
                this.index = value;
                OnPropertyChanged("Index");
            }
        }

        public int ItemKey { get; private set; }

        public bool IsMergeCellGroupLastItem
        {
            get
            {
                return isMergeCellGroupLastItem;
            }

            internal set
            {
                isMergeCellGroupLastItem = value;
                OnPropertyChanged("IsMergeCellGroupLastItem");
            }
        }
    }
}
