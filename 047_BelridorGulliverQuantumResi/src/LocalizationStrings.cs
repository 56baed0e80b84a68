/*
 * String table LocalizationStrings: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 033's StringID): each member is a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class LocalizationStrings
    {
        public const string RemoveDaliConnections = "RemoveDaliConnections";
        public const string ShapeMenuChooseRemoveConnection = "ShapeMenuChooseRemoveConnection";
        public const string ShapeMenuRemoveConnection = "ShapeMenuRemoveConnection";
        public const string ShapeMenuRemoveConnections = "ShapeMenuRemoveConnections";
        public const string ShapeMenuRemoveDeviceLinkConnections = "ShapeMenuRemoveDeviceLinkConnections";
    }
}
