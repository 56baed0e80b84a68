/*
 * One row of the server tree, either a place or a system. Its values are fixed at construction,
 * and only Children can change. Children is never null, because a missing collection is replaced
 * with an empty one.
 */
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Main.OnPrem;

public class OnPremServerPlaceItem
{
    public OnPremServerPlaceItem(
        string xid,
        string name,
        string systemType,
        bool isPlace,
        ThreadSafeObservableCollection<OnPremServerPlaceItem>? children = null)
    {
        Xid = xid;
        Name = name;
        SystemType = systemType;
        IsPlace = isPlace;
        Children = children ?? new ThreadSafeObservableCollection<OnPremServerPlaceItem>();
    }

    public string Xid { get; }

    public string Name { get; }

    public string SystemType { get; }

    public bool IsPlace { get; }

    public ThreadSafeObservableCollection<OnPremServerPlaceItem> Children { get; }
}
