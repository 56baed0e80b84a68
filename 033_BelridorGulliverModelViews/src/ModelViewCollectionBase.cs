/*
 * The members of DomainObjectModelViewBase.ModelViewCollectionBase that its own code and its
 * subclasses (DeviceGroupModelViewCollection) call but the first commit does not hold, written
 * from those callers: inserting one domain object's model view at a position, and following the
 * source collection's changes (an add inserts and selects, a remove goes to DeleteItem, a move
 * moves, a reset reloads).
 */
using System;
using System.Collections.Specialized;

namespace Belridor.Gulliver.ModelViews
{
    public abstract partial class DomainObjectModelViewBase
    {
        public abstract partial class ModelViewCollectionBase<DomainObject, ModelView>
        {
            protected virtual ModelView InsertItemAt(Int32 index, DomainObject domainObject)
            {
                ModelView modelView = InstantiateModelView(domainObject);
                if (modelView == null)
                {
                    throw new NotSupportedException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ModelViewHasNotBeenImplemented, domainObject.ObjectType.ToString()));
                }
                base.InsertItem(Math.Min(Math.Max(index, 0), Count), modelView);
                return modelView;
            }

            protected virtual void DomainObjectObservableCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        ModelView newModelView = null;
                        int index = e.NewStartingIndex < 0 ? Count : e.NewStartingIndex;
                        foreach (DomainObject newItem in e.NewItems)
                        {
                            newModelView = InsertItemAt(index++, newItem);
                        }
                        SelectedItem = newModelView;
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        DeleteItem(e);
                        break;
                    case NotifyCollectionChangedAction.Move:
                        Move(e.OldStartingIndex, e.NewStartingIndex);
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        ReloadCollection();
                        break;
                }
            }
        }
    }
}
