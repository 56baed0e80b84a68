/*
 * String table QuantumResiIDs: the generated table is absent from the first commit, so it is written
 * here in its plainest working form (as 033's StringID): each member is a string key equal to its own
 * name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class QuantumResiIDs
    {
        public const string InvitationCodeNotPresentMessage = "InvitationCodeNotPresentMessage";
        public const string Label_ProcessorMountingGuide = "Label_ProcessorMountingGuide";
        public const string RediscoverProcessorsMessage = "RediscoverProcessorsMessage";
        public const string RediscoverProcessorsWarningMessage = "RediscoverProcessorsWarningMessage";
    }
}
