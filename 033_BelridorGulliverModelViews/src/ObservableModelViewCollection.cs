/*
 * Declared nowhere in the first commit; written from its callers (PegasusLinkModelView): an
 * observable list of model views that the owner fills and empties itself (ConditionalActionModelView
 * hands it to GetInOrderConditionList, which takes a ThreadSafeObservableCollection).
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.ModelViews
{
    public class ObservableModelViewCollection<T> : ThreadSafeObservableCollection<T>
    {
    }
}
