/*
 * Written for the build (the parts above name it and the first commit lacks it): orders strings the
 * way people read numbered names, so "Zone 2" comes before "Zone 10". Runs of digits compare by their
 * value, other text compares ordinally ignoring case; with inAscendingOrder false the order is
 * reversed.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public class AlphaNumericStringComparer : IComparer<string>
    {
        private readonly bool inAscendingOrder;

        public AlphaNumericStringComparer() : this(true)
        {
        }

        public AlphaNumericStringComparer(bool inAscendingOrder)
        {
            this.inAscendingOrder = inAscendingOrder;
        }

        public int Compare(string x, string y) => CompareAlphaNumericStrings(x, y);

        public int CompareAlphaNumericStrings(string first, string second)
        {
            int result = CompareAscending(first, second);
            return inAscendingOrder ? result : -result;
        }

        private static int CompareAscending(string first, string second)
        {
            if (first == null || second == null)
            {
                return first == null ? (second == null ? 0 : -1) : 1;
            }

            int i = 0, j = 0;
            while (i < first.Length && j < second.Length)
            {
                if (char.IsDigit(first[i]) && char.IsDigit(second[j]))
                {
                    int startFirst = i, startSecond = j;
                    while (i < first.Length && char.IsDigit(first[i])) i++;
                    while (j < second.Length && char.IsDigit(second[j])) j++;
                    string digitsFirst = first[startFirst..i].TrimStart('0');
                    string digitsSecond = second[startSecond..j].TrimStart('0');
                    int byValue = digitsFirst.Length != digitsSecond.Length
                        ? digitsFirst.Length.CompareTo(digitsSecond.Length)
                        : string.CompareOrdinal(digitsFirst, digitsSecond);
                    if (byValue != 0)
                    {
                        return byValue;
                    }
                }
                else
                {
                    int byText = char.ToUpperInvariant(first[i]).CompareTo(char.ToUpperInvariant(second[j]));
                    if (byText != 0)
                    {
                        return byText;
                    }
                    i++;
                    j++;
                }
            }
            return (first.Length - i).CompareTo(second.Length - j);
        }
    }
}
