/*
 * Sorts login rows by the text of the property named in SortMemberPath, read through reflection.
 * Rows that are not DummySystemUser keep the base comparison.
 */
using System.ComponentModel;
using Belridor.Gulliver.CommonWpfControls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class SystemUserCustomSort : CustomSort
    {
        public SystemUserCustomSort(DataGridCustomSortCellArgs args)
            : base(args)
        {

        }

        protected override int CompareInternal(object object1, object object2)
        {
            int result = base.CompareInternal(object1, object2);

            DummySystemUser user1 = object1 as DummySystemUser;
            DummySystemUser user2 = object2 as DummySystemUser;
            if (user1 != null && user2 != null)
            {
                object value1 = user1.GetType().GetProperty(SortMemberPath).GetValue(user1, null);
                object value2 = user2.GetType().GetProperty(SortMemberPath).GetValue(user2, null);
                // The comparison is on strings, so "User10" sorts before "User9" because '1' comes
                // before '9'.
                result = string.Compare(value1.ToString(), value2.ToString());

                if (SortDirection == ListSortDirection.Descending)
                {
                    // Negating the result reverses the order for a descending sort.
                    result = result * (-1);
                }
            }

            return result;
        }
    }
}
