/*
 * Checks that a name is non-blank, at most 50 Unicode scalar values long, and free of surrogates,
 * Unicode noncharacters and C0 or C1 control characters.
 */
using System.Linq;

namespace Belridor.PCDesigner.SystemSync.StagedDOGeneration;

public static class CodeGenValidatorUtils
{
    private const int MaxStringLengthAsPerADR = 50;

    /// <summary>
    /// Length is counted in runes, but any character outside the Basic Multilingual Plane still
    /// fails, because its surrogate halves are rejected below.
    /// </summary>
    public static bool IsValidNameAsPerADR(string name) => !string.IsNullOrWhiteSpace(name) && name.EnumerateRunes().Count() <= MaxStringLengthAsPerADR && IsValidUtf8(name);

    private static bool IsValidUtf8(string name)
    {
        foreach (var character in name)
        {
            // The surrogate test must come first: it short-circuits before ConvertToUtf32, which
            // throws on a lone surrogate.
            if (char.IsSurrogate(character)
                || IsUnicodeNonCharacter(character)
                || IsC0ControlCharacter(character)
                || IsC1ControlCharacter(character))
            {
                return false;
            }
        }
        return true;
    }

    private static bool IsUnicodeNonCharacter(char c)
    {
        // Derived from the non-character range defined in https://www.compart.com/en/unicode/U+FFFE
        var codePoint = char.ConvertToUtf32(c.ToString(), 0);
        return (codePoint >= 0xFDD0 && codePoint <= 0xFDEF)
            || (codePoint & 0xFFFF) == 0xFFFE
            || (codePoint & 0xFFFF) == 0xFFFF;
    }

    private static bool IsC0ControlCharacter(char c) => c is >= '\x0000' and <= '\x001F';

    private static bool IsC1ControlCharacter(char c) => c is >= '\x0080' and <= '\x009F';
}
