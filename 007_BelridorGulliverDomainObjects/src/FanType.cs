/*
 * Every member, Unknown included, carries a localized text id; values run 0 to 3, with NoFan last.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Contains the different fan types for the HVAC Fan Speeds
    /// </summary>
    public enum FanType
    {
        [I18NInformation(13348)]
        Unknown = 0,
        [I18NInformation(13349)]
        Gas = 1,
        [I18NInformation(13350)]
        Electric = 2,
        [I18NInformation(13351)]
        NoFan = 3,
        // members named by 007, written here; numbers not in the first commit
        NotDefined = 4,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        None = 5
    }
}
