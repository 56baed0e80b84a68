/*
 * String table GEC_CMS_Ids: the generated table is absent from the first commit, so it is written here in its
 * plainest working form: each member is a string key equal to its own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class GEC_CMS_Ids
    {
        public const string prodDscr_Wired_Dali_GrafikEye = "prodDscr_Wired_Dali_GrafikEye";
        public const string prodDscr_Wired_TRIAC_EcoSystem_GrafikEye = "prodDscr_Wired_TRIAC_EcoSystem_GrafikEye";
        public const string prodDscr_Wired_TRIAC_GrafikEye = "prodDscr_Wired_TRIAC_GrafikEye";
    }
}
