/*
 * Declared nowhere in the first commit; written from its callers (PegasusLinkModelView): an
 * observable list of model views that the owner fills and empties itself.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.ModelViews
{
    public class ObservableModelViewCollection<T> : ObservableCollection<T>
    {
    }
}
