/*
 * String table IDString: the generated table is absent from the first commit, so it is written here in its plainest
 * working form. The callers name a key as IDString.<Group>.<Name> with the group and the key of one name
 * (IDString.IRControlGroup.IRControlGroup), which C# allows only for an enum member, so each group is an enum whose
 * member is the key of its own name (I18NStringKey.Parse(Enum)). Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class IDString
    {
        public enum IRControlGroup
        {
            IRControlGroup
        }

        public enum KaleidoDisplay
        {
            KaleidoDisplay
        }
    }
}
