/*
 * Groups data items by the hash of their column value, with each key mapping to an ordered list of
 * MergeCellInfo whose Index is the item's position in that group. Inserts and moves place an item
 * after a given previous item and shift later Indexes up. Removal shifts later Indexes down and
 * drops empty groups. Key 0 keeps every Index at -1 and marks every entry as last.
 */
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.CommonWpfControls;

internal class RowMergeDataGridCellGroups : Dictionary<int, List<MergeCellInfo>>
{

    /// <summary>
    /// Places the item after previousObjectHashCode, or at position 0 if that item is not in the
    /// group; an item already present stays where it is. Example: for [A:0, B:1], inserting C after
    /// A gives index 1, so the list becomes [A:0, C:1, B:1] and B is then shifted to 2.
    /// </summary>
    internal void InsertItemAfter(int parameterHashCode, int dataItemHashCode, int previousObjectHashCode)
    {

        if (this.ContainsKey(parameterHashCode))
        {
            if (!this[parameterHashCode].Any(cellInfo => cellInfo.ItemKey.Equals(dataItemHashCode)))
            {
                // In group 0 every Index is -1, so this yields 0 and new items go to the front of
                // the list.
                var index = GetCellIndex(parameterHashCode, previousObjectHashCode);
                this[parameterHashCode].Insert(index, new MergeCellInfo(dataItemHashCode,
                                   parameterHashCode == 0 ? -1 : index));

                AddOneIndexToOtherObjects(parameterHashCode, parameterHashCode == 0 ? -1 : index);
            }
        }
        else
        {
            this.Add(parameterHashCode,
                     new() { new MergeCellInfo(dataItemHashCode, parameterHashCode == 0 ? -1 : 0) });
        }

        UpdateMergeCellGroupLastItem(parameterHashCode);
    }

    internal void RemoveItem(int dataItemHashCode)
    {
        if (dataItemHashCode != 0)
        {
            // Iterates a snapshot because RemoveCellInfo can remove keys from this dictionary,
            // which would break a live enumeration.
            this.ToList().ForEach(item =>
                    {
                        var mergeInfo =
                            item.Value.FirstOrDefault(cellInfo => cellInfo.ItemKey.Equals(dataItemHashCode));
                        if (mergeInfo is not null)
                        {
                            RemoveCellInfo(item.Key, mergeInfo);
                        }
                    });
        }
    }

    /// <summary>
    /// Returns null when either the group or the item is absent.
    /// </summary>
    internal MergeCellInfo GetValue(int parameterHashCode, int dataItemHashCode)
    {
        if (this.ContainsKey(parameterHashCode))
        {
            return this[parameterHashCode]
                .FirstOrDefault(cellInfo => cellInfo.ItemKey.Equals(dataItemHashCode));
        }

        return null;
    }

    /// <summary>
    /// Moves the item from its old value's group into its new value's group after
    /// previousObjectHashCode; if no old group exists, it is inserted as a new entry.
    /// </summary>
    internal void UpdateHashCode(int dataItemHashCode, int previousObjectHashCode, int parameterNewHashCode, int parameterOldHashCode)
    {
        if (this.ContainsKey(parameterOldHashCode))
        {
            var mergeInfo = this[parameterOldHashCode].FirstOrDefault(cellInfo => cellInfo.ItemKey.Equals(dataItemHashCode));
            if (mergeInfo is not null)
            {
                RemoveCellInfo(parameterOldHashCode, mergeInfo);
                MoveCellInfo(mergeInfo, parameterNewHashCode, previousObjectHashCode);
            }
            else
            {
                InsertItemAfter(parameterNewHashCode, dataItemHashCode, previousObjectHashCode);
            }
        }
        else
        {
            InsertItemAfter(parameterNewHashCode, dataItemHashCode, previousObjectHashCode);
        }
    }

    /// <summary>
    /// Re-places an item within its current group after previousObjectHashCode, and does nothing if
    /// the item is not found.
    /// </summary>
    internal void UpdateItemPosition(int dataItemHashCode, int previousObjectHashCode, int parameterHashCode)
    {
        if (this.ContainsKey(parameterHashCode))
        {
            var mergeInfo = this[parameterHashCode].FirstOrDefault(cellInfo => cellInfo.ItemKey.Equals(dataItemHashCode));
            if (mergeInfo is not null)
            {
                RemoveCellInfo(parameterHashCode, mergeInfo);
                MoveCellInfo(mergeInfo, parameterHashCode, previousObjectHashCode);
            }
        }
    }

    internal void UpdateMergeCellGroupLastItem(int parameterHashCode)
    {
        // Non-last entries get false in ordinary groups but true in group 0, so every item there
        // counts as a group end.
        var newDefaultValue = parameterHashCode == 0;

        var lastMergeCellInfo =
                this[parameterHashCode].MaxBy(cellInfo => cellInfo.Index);
        // Null when the list has just been emptied by RemoveCellInfo.
        if (lastMergeCellInfo is not null)
        {
            this[parameterHashCode]
                .Where(cellInfo => !ReferenceEquals(cellInfo, lastMergeCellInfo))
                .ForEach(cellInfo => cellInfo.IsMergeCellGroupLastItem = newDefaultValue);
            lastMergeCellInfo.IsMergeCellGroupLastItem = true;
        }
    }

    private void MoveCellInfo(MergeCellInfo mergeInfo, int parameterNewHashCode, int previousObjectHashCode)
    {
        if (this.ContainsKey(parameterNewHashCode))
        {
            if (!this[parameterNewHashCode].Any(cellInfo => ReferenceEquals(cellInfo, mergeInfo)))
            {
                var index = GetCellIndex(parameterNewHashCode, previousObjectHashCode);
                mergeInfo.Index = parameterNewHashCode == 0 ? -1 : index;
                this[parameterNewHashCode].Insert(index, mergeInfo);

                AddOneIndexToOtherObjects(parameterNewHashCode, parameterNewHashCode == 0 ? -1 : index);
            }
        }
        else
        {
            mergeInfo.Index = parameterNewHashCode == 0 ? -1 : 0;
            this.Add(parameterNewHashCode, new() { mergeInfo });
        }

        UpdateMergeCellGroupLastItem(parameterNewHashCode);
    }

    private int GetCellIndex(int parameterNewHashCode, int previousObjectHashCode)
    {
        var index = 0;
        var mergeInfo = this[parameterNewHashCode].FirstOrDefault(item => item.ItemKey.Equals(previousObjectHashCode));
        if (mergeInfo is not null)
        {
            index = mergeInfo.Index + 1;
        }

        return index;
    }

    private void RemoveCellInfo(int parameterOldHashCode, MergeCellInfo mergeInfo)
    {
        this[parameterOldHashCode].Remove(mergeInfo);
        UpdateMergeCellGroupLastItem(parameterOldHashCode);

        // Only non-zero groups close the gap, since group 0 keeps every Index at -1.
        if (this[parameterOldHashCode].Count == 0)
        {
            this.Remove(parameterOldHashCode);
        }
        else if (parameterOldHashCode != 0)
        {
            SubOneIndexToOtherObjects(parameterOldHashCode, mergeInfo.Index);
        }
    }

    private void AddOneIndexToOtherObjects(int hashCode, int cellIndex)
    {
        if (cellIndex == -1)
        {
            return;
        }

        // Skips the entry just inserted at cellIndex, so only the entries after it are
        // incremented.
        cellIndex++;
        this[hashCode].GetRange(cellIndex, this[hashCode].Count - cellIndex)
                      .ForEach(cellInfo => cellInfo.Index += 1);
    }

    private void SubOneIndexToOtherObjects(int hashCode, int cellIndex)
    {
        // Selects by Index value rather than list position, so every entry past the removed Index
        // moves down by one.
        this[hashCode].Where(cellInfo => cellInfo.Index > cellIndex)
                      .ForEach(cellInfo => cellInfo.Index -= 1);
    }
}
