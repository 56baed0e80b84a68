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
        // members named by 047, written here; numbers not in the first commit
        FullPrivacy = 3,
        FullPrivacy5050View = 4,
        FullView = 5
    }
}
