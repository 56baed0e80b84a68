/*
 * String key table ProgrammingTreeI18N, declared nowhere in the first commit: written here in its plainest working form, as
 * the other parts write their string tables: each member is a string key equal to its own name (the I18N reader
 * turns it into text). Only the members that the callers name are listed (Common/AssignableObjectTreeViewModel.SceneEditing.cs).
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class ProgrammingTreeI18N
    {
        public const string CmdSets = "CmdSets";
    }
}
