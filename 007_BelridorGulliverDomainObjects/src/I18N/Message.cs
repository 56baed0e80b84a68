/*
 * String table Message (named I18N.Message by the runtime report manager): absent from the first commit, so written
 * here in its plainest working form: each member is a string key equal to its own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class Message
    {
        public static readonly I18NStringKey GUL_ERR_REPORT_RUNTIME_REPORT_INVALID_REPORT_SOURCE = "GUL_ERR_REPORT_RUNTIME_REPORT_INVALID_REPORT_SOURCE";
        public static readonly I18NStringKey GUL_ERR_REPORT_RUNTIME_UNSPEFICIED_PARM_VALUE_IN_TEMPLATE = "GUL_ERR_REPORT_RUNTIME_UNSPEFICIED_PARM_VALUE_IN_TEMPLATE";
    }
}
