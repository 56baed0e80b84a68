/*
 * The places in the parameter list a preference page hands to its value-modified command: the new value first,
 * then the preference edited (as LoadPreferenceViewModel reads the same list, [0] and [1]).
 */
namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    public enum PreferenceModelViewEventParameter
    {
        NewValue = 0,
        ModelView = 1
    }
}
