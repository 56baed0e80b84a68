/*
 * Gives an enum member its place in a sorted list. Absent from the first commit; written from its
 * callers, which read SortOrder.
 */
namespace Belridor.Gulliver.Infrastructure
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class SortingAttribute : Attribute
    {
        public SortingAttribute(int sortOrder)
        {
            SortOrder = sortOrder;
        }

        public int SortOrder { get; }
    }
}
