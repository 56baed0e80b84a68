/*
 * Reports whether a preference value type allows null: NullableBool and NullableEnum return true,
 * and every other value returns false.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo;

/// <summary>
/// Represents the PreferenceValueTypesExtension class
/// </summary>
public static class PreferenceValueTypesExtension 
{
    /// <summary>
    /// Determines whether the specified type is nullable
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static bool IsNullable(this PreferenceValueTypes type)
    {
        bool isNullable = false;

        switch (type)
        {
            case PreferenceValueTypes.NullableBool:
            case PreferenceValueTypes.NullableEnum:
                isNullable = true;
                break;
        }

        return isNullable;
    }
}
