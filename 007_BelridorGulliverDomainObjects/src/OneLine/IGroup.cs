/*
 * A group is either a row group or a column group and holds integer indexes. The list itself is
 * read-only; indexes are added, tested and located through three methods.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.OneLine;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// RowGroup is 0, so a default GroupType is a row group.
    /// </summary>
    public enum GroupType
    {
        RowGroup = 0,
        ColumnGroup = 1,
        // named by 058, written here; numbers not in the first commit
        LINK_GROUP = 2,
        Local = 3,
        StringGroup = 4,
        Parent = 5
    }

    public interface IGroup
    {
        GroupType GroupType { get; }

        ReadOnlyCollection<int> AssociatedGroupItems { get; }

        void AddAssociatedGroupItem(int column);

        bool ContainsAssociatedGroupItem(int column);

        int IndexOfAssociatedGroupItem(int column);
    }
}
