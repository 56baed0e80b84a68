/*
 * Cleans a proposed object name into a storable one: invisible characters and backslashes are
 * removed, whitespace is trimmed, the length is capped, and "1" is used when nothing remains.
 */
#nullable enable
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.DomainObjects.SystemSyncUtils;

public static class DomainObjectNameUtils
{
    public const string LowestNumericName = "1";

    public static string GetNormalizedName(DomainObjectBase domainObjectBase, string? newName)
    {
        var result = newName ?? string.Empty;
        result = Regex.Replace(result, @"\p{C}+", string.Empty, RegexOptions.None, TimeSpan.FromSeconds(4));
        result = result.Trim().Replace(@"\", string.Empty);
        // Fixtures and fixture groups allow 15 characters and everything else 50. For example, "
        // \tKitchen\Lights " becomes "KitchenLights".
        var maxCharacters = domainObjectBase is FixtureGroup or Fixture ? 15 : 50;

        if (result.Length > maxCharacters)
        {
            result = result.Substring(0, maxCharacters);
        }

        if (!string.IsNullOrEmpty(result))
        {
            return result;
        }

        return LowestNumericName;
    }
}
