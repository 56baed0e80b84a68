/*
 * Compares two lists by count and membership, ignoring order.
 */
namespace Belridor.Gulliver.DomainObjects;

public static class ListComparison<T>
{
    public static bool IsEqual(IList<T> firstList, IList<T> secondList)
    {
        var isEqual = false;
        if (firstList is null || secondList is null)
        {
            isEqual = (ReferenceEquals(firstList, secondList));
        }
        else
        {
            // Duplicates are not matched one for one, so [a, a, b] and [a, b, b] count as equal.
            isEqual = (firstList.Count == secondList.Count) && firstList.All(secondList.Contains);
        }
        return isEqual;
    }
}
