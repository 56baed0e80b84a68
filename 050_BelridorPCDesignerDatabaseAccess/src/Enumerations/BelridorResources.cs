/*
 * Written here (not in the first commit): the text of a StringResourceID key, written from its caller
 * (047's DiagnosticsAction). It hands on to the shared I18N reader.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.PCDesigner.DatabaseAccessServices.Enumerations
{
    public static class BelridorResources
    {
        public static string GetString(string stringResourceId)
        {
            return VisualIdManager.GetManager().GetI18NManager().GetString(stringResourceId);
        }
    }
}
