/*
 * The items of a cell are read through a read-only view and added through AddItem.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface ICellContent
    {
        ReadOnlyCollection<IOneLineItem> Items { get; }

        void AddItem(IOneLineItem item);
    }
}
