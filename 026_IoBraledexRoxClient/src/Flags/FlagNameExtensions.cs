/*
 * Builds short, readable display forms of dotted flag names.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace Io.Braledex.Rox.Client.Flags
{
    static class FlagNameExtensions
    {
        public static string StripNamespace(this string flagName)
        {
            var split = flagName.Split('.');
            // Keeps the text after the last dot, so "ui.checkout.newFlow" gives "newFlow".
            return split.Length > 1 ? split[split.Length - 1] : flagName;
        }

        public static string ToDisplayName(this string flagName)
        {
            var displayName = flagName.StripNamespace();
            // Splits before capitals that start a word, keeping acronyms whole: "isNewUI" ends up
            // as "Is New UI " after capitalising, trailing space included.
            var splitted = new Regex("(?<!(^|[A-Z]))(?=[A-Z])|(?<!^)(?=[A-Z][a-z])").Split(displayName);

            var displayNameBuilder = new StringBuilder();
            foreach (var part in splitted)
            {
                displayNameBuilder.Append(part);
                displayNameBuilder.Append(' ');
            }

            var res = displayNameBuilder.ToString();

            res = res.Substring(0, 1).ToUpper() + res.Substring(1);

            return res;
        }
    }
}
