/*
 * Declared nowhere in the first commit; written from its caller (PresetAssignmentModelView's
 * ViewPrivacyParameterCollection): the three view-privacy levels a shade preset can take, from
 * the least privacy to the most.
 */
namespace Belridor.Gulliver.ModelViews
{
    public enum ViewPrivacyValue
    {
        Lowest = 0,
        Practical = 1,
        Highest = 2,
    }
}
