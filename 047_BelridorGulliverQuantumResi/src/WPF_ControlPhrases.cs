/*
 * String table WPF_ControlPhrases: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 033's StringID): each member is a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class WPF_ControlPhrases
    {
        public const string MessageBoxNo = "MessageBoxNo";
        public const string MessageBoxYes = "MessageBoxYes";
    }
}
