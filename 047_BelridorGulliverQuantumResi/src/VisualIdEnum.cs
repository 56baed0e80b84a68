/*
 * String table VisualIdEnum: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 007's VisualId): the visual-id string keys, each member a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class VisualIdEnum
    {
        public const string AddingGlobalTSFuntionGroupMsg = "AddingGlobalTSFuntionGroupMsg";
        public const string DeleteAreaMessage = "DeleteAreaMessage";
        public const string DeleteFeatureGroupConfirmationMessage = "DeleteFeatureGroupConfirmationMessage";
        public const string DeleteKeypadMessage = "DeleteKeypadMessage";
        public const string DeleteShadesControlConfirmationMessage = "DeleteShadesControlConfirmationMessage";
        public const string DeleteZonesControlConfirmationMessage = "DeleteZonesControlConfirmationMessage";
        public const string FeatureGroupCannotBeIncludedMessage = "FeatureGroupCannotBeIncludedMessage";
    }
}
