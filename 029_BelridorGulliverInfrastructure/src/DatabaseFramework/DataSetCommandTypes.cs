/*
 * Bit flags naming data-set commands; combine them, e.g. Insert|Update gives 10.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
[Flags]
public enum DataSetCommandTypes
{
    None = 0,
    Delete = 1,
    Insert = 2,
    Select = 4,
    Update = 8,
    UpdateDeleteInsert = Update | Delete | Insert,
    // members named by 007, written here; numbers not in the first commit
    KeyColumnBothInWhereAndAssignmentSkipOnInsert = 128,
    ColumnInAssignmentFamily = 16,
    ColumnInAssignmentAndWhere = 256,
    All = Delete | Insert | Select | Update,
    InsertUpdate = Insert | Update
}
}
