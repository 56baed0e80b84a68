/*
 * Orders text the way a reader expects: runs of digits compare by their number ("Zone 2" before
 * "Zone 10"), everything else compares as text, ignoring case. ProductInfo sorts load type names with it.
 * Declared nowhere in the first commit; written from its callers.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public class AlphaNumericStringComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            if (x is null || y is null)
            {
                return x is null ? (y is null ? 0 : -1) : 1;
            }

            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int startX = i, startY = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    string numberX = x[startX..i].TrimStart('0'), numberY = y[startY..j].TrimStart('0');
                    int result = numberX.Length != numberY.Length ? numberX.Length.CompareTo(numberY.Length) : string.CompareOrdinal(numberX, numberY);
                    if (result != 0)
                    {
                        return result;
                    }
                }
                else
                {
                    int result = char.ToUpperInvariant(x[i]).CompareTo(char.ToUpperInvariant(y[j]));
                    if (result != 0)
                    {
                        return result;
                    }
                    i++;
                    j++;
                }
            }

            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
