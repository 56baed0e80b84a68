/*
 * Decides whether a programming input string means the level should stay unchanged, by matching it
 * against three accepted spellings.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// Contains helper functions that might be useful to help check for programming values or user inputs
/// </summary>
public static class ProgrammingHelper
{
    public const int UNAFFECTED_LEVEL_VALUE = -1;
    public const int UNAFFECTED_GOTOLEVELWITHOPTIONS_VALUE = 0xFF00; // 65280

    /// <summary>
    /// Check if the value is considered an unaffected value. If yes, return true
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static bool IsUnaffectedValue(string value)
    {
        // Null counts as an ordinary value and returns false instead of throwing.
        if (value is null) return false;
        bool isUnaffectedValue = false;
        // The list is rebuilt on every call and matched by exact, case-sensitive string equality:
        // "-1" and "65280" match, but " -1" or "0xFF00" do not.
        string[] unaffectedValues = { BelridorEnum.GetValueString(AssignmentCommandType.LevelUnchanged, null), UNAFFECTED_LEVEL_VALUE.ToString(), UNAFFECTED_GOTOLEVELWITHOPTIONS_VALUE.ToString() };
        if (unaffectedValues.Contains(value)) isUnaffectedValue = true;

        return isUnaffectedValue;
    }
}
