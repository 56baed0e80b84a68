/*
 * Written for the build: OccupancyTemplateSetting and TouchscreenKeypadUserInterface name their properties
 * (for SetProperty, the property-changed events and their switch on the property name) through this table,
 * which the first commit declares nowhere. Each member is the property's own name. Only the members that
 * the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    public static class PropertyName
    {
        public const string HasGracePeriod = "HasGracePeriod";
        public const string HasPreCondition = "HasPreCondition";
        public const string IsOccupancyEnabled = "IsOccupancyEnabled";
        public const string KeypadText = "KeypadText";
        public const string OccupiedLevel = "OccupiedLevel";
        public const string SequenceOfOperationSummary = "SequenceOfOperationSummary";
        public const string TimeOut = "TimeOut";
        public const string TouchscreenKeypadInfo = "TouchscreenKeypadInfo";
        public const string UnOccupiedLevel = "UnOccupiedLevel";
    }
}
